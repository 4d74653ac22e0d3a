/*
 * Full-screen page that hides the navigation bar and sets the status bar colour through a platform
 * service, both when built and each time it appears; on iOS it pads its header by the top
 * safe-area inset.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class EditPersonEmergency : ContentPage
    {
        public EditPersonEmergency()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set again on every appearance, not just at construction, so the colour is reapplied
            // whenever the page comes back into view.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == "iOS")
            {
                Thickness safeArea = On<iOS>().SafeAreaInsets();
                // Only the top inset is applied, pushing header content below the status area;
                // side and bottom padding stay zero.
                header.Padding = new Thickness(0, safeArea.Top, 0, 0);
            }
        }
    }
}
