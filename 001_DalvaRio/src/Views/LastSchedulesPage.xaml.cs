/*
 * Code-behind for a page listing ServiceScheduled items: it hides the navigation bar, colours the
 * status bar, pads the header below the iOS safe area, sends a selected item to the view model for
 * detail navigation, and asks for the next page when the last loaded item scrolls into view.
 */
using System.Linq;
using DalvaRio.Infra;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using Prism.AppModel;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastSchedulesPage : ContentPage, IDestructible
    {
        public LastSchedulesPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The colour is set again each time the page appears, so it holds when the page is
            // shown again.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == "iOS")
                header.Padding = new Thickness(0, On<iOS>().SafeAreaInsets().Top, 0, 0);
        }

        private void ListView_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                if (BindingContext is LastSchedulesPageViewModel viewModel)
                {
                    var item = (sender as Xamarin.Forms.ListView).SelectedItem as ServiceScheduled;

                    viewModel.NavigateToDetailPage(item);
                    (sender as Xamarin.Forms.ListView).SelectedItem = null;
                }
            }
        }

        private async void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var viewModel = BindingContext as LastSchedulesPageViewModel;

            if (viewModel.HasMorePage)
            {
                if (viewModel.Schedules.LastOrDefault() == e.Item)
                {
                    // The postfix increment passes the current value and then advances it, so a
                    // CurrentPage of 2 loads page 2 and leaves 3.
                    await viewModel.LoadDataAsync(viewModel.CurrentPage++, fromPagination: true);
                }
            }
        }

        public void Destroy()
        {
            _listView.ItemSelected -= ListView_ItemSelected;
            _listView.ItemAppearing -= ListView_ItemAppearing;
        }
    }
}
