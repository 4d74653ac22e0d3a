/*
 * Hides the navigation bar on construction and, each time the page appears with a
 * ConsiergeAndDiaryPageViewModel as binding context, sizes header and footer padding from the iOS
 * safe area; other platforms get zero header padding.
 */
using DalvaRio.Controls;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Thickness = Xamarin.Forms.Thickness;

namespace DalvaRio.Views
{
	public partial class ConsiergeAndDiaryPage : ContentPage
	{
		public ConsiergeAndDiaryPage ()
		{
            InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("White");
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            var viewModel = this.BindingContext as ConsiergeAndDiaryPageViewModel;

            // With any other binding context the method returns before touching any padding.
            if (viewModel == null)
                return;

            switch(Device.RuntimePlatform)
            {
                case Device.iOS:
                    // The footer stays hidden while the padding changes below, then is shown
                    // again.
                    footerBar.IsVisible = false;

                    var safeAreaInsets = On<iOS>().SafeAreaInsets();

                    if (viewModel != null)
                        viewModel.CustomBottomPadding = new Thickness(0, 5, 0, 5 + safeAreaInsets.Bottom);

                    viewModel.ResetScreen();

                    footerBar.Padding = new Thickness(0, 5, 0, safeAreaInsets.Bottom - 5);

                    footerBar.IsVisible = true;

                    header.Padding = new Thickness (0, safeAreaInsets.Top, 0, 0);
                    break;

                default:
                    header.Padding = new Thickness (0, 0, 0, 0);
                    break;
            }
        }
    }
}
