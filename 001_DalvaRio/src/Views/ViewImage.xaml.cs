/*
 * Code-behind for a page that hides the navigation bar, sets the status bar color when built and
 * each time it appears, and on iOS pads the header by the top safe-area inset.
 */
using DalvaRio.Models;
using DalvaRio.Utils;
using Prism.Navigation;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
    
namespace DalvaRio.Views
{
    public partial class ViewImage : ContentPage
    {
        public ViewImage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");            

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");


            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeinsert = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // Only the top inset is used, so the header sits below the status bar area while
                // other sides stay unpadded.
                header.Padding = new Thickness(0, safeinsert.Top, 0, 0);
            }
        }

    }
}
