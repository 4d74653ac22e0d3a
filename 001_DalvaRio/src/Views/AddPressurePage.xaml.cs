/*
 * Hides the navigation bar and colours the status bar once per page instance, then on iOS pads the
 * header and bottom button by the safe-area insets each time the page appears.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPressurePage : ContentPage
    {
        public AddPressurePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#FD6766");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomButton.IsVisible = false;
                var safeMargins = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // The 5 on top plus inset minus 5 below adds up to the full inset; a 34-point
                // inset gives 5 above and 29 below.
                bottomButton.Padding = new Thickness(0, 5, 0, safeMargins.Bottom - 5);
                header.Padding = new Thickness(0, safeMargins.Top, 0, 0);
                bottomButton.IsVisible = true;
            }
        }
    }
}
