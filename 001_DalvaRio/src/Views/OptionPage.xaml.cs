/*
 * Code-behind for an options page that passes user choices to an OptionPageViewModel and reacts to
 * finished syncs. While the page is visible, it listens for "SyncOk" messages and resets the view
 * model's sync date color, button color, text and visibility. Network and backup picker changes
 * send the picker's selected index to the view model. Tapping a row focuses its picker. Destroy
 * detaches the handlers.
 */
using System;
using DalvaRio.Infra;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    public partial class OptionPage : ContentPage, IDestructible
    {

        public OptionPage()
        {
            InitializeComponent();

            // The cast fails with InvalidCastException unless the app's MainPage is a
            // NavigationPage; its bar gets the same color as the status bar.
            NavigationPage.SetHasNavigationBar(this, false);

            ((NavigationPage)App.Current.MainPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1d9fc0");

            // Safe-area insets are applied as padding so the header starts below the top inset and
            // the bottom button clears the bottom inset.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
                bottomButton.Padding = new Thickness(0, 0, 0, safeInsets.Bottom);
            }

            // Subscribing here and unsubscribing in OnDisappearing keeps one subscription per
            // visible period instead of adding another each time the page reappears.
            MessagingCenter.Subscribe<ConfigConnectionTable>(this, "SyncOk", obj =>
            {
                // If the binding context is not an OptionPageViewModel, the message is ignored.
                if(BindingContext is OptionPageViewModel vm)
                {
                    vm.ChangeDateColor(obj);
                    vm.ColorButtonSync = Color.FromHex("#24b5a0");
                    vm.TextSync = "SINCRONIZAR AGORA";
                    vm.ShowButton = true;
                }

            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ConfigConnectionTable>(this, "SyncOk");

            // Only the top inset is reapplied here; the bottom button's padding stays as set in
            // OnAppearing.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when the picker has no selection, and that value is passed through
        /// unchanged.
        /// </summary>
        private async void Handle_SelectedNetworkChangedAsync(object sender, System.EventArgs e)
        {
            if ((sender as Picker) is Picker picker)
            {
                if (BindingContext is OptionPageViewModel viewModel)
                {
                    await viewModel.ChangeNetwork(picker.SelectedIndex);
                }
            }
        }

        private async void Handle_SelectedPeriodChangedAsync(object sender, System.EventArgs e)
        {
            if ((sender as Picker) is Picker picker)
            {
                if (BindingContext is OptionPageViewModel viewModel)
                {
                    await viewModel.ChangePeriod(picker.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Focusing the picker opens its selection UI, so tapping the row acts like tapping the
        /// picker.
        /// </summary>
        private void Handle_Tapped(object sender, EventArgs e)
        {
            networkPicker.Focus();
        }

        private void Handle_Tapped_1(object sender, EventArgs e)
        {
            backupPicker.Focus();
        }

        /// <summary>
        /// Prism calls this when the page is destroyed; removing the handlers stops the pickers and
        /// tap gestures from calling into this page.
        /// </summary>
        public void Destroy()
        {
            networkPicker.SelectedIndexChanged -= Handle_SelectedNetworkChangedAsync;
            backupPicker.SelectedIndexChanged -= Handle_SelectedPeriodChangedAsync;
            _tapGesture.Tapped -= Handle_Tapped;
            _tapGesture1.Tapped -= Handle_Tapped_1;
        }
    }
}
