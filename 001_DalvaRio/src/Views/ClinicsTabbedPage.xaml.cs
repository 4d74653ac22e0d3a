/*
 * Code-behind for a clinics screen that forwards user events from two professional lists, a date
 * picker and a tap gesture to a ClinicsTabbedPageViewModel found through BindingContext. Changing
 * the date reloads the online professionals from page 0, and each list pages in more data when its
 * last item scrolls into view. The page hides the navigation bar and reapplies a status bar color
 * whenever it shows. Destroy detaches every handler so the view model and lists no longer call
 * back into a discarded page.
 */
using System.Linq;
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Prism.Mvvm;
using DalvaRio.ViewModels;
using Prism.Navigation;

namespace DalvaRio.Views
{
    public partial class ClinicsTabbedPage : ContentPage, IDestructible
    {

   
        public ClinicsTabbedPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception e)
            {

            }

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                lblonline.FontSize = 14;
                lbltodos.FontSize = 14;
            }
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapplied on every appearance, not only in the constructor, so the color is restored
            // after another page changes it.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            if (Device.RuntimePlatform == "iOS")
            {
                // The header's top padding matches the iOS safe-area inset, keeping its content
                // below the notch or status bar.
                var safe = this.On<iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safe.Top, 0, 0);
            }
        }

        async void BorderlessDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
           var viewModel= BindingContext as ClinicsTabbedPageViewModel;
            if (viewModel != null)
            {
                // Reloading happens only when the view model's isFirst flag is false.
                if (!viewModel.isFirst)
                {
                    viewModel.WeekDayFull = viewModel.DayToStringFull((int)viewModel.ClinicDate.DayOfWeek);
                    // The page counter is reset to 0 so the reload starts from the first page of
                    // the newly chosen date.
                    viewModel.ProfessionalCurrentPage = 0;
                    await viewModel.GetProfessionalInformationAsyncForOnline(viewModel.ProfessionalCurrentPage, false, null);
                }
            }
        }

        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            var viewModel = (BindingContext as ClinicsTabbedPageViewModel);
            if (viewModel != null)
            {
                viewModel.CheckTabSelected();
            }
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender != null)
            {
                var item = (sender as ListView).SelectedItem as Models.ClinicListItemViewModel;
                if (item != null)
                {
                    var viewModel = BindingContext as ClinicsTabbedPageViewModel;
                    if (viewModel != null)
                    {
                        // The card's command receives the view model's ScheduleClinicTabbedPage
                        // value as its parameter.
                        item.TapAtCard.Execute(viewModel.ScheduleClinicTabbedPage);
                    }
                }
            }
            (sender as ListView).SelectedItem = null;
        }

        async void Professionals_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var viewModel = BindingContext as ClinicsTabbedPageViewModel;
            // More data is requested only when the appearing item is the last one loaded and the
            // view model reports more pages.
            if (viewModel.ProfessionalHasMorePage && viewModel.Professionals.LastOrDefault() == e.Item)
            {
               
                // The post-increment passes the current page and then advances it, e.g. a counter
                // of 1 requests page 1 and becomes 2.
                await viewModel.GetProfessionalInformationAsyncForOnline(viewModel.ProfessionalCurrentPage++,true);
            }
        }
        #region All professionals

        async void AllProfessionals_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var viewModel = BindingContext as ClinicsTabbedPageViewModel;
            if (viewModel.AllProfessionalHasMorePage && viewModel.AllProfessionals.LastOrDefault() == e.Item)
            {
                await viewModel.GetProfessionalInformationAsyncForAll(viewModel.AllProfessionalCurrentPage++,true);
            }
        }
        #endregion

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Tapping the bound view opens the date picker by focusing it.
            datePicker.Focus();
        }

        public void Destroy()
        {
            datePicker.DateSelected -= BorderlessDatePicker_DateSelected;
            datePicker.Unfocused -= Handle_Unfocused;
            _listViewProfessionals.ItemSelected -= ListView_ItemSelected;
            _listViewProfessionals.ItemAppearing -= Professionals_ItemAppearing;

            _listViewAllProfessionals.ItemSelected -= ListView_ItemSelected;
            _listViewAllProfessionals.ItemAppearing -= AllProfessionals_ItemAppearing;

            _tapGesture.Tapped -= TapGestureRecognizer_Tapped;
        }
    }
}
