/*
 * Hides the navigation bar, tints the status bar through a platform service, and on iOS pads the
 * header and bottom button by the safe-area insets every time the page appears.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddHealthHistoryPage : ContentPage
    {
        public AddHealthHistoryPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            var statusBar = DependencyService.Get<IStatusBar>();
            statusBar.ChangeStatusBarColor("#09BCCB");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                bottomButton.IsVisible = false;
                var insets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // The 5 top points plus the reduced bottom add up to the bottom inset; an inset of
                // 34 gives padding 5 above and 29 below.
                bottomButton.Padding = new Thickness(0, 5, 0, insets.Bottom - 5);
                // Pushes header content below the top inset.
                header.Padding = new Thickness(0, insets.Top, 0, 0);

                bottomButton.IsVisible = true;
            }
        }
    }
}
