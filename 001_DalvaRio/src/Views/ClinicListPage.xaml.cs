/*
 * Code-behind for a list page that runs the selected item's TapAtCard command.
 */
using DalvaRio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicListPage : ContentPage
    {
        public ClinicListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selection is cleared afterwards so that the same card can be tapped again.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender != null)
            {
                var t = (sender as ListView).SelectedItem as ClinicListItemViewModel;
                // Clearing the selection re-enters this handler with no item, and this check skips
                // that call.
                if (t != null)
                {
                    t.TapAtCard.Execute(null);
                }
            }
            (sender as ListView).SelectedItem = null;
        }
    }
}
