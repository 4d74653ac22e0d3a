/*
 * A full-screen weight entry page: the constructor hides the navigation bar and tints the status
 * bar, a text handler caps the weight field at five characters, OnAppearing pads the header and
 * bottom button for iOS safe areas, and Destroy detaches the text handler.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Prism.Navigation;
using DalvaRio.Infra;

namespace DalvaRio.Views
{
    public partial class AddWeightPage : ContentPage, IDestructible
    {
        public AddWeightPage()
        {
            InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);

			DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#f1c195");
		}

        void Text_ChangedWeight(object sender, TextChangedEventArgs e)
        {
            var value = WeightEntry.Text;
            // Only the last character is dropped, so pasting "1234567" becomes "123456"; setting
            // Text raises TextChanged again, which trims it to "12345".
            if (!string.IsNullOrEmpty(value) && value.Length > 5)
            {
                // Remover último caractere
                value = value.Remove(value.Length - 1);
                // Setar a Entry com o valor anterior (sem o último char)
                this.WeightEntry.Text = value;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                bottomButton.IsVisible = false;

                var padding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());

                // The top 5 is taken back from the bottom inset, so with a 34 inset the padding is
                // 5 top and 29 bottom.
                bottomButton.Padding = new Thickness(0, 5, 0, padding.Bottom - 5);
                header.Padding = new Thickness(0, padding.Top, 0, 0);

                bottomButton.IsVisible = true;
            }
        }

		public void Destroy()
		{
            WeightEntry.TextChanged -= Text_ChangedWeight;
        }
    }
}
