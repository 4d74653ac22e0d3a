/*
 * A Xamarin.Forms page that hides its navigation bar, passes each tapped list item to the view
 * model's GoNextPage command, pads its header below the iOS safe area on appearing, and detaches
 * its list handler when Prism destroys it.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.ViewModels;
using DalvaRio.Models;
using Prism.Navigation;

namespace DalvaRio.Views
{
    public partial class ChartDataByDayPage : ContentPage, IDestructible
    {
        public ChartDataByDayPage()
        {
            InitializeComponent();


            NavigationPage.SetHasNavigationBar(this, false);

        }

        public void ListView_itemselected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem below raises this event again with null, which this check
            // ignores.
            if (e.SelectedItem != null)
            {
                if (e.SelectedItem is DataGenericSampleModel item)
                {
                    if (BindingContext is ChartDataByDayPageViewModel vm)
                    {
                        vm.GoNextPage.Execute(item);
                        ((ListView)sender).SelectedItem = null;
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "iOS")
            {
                Thickness contentInset = On<iOS>().SafeAreaInsets();
                // Only the top inset is applied, keeping the header below the status bar.
                header.Padding = new Thickness(0, contentInset.Top, 0, 0);
            }
        }

        public void Destroy()
        {
            listViewItens.ItemSelected -= ListView_itemselected;
        }
    }
}
