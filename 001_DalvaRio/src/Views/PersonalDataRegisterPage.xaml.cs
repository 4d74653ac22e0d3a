/*
 * Code-behind for a registration page without a navigation bar: it caps the area-code entry at two
 * characters as the user types, and on iOS adjusts widths and passes the top safe-area inset to
 * its view model as padding.
 */
using DalvaRio.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PersonalDataRegisterPage : ContentPage, IDestructible
    {
        public PersonalDataRegisterPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void Text_ChangedDDD(object sender, TextChangedEventArgs e)
        {
            string text = EntryDDD.Text;

            if (text != null && text.Length > 2)
            {
                // Only the last character is dropped, and setting Text re-fires this handler, so
                // pasting "1234" shrinks to "123" then "12".
                text = text.Remove(text.Length - 1);
                EntryDDD.Text = text;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeAreaInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

                topheader.Margin = new Thickness(0, 0, 0, 20);
                entryConfirm.WidthRequest = 260;
                entryPass.WidthRequest = 260;

                // Padding is set only when the binding context is this view model type.
                if (BindingContext is PersonalDataRegisterPageViewModel personalDataRegisterPageViewModel)
                {
                    personalDataRegisterPageViewModel.CustomTopPadding = new Thickness(0, safeAreaInsets.Top, 0, 0);
                }
            }
        }

        public void Destroy()
        {
            EntryDDD.TextChanged -= Text_ChangedDDD;
        }
    }
}
