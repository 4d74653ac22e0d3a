/*
 * Each time the page appears, it tints the status bar through a platform service, pads the header
 * below the iOS safe area and has its view model load heights. Destroy detaches the list's tap
 * handler.
 */
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class HeightPage : ContentPage, IDestructible
    {
        public HeightPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#5b3564");

            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeAreaInset = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // Only the top inset is applied, so the header sits below the notch and keeps zero
                // padding on the other sides.
                header.Padding = new Thickness(0, safeAreaInset.Top, 0, 0);
            }

            if (BindingContext is HeightPageViewModel vm)
            {
                vm.LoadHeights();
            }
        }

        /// <summary>
        /// Clearing SelectedItem after each tap keeps no row highlighted.
        /// </summary>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        public void Destroy()
        {
            _listView.ItemTapped -= ListView_ItemTapped;
        }
    }
}
