/*
 * Builds a Xamarin.Forms page that hides its own navigation bar, recolors the root navigation bar
 * and status bar, and on iOS pads the header by the top safe-area inset.
 */
namespace DalvaRio.Views
{
	using System.Runtime.CompilerServices;
	using System.Diagnostics.CodeAnalysis;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	public partial class PersonEmergencyAdd : global::Xamarin.Forms.ContentPage
	{
		public PersonEmergencyAdd()
		{
			this.InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			(Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			DependencyService.Get<DalvaRio.Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");
			
			if(Device.RuntimePlatform == Device.iOS)
			{
				var safe = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
				
				header.Padding = new Thickness(0, safe.Top, 0, 0);
			}
		}
	}
}
