/*
 * Code-behind for a chart page that swaps between bar and line charts and fits its layout to the
 * device. The constructor gives the view model a callback that turns its navigation bar color into
 * a hex string for the status bar service. On appearing, the page subscribes to "checkChart"
 * messages that replace the chart, loads data and sets padding. It unsubscribes on disappearing.
 * The switch toggles the favorite status, and Destroy detaches that handler.
 */
using System;
using Microcharts;
using DalvaRio.Controls;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartGenericPointPage : ContentPage, IDestructible
    {
        public ChartGenericPointPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // The callback is installed only if a view model is already the binding context right
            // after InitializeComponent.
            if (BindingContext is ChartGenericPointPageViewModel _vm)
            {

                _vm.LoadedPageCaracteristics = () =>
                {
                    try
                    {
                        var statusBar = DependencyService.Get<IStatusBar>();

                        // Color channels are doubles from 0 to 1, so scaling by 255 and truncating
                        // gives a byte; for example, 0.5 becomes 127.
                        var R = (int)(_vm.NavigationBarColor.R * 255);
                        var G = (int)(_vm.NavigationBarColor.G * 255);
                        var B = (int)(_vm.NavigationBarColor.B * 255);
                        var A = (int)(_vm.NavigationBarColor.A * 255);

                        // Each channel becomes two uppercase hex digits with alpha first, so
                        // opaque red gives "#FFFF0000".
                        statusBar.ChangeStatusBarColor("#" + $"{A:X2}{R:X2}{G:X2}{B:X2}");
                    }
                    catch (Exception)
                    {
                    }
                };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.BindingContext is ChartGenericPointPageViewModel _vm)
            {
                // The sender string "barChart" selects the bar entries, and any other string
                // selects the line entries.
                MessagingCenter.Subscribe<string>(this, "checkChart", ((sender) =>
                {
                    if (sender == "barChart")
                        chartView.Chart = new BarChart { Entries = _vm.ChartEntriesBarChart };
                    else
                        chartView.Chart = new LineChart { Entries = _vm.ChartEntriesLineChart };
                }));

                _vm.LoadData(DateTime.Now, DateTime.Now);

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var _safe = this.On<iOS>().SafeAreaInsets();

                    // With a bottom inset of 34, the bottom padding is 39.
                    _vm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + _safe.Bottom);

                    _vm.ResetScreen();

                    header.Padding = new Thickness(0, _safe.Top, 0, 0);
                    // With a bottom inset of 34, the bottom padding is 29.
                    bottomButton.Padding = new Thickness(0, 5, 0, _safe.Bottom - 5);
                }
                else
                    header.Padding = new Thickness(0, 20, 0, 0);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>(this, "checkChart");
        }


        async void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            if (this.BindingContext is ChartGenericPointPageViewModel _vm)
                await _vm.ChangeFavoriteStatus();
        }

        public void Destroy()
        {
            _switch.Toggled -= Handle_Toggled;
        }
    }
}
