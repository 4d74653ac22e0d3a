/*
 * Hosts a list of clinics: tapping a row runs that row's TapAtCard command, then clears the
 * selection so the same row can be tapped again.
 */
using DalvaRio.Models;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class AllClinicsListPage : ContentView, IDestructible
    {
        public AllClinicsListPage()
        {
            this.InitializeComponent();
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender != null)
            {
                var item = (sender as ListView).SelectedItem as ClinicListItemViewModel;

                // Clearing SelectedItem below raises ItemSelected again with a null item, which
                // this check skips.
                if (item != null)
                {
                    item.TapAtCard.Execute(null);
                }
            }

            (sender as ListView).SelectedItem = null;
        }

        public void Destroy()
        {
            // Detaches the selection handler when Prism destroys the view.
            this.listViewProfessionals.ItemSelected -= this.ListView_ItemSelected;
        }
    }
}
