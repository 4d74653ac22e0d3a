/*
 * Code-behind for the account page. The constructor hides the navigation bar. Focus handlers
 * recolor an Entry's text while it is being edited. OnAppearing sets the status bar color and, on
 * iOS, pads the header for the safe area. Destroy detaches the focus handlers from ten entries.
 */
using DalvaRio.Infra;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class AccountPage : ContentPage, IDestructible
    {
        public AccountPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        } 


        /// <summary>
        /// The cast assumes the sender is an Entry; any other control raises InvalidCastException
        /// here.
        /// </summary>
        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ((Entry)sender).TextColor = Color.FromHex("#1d9fc0");
        }

        /// <summary>
        /// Restores black text on focus loss, undoing Handle_Focused.
        /// </summary>
        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ((Entry)sender).TextColor = Color.Black; 
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so the color is reapplied after returning from other
            // pages. It requires a registered IStatusBar implementation.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

            if(Device.RuntimePlatform == Device.iOS)
            {
                // Only the top inset is used, so the header clears the status bar area on iOS.
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
        }

        /// <summary>
        /// Prism calls this through IDestructible when the page is destroyed. Removing a handler
        /// that was never attached is a no-op.
        /// </summary>
        public void Destroy()
        {
            entryUserName.Focused -= Handle_Focused;
            entryUserName.Unfocused -= Handle_Unfocused;

            socialName.Focused -= Handle_Focused;
            socialName.Unfocused -= Handle_Unfocused;

            socialNameIsEdtiting.Focused -= Handle_Focused;
            socialNameIsEdtiting.Unfocused -= Handle_Unfocused;

            userPhone.Focused -= Handle_Focused;
            userPhone.Unfocused -= Handle_Unfocused;

            userCep.Focused -= Handle_Focused;
            userCep.Unfocused -= Handle_Unfocused;

            userAddress.Focused -= Handle_Focused;
            userAddress.Unfocused -= Handle_Unfocused;

            userAddressNumber.Focused -= Handle_Focused;
            userAddressNumber.Unfocused -= Handle_Unfocused;

            userComplemnt.Focused -= Handle_Focused;
            userComplemnt.Unfocused -= Handle_Unfocused;

            userCity.Focused -= Handle_Focused;
            userCity.Unfocused -= Handle_Unfocused;

            userUf.Focused -= Handle_Focused;
            userUf.Unfocused -= Handle_Unfocused;
        }
    }
}
