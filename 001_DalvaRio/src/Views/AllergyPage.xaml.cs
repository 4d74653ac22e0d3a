/*
 * Shows the allergy page without a navigation bar. Each time it appears, it recolors the status
 * bar, pads the header below the iOS safe area and asks its view model to load allergies. Tapped
 * rows are deselected, and Destroy detaches the tap handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvaRio.Controls;
using Prism.Navigation;
using DalvaRio.Infra;

namespace DalvaRio.Views
{
    public partial class AllergyPage : ContentPage, IDestructible
    {
        public AllergyPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Clearing the selection stops the row from staying highlighted, so tapping it again still
        /// raises ItemTapped.
        /// </summary>
        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#09BCCB");
            if (Device.RuntimePlatform == "iOS")
            {
                var safeAreas = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                header.Padding = new Thickness(0, safeAreas.Top, 0, 0);
            }
            // Loading is skipped when BindingContext is null or is another type.
            if (BindingContext is ViewModels.AllergyPageViewModel viewModel)
            {
                viewModel.LoadAllergy();
            }
        }

        public void Destroy()
        {
            listViewAllergy.ItemTapped -= Handle_ItemTapped;
        }
    }
}
