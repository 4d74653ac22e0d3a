/*
 * Shows a page with the navigation bar hidden and the status bar tinted, and on iOS pads the
 * header and bottom button by the safe-area insets each time the page appears.
 */
namespace DalvaRio.Views
{
    public partial class AddAllergyPage : Xamarin.Forms.ContentPage
    {
        public AddAllergyPage()
        {
            InitializeComponent();
	        Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.DependencyService.Get<DalvaRio.Infra.IStatusBar>().ChangeStatusBarColor("#09BCCB");
        }

        protected override void OnAppearing()
        {
	        base.OnAppearing();
            if(Xamarin.Forms.Device.RuntimePlatform=="iOS")
            {
	            bottomButton.IsVisible = false;
	            var safeAreas = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
	            // The 5 taken from the bottom offsets the 5 on top, so an inset of 34 gives 5
	            // above and 29 below.
	            bottomButton.Padding = new Xamarin.Forms.Thickness(0, 5, 0, safeAreas.Bottom - 5);
                header.Padding = new Xamarin.Forms.Thickness(0, safeAreas.Top, 0, 0);
	            // Matches the status bar colour set in the constructor.
	            header.BackgroundColor = Xamarin.Forms.Color.FromHex("#09BCCB");
                bottomButton.IsVisible = true;
            }   
        }
    }
}
