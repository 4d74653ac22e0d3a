/*
 * Sets up a page that hides its navigation bar, recolors the status bar through a platform
 * service, and keeps iOS content within the safe area.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using DalvaRio.Infra;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AppInfoPage : ContentPage
    {
        public AppInfoPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // DependencyService.Get returns null when no platform registers IStatusBar, so this
            // call would then throw.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            On<iOS>().SetUseSafeArea(true);
        }
    }
}
