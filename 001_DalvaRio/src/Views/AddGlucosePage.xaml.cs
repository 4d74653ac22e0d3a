/*
 * Glucose entry page that caps the length of the typed value and, on iOS, pads the header and
 * bottom button by the safe-area insets each time it appears.
 */
using DalvaRio.Controls;
using DalvaRio.Infra;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AddGlucosePage : ContentPage, IDestructible
    {
        public AddGlucosePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#aa058a");
        }

        public void Text_ChangedGlucose(object sender, TextChangedEventArgs e)
        {
            var tempText = TempEntry.Text;

            if (tempText is null) return;

            // With a comma the cap is four characters, otherwise three: "1234" becomes "123" and
            // "12,34" becomes "12,3".
            if (tempText.Contains(","))
            {
                if (tempText.Length <= 4) return;

                // Only the last character is dropped here. Setting Text raises TextChanged again,
                // so an attached handler keeps trimming until the value is within the cap.
                tempText = tempText.Remove(tempText.Length - 1);
                TempEntry.Text = tempText;
                return;
            }

            if (tempText.Length <= 3) return;

            tempText = tempText.Remove(tempText.Length - 1);
            TempEntry.Text = tempText;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "iOS")
            {
                bottomButton.IsVisible = false;
                var padding = On<iOS>().SafeAreaInsets();

                // The top 5 plus the bottom inset minus 5 keeps the total padding equal to the
                // inset: an inset of 34 gives 5 and 29.
                bottomButton.Padding = new Thickness(0, 5, 0, padding.Bottom - 5);
                header.Padding = new Thickness(0, padding.Top, 0, 0);

                bottomButton.IsVisible = true;
            }
        }

        public void Destroy()
        {
            TempEntry.TextChanged -= Text_ChangedGlucose;
        }
    }
}
