/*
 * Drives a health history page: the constructor hides the navigation bar, and each appearance sets
 * the status bar color through a platform service, pads the header below the iOS safe area and has
 * the view model reload the list. Tapping an item clears the selection, and Destroy detaches that
 * tap handler.
 */
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class HealthHistoryPage : ContentPage, IDestructible
    {
        public HealthHistoryPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#09BCCB");

            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInset = On<iOS>().SafeAreaInsets();
                // Only the top inset is used; the sides and bottom stay zero.
                header.Padding = new Thickness(0, safeInset.Top, 0, 0);
            }

            if (BindingContext is HealthHistoryPageViewModel context)
            {
                context.LoadHealthHistorys();
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        public void Destroy()
        {
            _listView.ItemTapped -= ListView_ItemTapped;
        }
    }
}
