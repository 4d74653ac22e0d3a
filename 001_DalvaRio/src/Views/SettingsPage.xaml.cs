/*
 * Code-behind for a settings screen. The constructor hides the navigation bar and sets the bar and
 * status-bar colours. On iOS, OnAppearing pads the header below the safe area. List taps are
 * routed to view-model commands by the item's title, and Destroy detaches the tap handler.
 */
using System;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Mvvm;
using DalvaRio.Controls;
using Xamarin.Forms.PlatformConfiguration;

namespace DalvaRio.Views
{
    public partial class SettingsPage : ContentPage, IDestructible
    {
        public SettingsPage()
        {
            InitializeComponent();

            // The line after this casts the app's main page, so it must be a NavigationPage or the
            // cast throws.
            NavigationPage.SetHasNavigationBar(this, false);
            ((NavigationPage)App.Current.MainPage).BarBackgroundColor = Color.FromHex("#1b9ac8");

            DependencyService.Get<Infra.IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                // The top safe-area inset keeps header content below the iOS status bar or notch.
                var safe = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<iOS>());
                this.header.Padding = new Thickness(0, safe.Top, 0, 0);
            }
        }

        void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // The handler clears the selection afterwards, which raises this event again with
            // null; this check ignores that call, and the same item can be tapped again.
            if (e.SelectedItem != null)
            {
                var viewModel = BindingContext as SettingsPageViewModel;

                if (viewModel != null)
                {
                    var selectedItem = e.SelectedItem as Models.SettingItem;

                    if (selectedItem != null)
                    {
                        // Titles are matched exactly, so renaming these items sends them down the
                        // navigation branch instead.
                        if (selectedItem.Title.Equals("Sair"))
                        {
                            viewModel.TapLogout.Execute(null);
                        }
                        else if (selectedItem.Title.Equals("Convidar um amigo"))
                        {
                            viewModel.TapShareCommand.Execute(null);
                        }
                        else
                        {
                            viewModel.TapNavigateToPage.Execute(selectedItem.Page);
                        }
                    }
                }

                ((ListView)sender).SelectedItem = null;
            }
        }

        public void Destroy()
        {
            // Unsubscribes the handler when the page is destroyed.
            this.listSetting.ItemSelected -= ListView_ItemSelected;
        }

    }
}
