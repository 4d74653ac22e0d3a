/*
 * Code-behind that hides the navigation bar, tints the status bar, pads header and footer for iOS
 * safe areas, and passes a code cut from the picked state's text to the view model so it loads
 * that state's cities.
 */
using Prism.Events;
using Prism.Navigation;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using System;
using DalvaRio.Infra;

namespace DalvaRio.Views
{
    public partial class LocationSelectPage : ContentPage,IDestructible
    {
        public LocationSelectPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }

        public void SelectedStateIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            if (picker != null && picker.SelectedItem != null)
            {
                var vm = this.BindingContext as ViewModels.LocationSelectPageViewModel;
                if (vm != null)
                {
                    var val = picker.SelectedItem.ToString();
                    // Takes the two characters before the last one, so "Rio de Janeiro (RJ)" gives
                    // "RJ"; text shorter than three characters throws.
                    var sInd = val.Substring(val.ToString().Length - 3,2);
                    vm.GetCities(sInd);

                }

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Repeats the constructor's tint each time the page appears.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeInsets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
              
                this.header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
                // The top padding of 5 plus a bottom of inset minus 5 makes the footer's padding
                // add up to the bottom inset.
                this.footerBar.Padding = new Thickness(0, 5, 0, safeInsets.Bottom - 5);
                 
            }
        }

        public void Destroy()
        {
            // Detaches the state picker's handler when the page is destroyed.
            this.PickerState.SelectedIndexChanged -= SelectedStateIndexChanged;
        }
    }
    
}
