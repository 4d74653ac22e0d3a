/*
 * Code-behind for an exam list page that hides the navigation bar, colors the status bar, and
 * hands the tapped item to its view model as a ProfessionalServices value. When the page
 * disappears, it calls CheckDestiny on the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.ViewModels;
using DalvaRio.Infra;
using DalvaRio.Service.APIObjects;
using Acr.UserDialogs;

namespace DalvaRio.Views
{
    public partial class ExamSelectPage : ContentPage
    {
        public ExamSelectPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        private void Exam_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again. It also raises this
            // handler once more with a null item, so ExamSelected is briefly set to null.
            ExamList.SelectedItem = null;

            ExamSelectPageViewModel viewModel = this.BindingContext as ExamSelectPageViewModel;
            if (viewModel != null)
            {
                viewModel.ExamSelected = e.SelectedItem as ProfessionalServices;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only at construction.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == "iOS")
            {
                // The top safe-area inset pads the header below the iOS status bar area.
                var safeInsets = On<iOS>().SafeAreaInsets();
                this.header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // CheckDestiny runs only when BindingContext is an ExamSelectPageViewModel.
            ExamSelectPageViewModel viewModel = this.BindingContext as ExamSelectPageViewModel;
            if (viewModel != null)
                viewModel.CheckDestiny();
        }
    }
}
