/*
 * Code-behind for a Xamarin.Forms timeline page that hides the navigation bar and sets the status
 * bar color through a dependency service. On iOS, each appearance fits the header and footer to
 * the safe-area insets and resets the view model's screen. Selecting a list item runs that item's
 * RedirectAction and then clears the selection.
 */
using DalvaRio.Infra;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class TimelineNewPage : ContentPage, IDestructible
    {
        public TimelineNewPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("White");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = BindingContext as DalvaRio.ViewModels.TimelineNewPageViewModel;

            if (vm != null && Device.RuntimePlatform == "iOS")
            {
                footerBar.IsVisible = false;

                var safeArea = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

                // The view model's bottom padding adds 5 to the inset: an inset of 34 gives 39.
                if (vm != null)
                    vm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + safeArea.Bottom);
                vm.ResetScreen();

                // The footer gets the inset minus 5: an inset of 34 gives 29.
                footerBar.Padding = new Thickness(0, 5, 0, safeArea.Bottom - 5);
                footerBar.IsVisible = true;

                header.Padding = new Thickness(0, safeArea.Top, 0, 0);
            }
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void Handle_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem raises ItemSelected again with null, which this check skips.
            if (e.SelectedItem != null)
            {
                ((DalvaRio.Models.TimeLineItem)e.SelectedItem).RedirectAction.Execute(null);
            }

            ((ListView)sender).SelectedItem = null;
        }

        public void Destroy()
        {
            // Prism calls Destroy, which detaches both list handlers from the page.
            timeLineList.ItemSelected -= Handle_ItemSelected;
            timeLineList.ItemTapped -= Handle_ItemTapped;
        }
    }
}
