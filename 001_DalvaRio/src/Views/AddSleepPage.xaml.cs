/*
 * Shows the sleep-entry page without a navigation bar, tints the status bar through a platform
 * service, and on iOS pads the header and bottom button by the safe-area insets whenever the page
 * appears.
 */
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class AddSleepPage : ContentPage
    {
        public AddSleepPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1f4b67");
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomButton.IsVisible = false;
                Thickness safeArea = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // Total vertical padding equals the bottom inset: an inset of 34 gives 5 above and
                // 29 below.
                bottomButton.Padding = new Thickness(0, 5, 0, safeArea.Bottom - 5);
                header.Padding = new Thickness(0, safeArea.Top, 0, 0);
                bottomButton.IsVisible = true;
            }
        }
    }
}
