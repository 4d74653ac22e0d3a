/*
 * Shows a list of cities with the navigation bar hidden and a colored status bar, and pads the
 * header by the iOS top safe-area inset. A chosen city goes to the view model's CityChose, then
 * the row is deselected so it can be chosen again.
 */
using DalvaRio.Service.APIObjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using DalvaRio.Infra;
using DalvaRio.ViewModels;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitiesListPage : ContentPage, IDestructible
    {
        public CitiesListPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // Only the top inset is applied, pushing the header below the notch or status bar.
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            ((Xamarin.Forms.ListView)sender).SelectedItem = null;
        }

        void Handle_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises ItemSelected again with a null item, and this
            // check stops that second call.
            if (e.SelectedItem != null)
            {
                CitiesListPageViewModel __viewmodel = BindingContext as CitiesListPageViewModel;

                if (__viewmodel != null)
                {
                    // The as cast gives null for any item that isn't CitiesWithPartners, so
                    // CityChose can receive null.
                    __viewmodel.CityChose(e.SelectedItem as CitiesWithPartners);
                }

                ((ListView)sender).SelectedItem = null;
            }
        }

        public void Destroy()
        {
            // Prism calls Destroy when the page is torn down, and unhooking both handlers here
            // stops the list from keeping references to this page.
            _listView.ItemTapped -= Handle_ItemTapped;
            _listView.ItemSelected -= Handle_ItemSelected;
        }
    }
}
