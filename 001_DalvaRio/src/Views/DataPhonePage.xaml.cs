/*
 * Xamarin.Forms page without a navigation bar that clears list selections on tap and, each time it
 * appears, sets the status bar color through a platform service and, on iOS, pads the header below
 * the top safe-area inset.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataPhonePage : ContentPage
    {

        public DataPhonePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Clearing the selection drops the highlight so the same row can be tapped again.
            if (sender is ListView lv)
                lv.SelectedItem = null;
        }


        protected override void OnAppearing()
        {
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The inset is read on every appearance, so header padding follows the current
                // device layout.
                var iOSPadding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                header.Padding = new Thickness(0, iOSPadding.Top, 0, 0);
            }

            base.OnAppearing();

        }
    }
}
