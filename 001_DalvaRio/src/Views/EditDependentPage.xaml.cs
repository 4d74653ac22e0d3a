/*
 * Code-behind for a page that hides its navigation bar and, on iOS, pads its header by the top
 * safe-area inset each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class EditDependentPage : ContentPage
    {
        public EditDependentPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            if(Device.RuntimePlatform == "iOS")
            {
                // Only the top inset is applied, so left, right and bottom header padding stay
                // zero.
                header.Padding = new Thickness(0, Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<iOS>()).Top, 0, 0);
            }

            base.OnAppearing();
        }
    }
}
