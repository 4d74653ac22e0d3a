/*
 * Code-behind for a weight-and-height entry page that hides the navigation bar and trims both
 * entries to length limits as the user types. On iOS it copies the top safe-area inset into the
 * view model's padding each time the page appears. Destroy detaches both length handlers from the
 * entries.
 */
using System.Collections.Generic;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class WeightAndHeightRegisterPage : ContentPage
    {
        public WeightAndHeightRegisterPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }



        public void Text_ChangedWeightEntry(object sender, TextChangedEventArgs e)
        {
            var de = WeightEntry.Text;            

            // Drops only the last character; assigning Text raises TextChanged again, so the check
            // repeats until the text is at most 5 characters.
            if (de != null && de.Length > 5)
            {
                de = de.Remove(de.Length - 1);
                WeightEntry.Text = de;
            }            
        }

        public void Text_ChangedHeightEntry(object sender, TextChangedEventArgs e)
        {
            var de = HeightEntry.Text;

            // Height is capped at 3 characters, e.g. "1755" becomes "175".
            if (de != null && de.Length > 3)
            {
                de = de.Remove(de.Length - 1);
                HeightEntry.Text = de;
            }
        }




        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                var viewModel = BindingContext as WeightAndHeightRegisterPageViewModel;
                // If the binding context is some other type, no padding is set.
                if (viewModel != null)
                {
                    var safeArea = On<iOS>().SafeAreaInsets();

                    // Only the top inset is applied; the left, right and bottom insets are
                    // ignored.
                    viewModel.CustomTopPadding = new Thickness(0, safeArea.Top, 0, 0);

                }
            }
        }







        public void Destroy()
        {
            HeightEntry.TextChanged -= Text_ChangedHeightEntry;
            WeightEntry.TextChanged -= Text_ChangedWeightEntry;
        }
    }




}
