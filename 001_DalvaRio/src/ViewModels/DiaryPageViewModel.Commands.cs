/*
 * This is the diary screen's command layer. Taps are routed to entry, list and chart pages,
 * usually carrying the viewed day, and the day being viewed can be moved forward or back. A manual
 * sync uploads local data, then pulls four record categories one after another. DiaryDate and
 * OrientationDate hold the viewed day, IsRefreshing and SyncIconIsVisible drive the busy indicator
 * and sync icon, and the paging counters are shared by the receive steps. RefreshList is the
 * common reload step after a successful sync, a day change or arrival on the page.
 */
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using DalvaRio.Views;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microcharts;
using Acr.UserDialogs;
namespace DalvaRio.ViewModels
{
    public partial class DiaryPageViewModel : BaseDiaryViewModel
    {
        public Color TimelineIcon { get { return _timelineIcon; } set { _timelineIcon = value; RaisePropertyChanged(nameof(TimelineIcon)); } }
        /// <summary>
        /// Being expression-bodied, this property builds a new Command on every read. The parameter
        /// must be a string. Any other value, or an unlisted key, does nothing. The first four keys
        /// send the day as text through NavigationDiary. The last three navigate without
        /// parameters.
        /// </summary>
        public ICommand GenericCommand => new Command(async value =>
        {
            if (value is string stringValue)
            {
                switch (stringValue)
                {
                    case "Glucose":
                        await _navigationService.NavigateAsync("AddGlucosePage", NavigationDiary.GetGlucoseParameters(DiaryDate.ToString()));
                        break;

                    case "BloodPressure":
                        await _navigationService.NavigateAsync("AddPressurePage", NavigationDiary.GetBloodPressureParameters(DiaryDate.ToString()));
                        break;

                    case "Weight":
                        await _navigationService.NavigateAsync("AddWeightPage", NavigationDiary.GetWeightParameters(DiaryDate.ToString()));
                        break;

                    case "Medicine":
                        await _navigationService.NavigateAsync("AddMedicinePage", NavigationDiary.GetMedicineParameters(DiaryDate.ToString()));
                        break;

                    case "Attachment":
                        await _navigationService.NavigateAsync("AttachmentPage");
                        break;

                    case "Allergy":
                        await _navigationService.NavigateAsync("AllergyPage");
                        break;

                    case "HealthHistory":
                        await _navigationService.NavigateAsync("HealthHistoryPage");
                        break;
                }
            }
        });
        /// <summary>
        /// Tapping the diary only resets the screen's state through ResetScreen.
        /// </summary>
        public override ICommand DiaryTap => new Command(() =>
        {
            ResetScreen();
        });

        /// <summary>
        /// Sync runs only if both connectivity checks pass and no sync is already flagged in
        /// DalvaRioApplication.IsSync. While it runs, the busy indicator is shown and the sync icon
        /// hidden. Every early return and the normal end put both back.
        /// </summary>
        public ICommand TapAddCommand => new Command(async () =>
        {
            if (InternetInfo.HasInternet())
            {
                IsRefreshing = true;
                SyncIconIsVisible = false;
                if (CheckInternetHelper.InternetOk() && !DalvaRioApplication.IsSync)
                {
                    // The connection settings for the current person's Uuid are loaded into
                    // _config before any send or receive step runs.
                    var config_connect = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                    this._config = config_connect;
                    // Upload comes first. If it fails, the user is alerted and nothing is received
                    // or reloaded.
                    var enviou = await SendInfo(DiaryDate);
                    if (!enviou)
                    {
                        await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar sincronizar seus dados", "Atenção", "OK");
                        IsRefreshing = false;
                        SyncIconIsVisible = true;
                        return;
                    }
                    // The paging counters are zeroed before each receive, so every category starts
                    // from page 0 rather than where the previous one stopped.
                    ReceiveCurrentPage = 0;
                    ReceiveTotalPage = 0;
                    // Daily health, allergy, health history and medication are fetched in that
                    // order. The first failure stops the chain, so later categories are not
                    // fetched.
                    var recebeu_daily = await Receive_Person_Daily_Health(DiaryDate, ReceiveCurrentPage);
                    if (!recebeu_daily)
                    {
                        await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar sincronizar seus dados", "Atenção", "OK");
                        IsRefreshing = false;
                        SyncIconIsVisible = true;
                        return;
                    }

                    ReceiveCurrentPage = 0;
                    ReceiveTotalPage = 0;
                    var receives = await Receive_Person_Allergy(DiaryDate, ReceiveCurrentPage);
                    if (!receives)
                    {
                        await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar sincronizar seus dados", "Atenção", "OK");
                        IsRefreshing = false;
                        SyncIconIsVisible = true;
                        return;
                    }

                    ReceiveCurrentPage = 0;
                    ReceiveTotalPage = 0;
                    receives = await Receive_Person_HealthHistory(DiaryDate, ReceiveCurrentPage);
                    if (!receives)
                    {
                        await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar sincronizar seus dados", "Atenção", "OK");
                        IsRefreshing = false;
                        SyncIconIsVisible = true;
                        return;
                    }

                    ReceiveCurrentPage = 0;
                    ReceiveTotalPage = 0;
                    receives = await Receive_Person_Medication(DiaryDate, ReceiveCurrentPage);
                    if (!receives)
                    {
                        await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar sincronizar seus dados", "Atenção", "OK");
                        IsRefreshing = false;
                        SyncIconIsVisible = true;
                        return;
                    }

                    // The list is reloaded only after all four receives report success.
                    await RefreshList(DiaryDate);
                }
                else
                {
                    // This branch is reached when InternetOk fails or a sync is already running.
                    // With no sync running, it shows the connection warning. Otherwise it shows a
                    // three-second toast asking the user to wait.
                    if (!DalvaRioApplication.IsSync)
                    {
                        CheckInternetHelper.NoConnection();
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Já existe uma sincronização em andamento, por favor aguarde...", TimeSpan.FromSeconds(3));
                    }

                }
                IsRefreshing = false;
                SyncIconIsVisible = true;
            }
            else
            {
                // When HasInternet fails, only an alert is shown. The busy and icon flags are
                // never changed on this path.
                Utils.InternetInfo.DisplayAlertCheckYourConnection();
            }
        });

        public override ICommand AttachmentTap => new Command(async () =>
        {
            await _navigationService.NavigateAsync("AttachmentPage");
        });

        /// <summary>
        /// The day advances only while DiaryDate's date is before today's. For example, viewing
        /// yesterday moves to today, while viewing today leaves everything unchanged.
        /// </summary>
        public ICommand TapGoNextDay => new Command(async () =>
        {
            if (DiaryDate.Date < DateTime.Now.Date)
            {
                // OrientationDate and DiaryDate are shifted by the same single day so the two stay
                // aligned.
                OrientationDate = OrientationDate.AddDays(1);
                DiaryDate = DiaryDate.AddDays(1);
                IsRefreshing = true;
                await RefreshList(DiaryDate);
                IsRefreshing = false;
            }
        });

        /// <summary>
        /// Unlike TapGoNextDay, this applies no date check, so each tap moves both dates back one
        /// day and reloads.
        /// </summary>
        public ICommand TapGoBackDay => new Command(async () =>
        {
            OrientationDate = OrientationDate.AddDays(-1);
            DiaryDate = DiaryDate.AddDays(-1);
            IsRefreshing = true;
            await RefreshList(DiaryDate);
            IsRefreshing = false;
        });

        /// <summary>
        /// This passes the DateTime value itself under "dateReceive". The NavigationDiary helpers
        /// instead receive DiaryDate converted to text.
        /// </summary>
        public ICommand TapWaterBottle => new Command(async () =>
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("dateReceive", DiaryDate);

            await _navigationService.NavigateAsync("WaterPage", navigationParameters);
        });

        /// <summary>
        /// This opens WeightPage with the same "dateReceive" DateTime parameter.
        /// </summary>
        public ICommand TapWeighingMachine => new Command(async () =>
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("dateReceive", DiaryDate);

            await _navigationService.NavigateAsync("WeightPage", navigationParameters);
        });

        /// <summary>
        /// This opens ExercisePage with the same "dateReceive" DateTime parameter.
        /// </summary>
        public ICommand TapWeight => new Command(async () =>
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("dateReceive", DiaryDate);

            await _navigationService.NavigateAsync("ExercisePage", navigationParameters);
        });

        /// <summary>
        /// The timeline page opens without any parameters.
        /// </summary>
        public ICommand TapTimeline => new Command(async () => {
            await _navigationService.NavigateAsync("TimelinePage");
        });

        /// <summary>
        /// Arrival expects "dateReceive" to hold a DateTime, because the cast below requires it.
        /// The received date is stored in _dateReceive and used for the reload.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (!string.IsNullOrEmpty(parameters.ToString()))
            {
                _dateReceive = (DateTime)parameters["dateReceive"];

                try
                {
                    // The reload is started on a separate task and not awaited, so this method
                    // returns before RefreshList finishes.
                    Task.Factory.StartNew(async () =>
                    {

                        await RefreshList(_dateReceive);
                    });
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// This maps a card key to its detail page. Most keys open ChartGenericPage with that
        /// metric's parameters, and Steps and Distance use ChartGenericPointPage. Height opens
        /// HeightPage without parameters. An unlisted key does nothing.
        /// </summary>
        public async Task DiarySelected(string text)
        {
            switch (text)
            {
                case "Water":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWaterParameters(DiaryDate.ToString()));
                    break;

                // Here "Weight" opens a chart, whereas the same key in GenericCommand opens
                // AddWeightPage.
                case "Weight":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWeightParameters(DiaryDate.ToString()));
                    break;

                case "PhysicalExercises":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetPhysicalExercisesParameters(DiaryDate.ToString()));
                    break;

                case "Height":
                    await _navigationService.NavigateAsync("HeightPage");
                    break;

                case "Glucose":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetGlucoseParameters(DiaryDate.ToString()));
                    break;

                case "BloodPressure":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetBloodPressureParameters(DiaryDate.ToString()));
                    break;

                case "Sleep":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetSleepParameters(DiaryDate.ToString()));
                    break;

                case "Temperature":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetTemperatureParameters(DiaryDate.ToString()));
                    break;

                case "HeartRate":
                    await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetHeartRateParameters(DiaryDate.ToString()));
                    break;

                case "Steps":
                    await _navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetStepParameters(DiaryDate.ToString()));
                    break;

                case "Distance":
                    await _navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetDistanceParameters(DiaryDate.ToString()));
                    break;
            }
        }
    }
}
