/*
 * A page without a navigation bar that, on each appearance, sets the status bar color through a
 * platform service and, on iOS, pads its header by the top safe-area inset.
 */
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Views
{
	public partial class Invite : ContentPage
	{
		public Invite()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);
		}
			
        protected override void OnAppearing()
        {
			// Done here rather than in the constructor, so the color is applied again whenever the
			// page comes back into view.
			DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
			if (Device.RuntimePlatform == "iOS")
				header.Padding = new Thickness(0, Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>()).Top, 0, 0);
			base.OnAppearing();
		}
	}
}
