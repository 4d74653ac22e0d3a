/*
 * A page that hides its navigation bar and, each time it appears, recolors the status bar, pads
 * the header below the iOS safe area and asks its view model to load medicines. Destroy unhooks
 * the list's tap handler.
 */
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    using Prism.Navigation;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicinesPage : ContentPage, IDestructible
    {
        public MedicinesPage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Clears the selection after every tap so no row stays highlighted.
        /// </summary>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#24b4a1");

            if (Device.RuntimePlatform == "iOS")
            {
                var safeInsets = this.On<iOS>().SafeAreaInsets();
                // Only the top inset is applied, so a 44-point inset gives the header 44 points of
                // top padding.
                header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
            }
            // If the binding context is any other type, nothing is loaded.
            if (BindingContext is MedicinesPageViewModel vm)
            {
                vm.LoadMedicines();
            }
        }

        public void Destroy()
        {
            _listView.ItemTapped -= ListView_ItemTapped;
        }

    }
}
