/*
 * Builds a page that keeps its content inside the iOS safe area, hides the navigation bar, and
 * sets the status bar color through a platform service.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;
using DalvaRio.Infra;

namespace DalvaRio.Views
{
	public partial class CancelServicePage : ContentPage
	{
        public CancelServicePage ()
		{
            InitializeComponent();
            Page.SetUseSafeArea(this.On<iOS>(), true);
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Setting the color again on each appearance restores it when the page is shown again,
            // not only when it is first built.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }
    }
}
