/*
 * Page that hides its own navigation bar, sets the root navigation bar and status bar colours, and
 * on iOS pads its header by the top safe-area inset.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PersonAddPage : ContentPage {
        public PersonAddPage () {
            InitializeComponent ();

            // Application.Current.MainPage must be a NavigationPage, or the cast on the next
            // statement throws InvalidCastException.
            NavigationPage.SetHasNavigationBar (this, false);
            ((NavigationPage) Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
        }

        protected override void OnAppearing () {
            base.OnAppearing ();

            // A platform IStatusBar implementation must be registered with DependencyService, or
            // Get returns null here.
            DependencyService.Get<IStatusBar> ().ChangeStatusBarColor ("#1b9ac8");

            if (Device.RuntimePlatform == "iOS") {
                // Only the top inset is applied, so the header starts below the status bar area.
                var s = this.On<iOS> ().SafeAreaInsets ();
                header.Padding = new Thickness (0, s.Top, 0, 0);
            }
        }
    }
}
