/*
 * A Xamarin.Forms checkout page that hides its navigation bar, colors the status bar through a
 * platform service, clears list taps and, on iOS, pads its header and footer by the safe-area
 * insets.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPage : ContentPage
    {
        public CheckoutPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        void ListViewPeopleSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting the selection keeps a tapped row from staying highlighted.
            if (sender is Xamarin.Forms.ListView lv) lv.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Repeated here so the color is applied again whenever the page reappears.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = this.On<iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
                // The footer keeps a 5-unit top gap and trims the bottom inset by 5; a 34 bottom
                // inset gives a 29 bottom padding.
                footerBar.Padding = new Thickness(0, 5, 0, safeInsets.Bottom - 5);
            }
        }
    }
}
