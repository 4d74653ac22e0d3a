/*
 * Hides the navigation bar and tints the status bar for a heart-rate entry page, then on iOS pads
 * the header and bottom button by the safe-area insets each time the page appears.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AddHeartRatePage : ContentPage
    {
        public AddHeartRatePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#FF9090");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomButton.IsVisible = false;
                var safeArea = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<iOS>());
                // Top padding 5 plus bottom inset minus 5 keeps total vertical padding equal to
                // the inset: an inset of 34 gives 5 and 29.
                bottomButton.Padding = new Thickness(0, 5, 0, safeArea.Bottom - 5);
                header.Padding = new Thickness(0, safeArea.Top, 0, 0);
                bottomButton.IsVisible = true;
            }

        }
    }
}
