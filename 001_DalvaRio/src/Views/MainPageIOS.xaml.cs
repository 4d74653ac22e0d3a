/*
 * Runs the iOS main page: it hides the navigation bar, colours the status bar and, each time the
 * page appears, loads the pedometer setting from App.Database and shows it on bntSwitch. A stored
 * "on" value is shown as off when sensor permission is not granted. The page also fits its layout
 * to tablets, phone orientation and the iOS safe area. Handle_Toggled lets the view model settle
 * the switch state and saves it through configPedometer, the config row shared with OnAppearing.
 * OnDisappearing removes the handlers and subscriptions added earlier.
 */
using DalvaRio.Infra;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.ViewModels;
using Prism.AppModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    public partial class MainPageIOS : ContentPage
    {
        /// <summary>
        /// After the first OnAppearing this is replaced by the row read from the database, so later
        /// updates write back that row.
        /// </summary>
        ConfigPedometerTable configPedometer = new ConfigPedometerTable();
        public MainPageIOS()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>()
                                        .ChangeStatusBarColor("#4399ef");

            // Only phones react to rotation; OnDisappearing detaches this handler, and it is
            // attached only here in the constructor.
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Removing before adding keeps a single Toggled subscription when the page appears
            // more than once.
            bntSwitch.Toggled -= Handle_Toggled;
            bntSwitch.Toggled += Handle_Toggled;

            DependencyService.Get<IStatusBar>()
                                        .ChangeStatusBarColor("#1b9ac8");

            var myvm = BindingContext as MainPageIOSViewModel;
            if (myvm != null)
            {
                MessagingCenter.Subscribe<string>(this, "StackResize", (obj) => StackBack.HeightRequest = 400);

                MessagingCenter.Subscribe<string>(this, "StackResize2", (obj) => StackBack.HeightRequest = 235);

                // A label taller than 23 (for example, when its text wraps) makes the view model
                // hide the flag image and centre the label across three columns.
                if (lblAnex.Height > 23)
                {
                    myvm.FlagImage = false;

                    myvm.Column = 0;

                    myvm.ColumnSpan = 3;

                    myvm.Aligment = LayoutOptions.Center;
                }

                // The body is queued on the main thread, so the lines after this block run before
                // the config is read.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var resulConfig = await App.Database.GetConfigTableAsync();

                    // On first run no config row exists yet. The current value of pedometerOn is stored
                    // and then read back, so resulConfig is the saved row.
                    if (resulConfig == null)
                    {
                        configPedometer.OnPedometer = pedometerOn;

                        await App.Database.SaveConfigTableAsync(configPedometer);

                        resulConfig = await App.Database.GetConfigTableAsync();
                    }

                    // A stored true becomes false when sensor permission is not granted; only the
                    // in-memory row changes here, not the database.
                    if (resulConfig != null && resulConfig.OnPedometer == true)
                    {
                        //Verifica Status da permissão
                        var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Sensors);

                        if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            resulConfig.OnPedometer = false;

                    }

                    configPedometer = resulConfig;

                    pedometerOn = configPedometer.OnPedometer = resulConfig.OnPedometer;

                    // Setting IsToggled can raise Toggled, which runs Handle_Toggled because it
                    // was attached above.
                    bntSwitch.IsToggled = pedometerOn;
                });

                onFirst = false;

                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    bntsStacks.Padding = new Thickness(0, 0, 0, 50);

                    visaoStack.Margin = new Thickness(10, 80, 10, 0);
                }

                // The footer is hidden while its padding is recomputed; with a bottom inset of 34
                // the view model padding becomes 39 and the footer's becomes 34.
                footerBar.IsVisible = false;

                var safeAreaInsets = On<iOS>().SafeAreaInsets();

                if (myvm != null)
                    myvm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + safeAreaInsets.Bottom);

                myvm.ResetScreen();

                footerBar.Padding = new Thickness(0, 5, 0, safeAreaInsets.Bottom);

                footerBar.IsVisible = true;

                try
                {
                    // This second read uses the stored row, so a value turned off above only for
                    // missing permission does not send the "Desative" message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var result = await App.Database.GetConfigTableAsync();

                        if (result != null)
                        {
                            if (result.OnPedometer == false)
                            {
                                MessagingCenter.Send("DesativePedometer", "Desative");
                            }
                        }
                    });
                }
                catch (Exception ex)
                {

                }

                myvm.LoadPerfilInfo();

                myvm.GetTotalScore();
            }
        }

        void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                {
                    bntsStacks.Padding = new Thickness(0, 0, 0, 30);

                    visaoStack.Margin = new Thickness(10, 80, 10, 0);
                }
                else
                {
                    bntsStacks.Padding = new Thickness(0);

                    visaoStack.Margin = new Thickness(10, 5, 10, 0);
                }
            }
        }

        /// <summary>
        /// The view model decides the final state from the requested toggle, onFirst and the
        /// previous pedometerOn; writing the result back to the switch may raise Toggled again if
        /// it differs.
        /// </summary>
        private async void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                var myvm = BindingContext as MainPageIOSViewModel;

                if (myvm != null)
                {
                    pedometerOn = await myvm.SwitchToggle(bntSwitch.IsToggled, onFirst, pedometerOn);

                    bntSwitch.IsToggled = pedometerOn;

                    configPedometer.OnPedometer = pedometerOn;
                    // The update is queued on the main thread and writes whatever configPedometer
                    // holds at that moment.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await App.Database.UpdateConfigTableAsync(configPedometer);
                    });
                }
            }
            catch (Exception ex)
            {

            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>(this, "StackResize");

            MessagingCenter.Unsubscribe<string>(this, "StackResize2");

            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;

            bntSwitch.Toggled -= Handle_Toggled;

        }
    }
}
