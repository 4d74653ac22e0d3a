/*
 * Starts the Prism and Xamarin.Forms application and chooses its first screen. On initialization
 * it sets up platform features, builds a percent-encoded device identifier from stored preferences
 * and device info, and records the app version. It subscribes once per process to step messages,
 * which it saves, and then opens the main or login page depending on stored credentials. A lazily
 * created static database is shared with the rest of the program. The connectivity alert handler
 * is attached in OnStart, detached in OnSleep and attached again in OnResume, while RegisterTypes
 * makes every page reachable by name.
 */
using System;
using Prism;
using Prism.Unity;
using Prism.Ioc;
using DalvaRio.Service.AsyncOff;
using System.IO;
using System.Web;
using Xamarin.Forms;
using DalvaRio.Service.Infra;
using DalvaRio.Infra;
using DalvaRio.Controls;
using DalvaRio.Views;
using DalvaRio.Utils;
using DalvaRio.ViewModels;

namespace DalvaRio
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Backing field for Database; stays null until the property is first read.
        /// </summary>
        private static DbAsync database;
        public static DbAsync Database
        {
            get
            {
                // The database is created on first read, so the file path under the local
                // application data folder is resolved only when something needs it; every later
                // read returns the same instance.
                if (database == null)
                {
                    database = new DbAsync(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MySaudeSQLite.db"));
                }
                return database;
            }
        }
        /// <summary>
        /// Passes a null initializer, so no platform-specific registrations reach Prism from this
        /// constructor.
        /// </summary>
        public App() : this(null) { }

        public App(IPlatformInitializer initializer) : base(initializer) { }

        /// <summary>
        /// Prism calls this after RegisterTypes, so the page names used by NavigateAsync at the end
        /// are already registered. Everything before the navigation runs synchronously.
        /// </summary>
        protected override async void OnInitialized()
        {
            // On Android the window resizes when the soft keyboard opens, so page content is laid
            // out above the keyboard rather than behind it.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(),
 Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            InitializeComponent();
            // Runs before any navigation, so pages that use FlowListView are created after it is
            // initialized.
            DLToolkit.Forms.Controls.FlowListView.Init();
            // Turns on the experimental share-file feature flag for Xamarin.Essentials before any
            // page can request a file share.
            Xamarin.Essentials.ExperimentalFeatures.Enable("ShareFileRequest_Experimental");

            StringFunctions sf = new StringFunctions();
            // The same preferences object supplies the device id, the subscription flags and the
            // saved credentials used further down.
            IUserPreferences prefs = DependencyService.Get<IUserPreferences>();
            // Any exception while reading preferences, device info or the app version is
            // swallowed. DeviceUuid and ApplicationRegisterVersion then keep whatever values they
            // already had, and startup goes on.
            try
            {
                // On first run no id is stored, so a new GUID is generated and saved. The string
                // is then built from the value read back from preferences, so both branches
                // produce the same shape.
                if (prefs.GetString("DeviceUuid") == null)
                {
                    Guid uniqueDeviceGuid = Guid.NewGuid();
                    prefs.PutString("DeviceUuid", uniqueDeviceGuid.ToString());
                    // Shape before encoding:
                    // idiom;platform_version;manufacturer_model;deviceUuid_guid. URL encoding
                    // turns each semicolon into %3b and each space into +, so the value can travel
                    // inside a URL.
                    DalvaRioApplication.DeviceUuid = HttpUtility.UrlEncode(Xamarin.Essentials.DeviceInfo.Idiom.ToString() + ";" + Xamarin.Essentials.DeviceInfo.Platform.ToString() + "_" + Xamarin.Essentials.DeviceInfo.VersionString + ";" + Xamarin.Essentials.DeviceInfo.Manufacturer + "_" + sf.RemoveAll(Xamarin.Essentials.DeviceInfo.Model) + ";deviceUuid_" + prefs.GetString("DeviceUuid"));
                }
                else
                {
                    DalvaRioApplication.DeviceUuid = HttpUtility.UrlEncode(Xamarin.Essentials.DeviceInfo.Idiom.ToString() + ";" + Xamarin.Essentials.DeviceInfo.Platform.ToString() + "_" + Xamarin.Essentials.DeviceInfo.VersionString + ";" + Xamarin.Essentials.DeviceInfo.Manufacturer + "_" + sf.RemoveAll(Xamarin.Essentials.DeviceInfo.Model) + ";deviceUuid_" + prefs.GetString("DeviceUuid"));
                }
                // The version comes from a platform-specific implementation resolved through
                // DependencyService and is stored on a static field for later use.
                IAppVersion appVersion = DependencyService.Get<IAppVersion>();
                DalvaRioApplication.ApplicationRegisterVersion = appVersion.GetVersion();
            }
            catch (Exception)
            {
            }

            try
            {
                // OnSubscribe is static, so the "Step" subscription is made once per process. A
                // second App instance in the same process does not subscribe again. The home load's
                // flags for its push and step handlers are cleared here too: a new process has none.
                if (!OnSubscribe)
                {
                    prefs.PutString("UPDATEFCMMSGISACTIVE", null);
                    prefs.PutString("UPDATEPEDOMETERMSGISACTIVE", null);
                    // The App instance is the subscriber. Each Step published under "Step" is
                    // passed to SaveStep, and exceptions from saving are swallowed so that one
                    // failed save does not reach the publisher.
                    MessagingCenter.Subscribe<Models.Step>(this, "Step", (sender) =>
                    {
                        try
                        {
                            SaveDataFromServices.SaveStep(sender);
                        }
                        catch (Exception)
                        {
                        }
                    });
                    // Set only after Subscribe returns. If subscribing throws, the flag stays
                    // false and a later App instance tries again.
                    OnSubscribe = true;
                }
            }
            catch (Exception)
            {
            }            

            // These saved values decide whether the user skips the login page.
            string userLogin = prefs.GetString("UserLogin");
            string userPassword = prefs.GetString("UserPassword");
            string ssoId = prefs.GetString("SsoId");
            // && binds tighter than ||, so the test is (login and password both non-empty) or
            // ssoId non-empty. Example: login "a", password empty, ssoId "x" goes to the main
            // page. Login "a", password empty and no ssoId goes to the login page.
            if (!string.IsNullOrEmpty(userLogin) && !string.IsNullOrEmpty(userPassword) || !string.IsNullOrEmpty(ssoId))
            {
                // iOS gets its own main page. Every route, including the login page, opens under
                // HoldingPage.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    await NavigationService.NavigateAsync("HoldingPage/MainPageIOS");
                }
                else
                {
                    await NavigationService.NavigateAsync("HoldingPage/MainPage");
                }
            }
            else
            {
                await NavigationService.NavigateAsync("HoldingPage/LoginPage");
            }
        }
        /// <summary>
        /// Starts App Center with the Analytics and Crashes modules, then begins listening for
        /// connectivity changes while the app is in the foreground.
        /// </summary>
        protected override void OnStart()
        {
            Microsoft.AppCenter.AppCenter.Start("android={android-app-secret};ios={ios-app-secret}", typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

            Xamarin.Essentials.Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as restored. Every other state, such as None, Local,
        /// ConstrainedInternet or Unknown, shows the no-connection alert.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                InternetInfo.DisplayAlertRestoredConnection();
            }
            else
            {
                InternetInfo.DisplayAlertNoConnection();
            }
        }

        /// <summary>
        /// Removing before adding keeps the handler attached once, even if it was still attached.
        /// Removing a handler that is not attached does nothing.
        /// </summary>
        protected override void OnResume()
        {
            Xamarin.Essentials.Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Xamarin.Essentials.Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// While the app is in the background the handler is detached, so connectivity changes
        /// during sleep raise no alerts.
        /// </summary>
        protected override void OnSleep()
        {
            Xamarin.Essentials.Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// Pages listed without a view model type rely on Prism's naming convention to find theirs.
        /// Pages listed with a second type are bound to that view model. Any name passed to
        /// NavigateAsync must be registered here, or navigation to it fails.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            //Navigation
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<TalkToUs>();
            containerRegistry.RegisterForNavigation<ForgotPasswordPage>();
            containerRegistry.RegisterForNavigation<InitialRegisterProfileImagePage, InitialRegisterProfileImagePageViewModel>();

            containerRegistry.RegisterForNavigation<PersonalDataRegisterPage>();
            containerRegistry.RegisterForNavigation<SexSelectRegisterPage>();
            containerRegistry.RegisterForNavigation<WeightAndHeightRegisterPage>();
            containerRegistry.RegisterForNavigation<DiseasesRegisterPage>();
            containerRegistry.RegisterForNavigation<PhoneValidationPage>();

            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<SearchPage>();
            containerRegistry.RegisterForNavigation<ClinicPage>();
            containerRegistry.RegisterForNavigation<ClinicalSchedulingPage>();
            containerRegistry.RegisterForNavigation<SignMessageModal>();
            containerRegistry.RegisterForNavigation<CheckoutPage>();
            containerRegistry.RegisterForNavigation<CheckoutPage3>();
            containerRegistry.RegisterForNavigation<PersonSelectPage>();
            containerRegistry.RegisterForNavigation<PersonAddPage>();
            containerRegistry.RegisterForNavigation<DiaryPage>();
            containerRegistry.RegisterForNavigation<WaterPage>();
            containerRegistry.RegisterForNavigation<CardPage>();
            containerRegistry.RegisterForNavigation<PromotionCodePage>();
            containerRegistry.RegisterForNavigation<CalendarPage>();
            containerRegistry.RegisterForNavigation<AttachmentPage>();
            containerRegistry.RegisterForNavigation<PaymentModePage, PaymentModePageViewModel>();
            containerRegistry.RegisterForNavigation<ExamSelectPage, ExamSelectPageViewModel>();
            containerRegistry.RegisterForNavigation<LocationSelectPage, LocationSelectPageViewModel>();
            containerRegistry.RegisterForNavigation<AttachmentPage, AttachmentPageViewModel>();
            containerRegistry.RegisterForNavigation<PartnersListingPage, PartnersListingPageViewModel>();
            containerRegistry.RegisterForNavigation<PartnerPage, PartnerPageViewModel>();
            containerRegistry.RegisterForNavigation<ScheduledServiceDetailPage, ScheduledServiceDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<HotDealsPage, HotDealsPageViewModel>();
            containerRegistry.RegisterForNavigation<SNavigationPage>();
            containerRegistry.RegisterForNavigation<ClinicListPage, ClinicListPageViewModel>();
            containerRegistry.RegisterForNavigation<ClinicsTabbedPage, ClinicsTabbedPageViewModel>();
            containerRegistry.RegisterForNavigation<ClinicDetailPage, ClinicDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<HoldingPage>();
            containerRegistry.RegisterForNavigation<TimelinePage, TimelinePageViewModel>();
            containerRegistry.RegisterForNavigation<AttachmentListPage, AttachmentListPageViewModel>();
            containerRegistry.RegisterForNavigation<LastSchedulesPage, LastSchedulesPageViewModel>();
            containerRegistry.RegisterForNavigation<SearchClinicsPage, SearchClinicsPageViewModel>();
            containerRegistry.RegisterForNavigation<CancelServicePage, CancelServicePageViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<HelpPage, HelpPageViewModel>();
            containerRegistry.RegisterForNavigation<AppInfoPage, AppInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<EditPersons, EditPersonsViewModel>();
            containerRegistry.RegisterForNavigation<EditDependentPage, EditDependentPageViewModel>();
            containerRegistry.RegisterForNavigation<Invite, InviteViewModel>();
            containerRegistry.RegisterForNavigation<ViewImage, ViewImagePageViewModel>();
            containerRegistry.RegisterForNavigation<ConsiergeAndDiaryPage, ConsiergeAndDiaryPageViewModel>();
            containerRegistry.RegisterForNavigation<ChartGenericPage, ChartGenericPageViewModel>();
            containerRegistry.RegisterForNavigation<AddWaterPage, AddWaterPageViewModel>();
            containerRegistry.RegisterForNavigation<ChartDataByDayPage, ChartDataByDayPageViewModel>();
            containerRegistry.RegisterForNavigation<ChartDataByHourPage, ChartDataByHourPageViewModel>();
            containerRegistry.RegisterForNavigation<HeartRateMonitorPage, HeartRateMonitorPageViewModel>();
            containerRegistry.RegisterForNavigation<ChartDataDetailPage, ChartDataDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<AddTemperaturePage, AddTemperaturePageViewModel>();
            containerRegistry.RegisterForNavigation<AddGlucosePage, AddGlucosePageViewModel>();
            containerRegistry.RegisterForNavigation<TimelineNewPage, TimelineNewPageViewModel>();
            containerRegistry.RegisterForNavigation<MedicinesPage, MedicinesPageViewModel>();
            containerRegistry.RegisterForNavigation<AddMedicinePage, AddMedicinePageViewModel>();
            containerRegistry.RegisterForNavigation<MyDoctorPage, MyDoctorPageViewModel>();
            containerRegistry.RegisterForNavigation<AddPressurePage, AddPressurePageViewModel>();
            containerRegistry.RegisterForNavigation<TeamChatPage, TeamChatPageViewModel>();
            containerRegistry.RegisterForNavigation<AddExercisePage, AddExercisePageViewModel>();
            containerRegistry.RegisterForNavigation<AddWeightPage, AddWeightPageViewModel>();
            containerRegistry.RegisterForNavigation<AddHeartRatePage, AddHeartRatePageViewModel>();
            containerRegistry.RegisterForNavigation<AddSleepPage, AddSleepPageViewModel>();            
            containerRegistry.RegisterForNavigation<TermsOfUse, TermsOfUseViewModel>();
            containerRegistry.RegisterForNavigation<AllergyPage, AllergyPageViewModel>();
            containerRegistry.RegisterForNavigation<AddAllergyPage, AddAllergyPageViewModel>();
            containerRegistry.RegisterForNavigation<HealthHistoryPage, HealthHistoryPageViewModel>();
            containerRegistry.RegisterForNavigation<AddHealthHistoryPage, AddHealthHistoryPageViewModel>();
            containerRegistry.RegisterForNavigation<ChartGenericPointPage, ChartGenericPointPageViewModel>();
            containerRegistry.RegisterForNavigation<HealthSummary, HealthSummaryViewModel>();
            containerRegistry.RegisterForNavigation<HeightPage, HeightPageViewModel>();
            containerRegistry.RegisterForNavigation<AddHeightPage, AddHeightPageViewModel>();
            containerRegistry.RegisterForNavigation<DataPhonePage, DataPhonePageViewModel>();
            containerRegistry.RegisterForNavigation<PopUps>();
            containerRegistry.RegisterForNavigation<PersonEmergency, PersonEmergencyViewModel>();
            containerRegistry.RegisterForNavigation<PersonEmergencyAdd, PersonEmergencyAddViewModel>();
            containerRegistry.RegisterForNavigation<EditPersonEmergency, EditPersonEmergencyViewModel>();
            containerRegistry.RegisterForNavigation<CitiesListPage, CitiesListPageViewModel>();
            containerRegistry.RegisterForNavigation<DiaryPageIOS, DiaryPageIOSViewModel>();
            containerRegistry.RegisterForNavigation<OptionPage, OptionPageViewModel>();
            containerRegistry.RegisterForNavigation<PdfFileNavigationPage, PdfFileNavigationPageViewModel>();
            containerRegistry.RegisterForNavigation<PdfViewPage, PdfViewPageViewModel>();
            containerRegistry.RegisterForNavigation<AccountPage, AccountPageViewModel>();
            containerRegistry.RegisterForNavigation<MainPageIOS, MainPageIOSViewModel>();
            containerRegistry.RegisterForNavigation<ReportFiltersPage, ReportFiltersPageViewModel>();
            containerRegistry.RegisterForNavigation<PhoneEntryPopUp>();
            containerRegistry.RegisterForNavigation<PaymentErrorPage, PaymentErrorPageViewModel>();
        }
        /// <summary>
        /// Static, so it outlives any one App instance. OnInitialized reads it to decide whether
        /// the Step subscription and the flag reset still need to run.
        /// </summary>
        private static bool OnSubscribe = false;
    }
}
