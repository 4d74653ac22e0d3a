/*
 * Code-behind for the payment-mode list page: it hides the navigation bar, sets the status bar
 * color, and on iOS pads the header by the safe-area top inset. Tapping a row clears the list
 * selection and hands the chosen payment to the view model.
 */
using DalvaRio.Controls;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentModePage : ContentPage, IDestructible
    {
        public PaymentModePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<DalvaRio.Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        void PaymentMode_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var ViewModel = this.BindingContext as PaymentModePageViewModel;
            if (ViewModel != null)
            {
                // Clearing the selection can raise ItemSelected again with a null item, which sets
                // PaymentModeSelected to null; assigning the tapped payment afterwards makes it
                // the final value.
                PaymentList.SelectedItem = null;
                ViewModel.PaymentModeSelected = e.SelectedItem as Service.APIObjects.Payment;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The color is set again on every appearance, not only when the page is constructed.
            DependencyService.Get<DalvaRio.Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // Only the top inset is applied; the other sides keep zero padding.
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
        }

        public void Destroy()
        {
            PaymentList.ItemSelected -= PaymentMode_ItemSelected;
        }
    }
}
