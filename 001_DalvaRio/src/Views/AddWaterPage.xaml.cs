/*
 * Sets up a page that hides its navigation bar, colors the status bar, and on iOS pads the header
 * and bottom button by the safe-area insets each time it appears. When a bound input loses focus,
 * the page has its view model recompute the quantity.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using DalvaRio.Controls;

namespace DalvaRio.Views
{
    public partial class AddWaterPage : ContentPage
    {
        public AddWaterPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);        
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#4399ef");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = this.BindingContext as AddWaterPageViewModel;

            if (Device.RuntimePlatform == "iOS")
            {
                bottomButton.IsVisible = false;
                var safeArea = this.On<iOS>().SafeAreaInsets();
                // The 5 top plus (inset − 5) bottom sums to the full bottom inset; an inset of 34
                // gives 5 above and 29 below.
                bottomButton.Padding = new Thickness(0, 5, 0, safeArea.Bottom - 5);
                header.Padding = new Thickness(0, safeArea.Top, 0, 0);
                bottomButton.IsVisible = true;
            }

        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var vm = this.BindingContext as AddWaterPageViewModel;
            // Requires the BindingContext to be an AddWaterPageViewModel.
            vm.SetQuantity();
        }
    }
}
