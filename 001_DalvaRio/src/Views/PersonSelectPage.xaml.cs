/*
 * Page that lists people and passes the tapped Person to the view model's TapPerson command. It
 * hides the navigation bar, sets the status bar colour, and on iOS pads the header below the safe
 * area; Destroy unhooks the list's selection handler.
 */
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Device = Xamarin.Forms.Device;

namespace DalvaRio.Views
{
    public partial class PersonSelectPage : ContentPage, IDestructible
    {
        public PersonSelectPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, which this check
            // ignores; clearing also lets the same person be tapped twice in a row.
            if (e.SelectedItem != null)
            {
                var items = e.SelectedItem as Person;
                if (items != null)
                {
                    var bindingContext = BindingContext as PersonSelectPageViewModel;
                    if (bindingContext != null)
                    {
                        bindingContext.TapPerson.Execute(items);
                        ((ListView)sender).SelectedItem = null;
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reapplied on each appearance so the colour returns when navigating back here.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == "iOS")
            {
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // Only the top inset is applied, keeping the header below the notch or status bar.
                this.header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }

        }

        public void Destroy()
        {
            // Prism calls this on teardown.
            this._listView.ItemSelected -= ListView_ItemSelected;
        }
    }
}
