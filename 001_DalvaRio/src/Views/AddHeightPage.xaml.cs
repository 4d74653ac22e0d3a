/*
 * Drives a height-entry page: the constructor hides the navigation bar and sets the status bar
 * colour through a platform service, each iOS appearance pads the header and bottom button by the
 * safe-area insets, and each text change is filtered until Destroy unhooks it.
 */
using DalvaRio.Infra;
using DalvaRio.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AddHeightPage : ContentPage
    {
        public AddHeightPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#5b3564");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomButton.IsVisible = false;
                var safeAreaInsets = this.On<iOS>().SafeAreaInsets();

                // Top padding 5 plus bottom inset minus 5 keeps the total equal to the inset; an
                // inset of 34 gives 5 and 29.
                bottomButton.Padding = new Thickness(0, 5, 0, safeAreaInsets.Bottom - 5);
                header.Padding = new Thickness(0, safeAreaInsets.Top, 0, 0);
                bottomButton.IsVisible = true;
            }
        }

        private void Height_TextChanged(object sender, TextChangedEventArgs e)
        {
            var stringFunctions = new StringFunctions();
            HeightEntry.Text = stringFunctions.EntryNumberOnly(HeightEntry.Text);
        }

        public void Destroy()
        {
            // Once detached, later text changes reach the entry unfiltered.
            HeightEntry.TextChanged -= Height_TextChanged;
        }
    }
}
