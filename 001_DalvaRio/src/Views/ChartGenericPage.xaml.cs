/*
 * Code-behind for a chart page. The constructor hands the view model two callbacks: one turns its
 * navigation bar color into an #AARRGGBB string for a status bar service, the other builds a bar
 * chart from its entries. OnAppearing loads data, sets safe-area padding on iOS or a fixed top
 * padding elsewhere, and listens for a "ShowPDF" message that swaps the page content for a web
 * view. OnDisappearing stops listening, and Destroy detaches the switch handler.
 */
using System;
using DalvaRio.Converters;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Microcharts;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartGenericPage : ContentPage, IDestructible
    {
        public ChartGenericPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is read right after InitializeComponent, so the callbacks are set
            // only if the XAML has already assigned a view model of this type.
            var _vm = BindingContext as ChartGenericPageViewModel;
            if (_vm != null)
            {
                _vm.LoadedPageCaracteristics = new Action(() =>
                {
                    // Any failure, such as DependencyService returning null when no status bar
                    // service is registered, is swallowed so the page keeps loading.
                    try
                    {
                        var android = DependencyService.Get<IStatusBar>();
                        // Channels are doubles from 0 to 1; scaling by 255 and truncating gives a
                        // byte, e.g. 0.5 becomes 127, written as 7F.
                        int r = (int)(_vm.NavigationBarColor.R * 255);
                        int g = (int)(_vm.NavigationBarColor.G * 255);
                        int b = (int)(_vm.NavigationBarColor.B * 255);
                        int a = (int)(_vm.NavigationBarColor.A * 255);
                        android.ChangeStatusBarColor(string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", a, r, g, b));
                    }
                    catch (Exception)
                    {
                    }
                });

                _vm.LoadChartData = new Action(() =>
                {
                    // Each call replaces the chart with a new BarChart over the current entries.
                    chartView.Chart = new BarChart { Entries = _vm.ChartEntriesBarChart };
                });
            }
        }


        private async void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            var _vm = BindingContext as ChartGenericPageViewModel;
            if (_vm != null)
            {
                await _vm.ChangeFavoriteStatus();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var _vm = BindingContext as ChartGenericPageViewModel;
            if (_vm != null)
            {
                // Both range bounds are the same current time.
                _vm.LoadData(DateTime.Now, DateTime.Now);

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var bounds = Page.SafeAreaInsets(On<iOS>());
                    if (_vm != null)
                        _vm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + bounds.Bottom);
                    _vm.ResetScreen();

                    header.Padding = new Thickness(0, bounds.Top, 0, 0);
                    bottomButton.Padding = new Thickness(0, 5, 0, bounds.Bottom - 5);
                }
                else
                {
                    header.Padding = new Thickness(0, 20, 0, 0);
                }
            }

            // Subscribing here and unsubscribing in OnDisappearing keeps the handler active only
            // while the page is visible.
            MessagingCenter.Subscribe<string>(this, "ShowPDF", (sender) =>
            {
                StackLayout stackLayout = new StackLayout();
                stackLayout.Children.Add(new DalvaRio.Controls.CustomWebView
                {
                    Uri = sender,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                });
                // Replacing Content discards the whole existing layout, including the header and
                // the chart.
                Content = stackLayout;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<string>(this, "ShowPDF");
        }

        public void Destroy()
        {
            _switch.Toggled -= Handle_Toggled;
        }
    }
}
