/*
 * Registration page whose code-behind loads its compiled XAML and hides the navigation bar; on
 * every appearance on iOS it pushes the safe-area top inset into the view model, if the binding
 * context is that view model.
 */
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SexSelectRegisterPage : ContentPage
    {
        public SexSelectRegisterPage()
        {
            InitializeComponent();
            // The full namespace is needed here because the iOSSpecific using also brings a
            // NavigationPage type into scope.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only iOS reports safe-area insets; the top inset pads the header through the bound
            // CustomTopPadding.
            if (Device.RuntimePlatform == Device.iOS && BindingContext is SexSelectRegisterPageViewModel viewModel)
            {
                viewModel.CustomTopPadding = new Thickness(0, On<iOS>().SafeAreaInsets().Top, 0, 0);
            }
        }
    }
}
