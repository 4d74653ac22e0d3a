/*
 * A help screen that hides the navigation bar and passes list taps to the bound view model. A
 * tapped item with an empty Url goes to page navigation, and any other item goes to web
 * navigation. Destroy, from Prism's IDestructible, unhooks the list's selection handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.Infra;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using DalvaRio.ViewModels;
using DalvaRio.Models;
using Prism.Navigation;

namespace DalvaRio.Views
{
    public partial class HelpPage : ContentPage, IDestructible
    {
        public HelpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

        }
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with null, and this check
            // ignores that call.
            if (e.SelectedItem != null)
            {
                var viewModel = BindingContext as HelpPageViewModel;
                if (viewModel != null)
                {
                    var selectedItem = e.SelectedItem as HelpItem;
                    if (selectedItem != null)
                    {
                        if (string.IsNullOrEmpty(selectedItem.Url))
                        {
                            viewModel.TapNavigateToPage.Execute(selectedItem.Page);
                        }
                        else
                        {
                            viewModel.TapNavigateToWeb.Execute(selectedItem.Url);
                        }
                    }
                }
                ((ListView)sender).SelectedItem = null;
            }
        }

        protected override void OnAppearing()
        {
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The top inset moves the header below the iOS status bar area.
                Thickness thick = this.On<iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, thick.Top, 0, 0);
            }
            base.OnAppearing();
        }

        public void Destroy()
        {
            _listView.ItemSelected -= ListView_ItemSelected;
        }
    }
}
