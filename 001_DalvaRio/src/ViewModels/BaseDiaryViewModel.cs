/*
 * Holds the diary logic shared by the diary view models: the fields behind their bindings, a week
 * calendar borrowed from a MyDoctorPageViewModel, the day's list rebuilt from the local database,
 * and the sync of records not yet sent. RefreshList reads every health table for the logged-in
 * user, keeps the rows of one day and splits the eleven shown types into a registered group and a
 * group still waiting for a record. SendInfo first makes sure _config holds the people group uuid,
 * then queues one deferred upload per unsynced record and one server delete per synced record
 * marked deleted, and runs them one after another while posting progress. Each record is marked
 * and saved only after the server accepts it, so whatever fails stays unsynced and is picked up by
 * the next call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// What DiaryPageViewModel and DiaryPageIOSViewModel share: the state behind their properties,
    /// the paging counters of the downloads, the week strip (held by a MyDoctorPageViewModel, whose
    /// three weeks, tap command and selector are the diary's too), the day's list and the upload
    /// of the rows not yet synced. The footer starts with "Hoje" as the current tab.
    /// </summary>
    public class BaseDiaryViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Read and written by SendInfo and NewDailyHealthRequest; nothing here assigns the field
        /// itself, so it must be set before SendInfo, or the first dereference throws and SendInfo
        /// returns false.
        /// </summary>
        protected internal ConfigConnectionTable _config;
        protected DateTime _afterDate;
        /// <summary>
        /// The day shown by the list; RefreshList sets it before building the items, and every
        /// DiaryItens takes it as its RegisterDate.
        /// </summary>
        protected DateTime _diaryDate = DateTime.Now;
        protected FormattedString _exercisDescriptions;
        protected string _exerciseLabel;
        protected FormattedString _exercisesAmounts;
        /// <summary>
        /// Swapped by ShowCommand between "PlusImage" and "PlusImageSelected" as the float options
        /// open and close.
        /// </summary>
        protected string _fabImage = "PlusImage";
        /// <summary>
        /// The Today tab starts as the current one, so its icon starts disabled and teal, while the
        /// Information and Timeline icons start enabled and grey.
        /// </summary>
        protected bool _footerTodayIconsIsEnable;
        protected bool _footerInformationIconsIsEnable = true;
        protected bool _footerTimeLineIconsIsEnable = true;
        protected bool _gridFabIsVisible = true;
        protected bool _isRefreshing;
        protected bool _syncIconIsVisible = true;
        protected Color _todayIcon = Color.FromHex("#1da7b7");
        protected Color _informationIcon = Color.LightGray;
        protected Color _timelineIcon = Color.LightGray;
        protected double _opacity = 1;
        protected double _opacity2 = 1;
        protected double _stepsInKm;
        protected int _stepsCount;
        /// <summary>
        /// Starts on the Today tab's title, matching the highlighted footer icon.
        /// </summary>
        protected string _title = "Hoje";
        protected string _waterAmount;
        protected string _weightRegister;

        /// <summary>
        /// Public so the download code can keep its paging position between calls; nothing in this
        /// class reads or writes them.
        /// </summary>
        public int ReceiveCurrentPage { get; set; }
        public int ReceiveTotalPage { get; set; }
        public bool ReceiveHasMorePage { get; set; }

        /// <summary>
        /// Only the week strip of this object is used; every calendar member below reads from and
        /// writes to it, so this class raises no change notification of its own for them.
        /// </summary>
        readonly MyDoctorPageViewModel _weekCalendar;
        ObservableCollection<DiaryItensList> _items = new ObservableCollection<DiaryItensList>();
        bool _showFloatOptions;

        public BaseDiaryViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The calendar must exist before AllWeeks is read on the next line, because AllWeeks
            // is forwarded to it.
            _weekCalendar = new MyDoctorPageViewModel(navigationService);
            // Index 1 picks the middle of the three weeks the calendar holds.
            SelectedWeek = AllWeeks[1];
        }

        #region WEEK CALENDAR
        public ObservableCollection<WeekCalendarModel> AllWeeks
        {
            get => _weekCalendar.AllWeeks;
            set => _weekCalendar.AllWeeks = value;
        }

        public WeekCalendarModel SelectedWeek
        {
            get => _weekCalendar.SelectedWeek;
            set => _weekCalendar.SelectedWeek = value;
        }

        public int DayPosition
        {
            get => _weekCalendar.DayPosition;
            set => _weekCalendar.DayPosition = value;
        }

        /// <summary>
        /// Assigned by the page so that the calendar can move the visible selection to a given
        /// position.
        /// </summary>
        public Action<int> ChangeSelector
        {
            get => _weekCalendar.ChangeSelector;
            set => _weekCalendar.ChangeSelector = value;
        }

        public ICommand TapCommand => _weekCalendar.TapCommand;

        /// <summary>
        /// The day the calendar and the list stand on; the month picker takes it back after a
        /// rotation.
        /// </summary>
        public DateTime OrientationDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Selects a day of the month in SelectedWeek, as a tap on that day does.
        /// </summary>
        public void ChangeDay(int day)
        {
            // Passes the day of the month as the command parameter, so a day number not in
            // SelectedWeek is handled as the calendar's tap handles it.
            TapCommand.Execute(day);
        }
        #endregion

        #region LIST
        public ObservableCollection<DiaryItensList> Items
        {
            get => _items;
            // RefreshList replaces the whole collection rather than editing it, so bindings get a
            // single change per reload.
            set => SetProperty(ref _items, value);
        }

        public bool ShowFloatOptions
        {
            get => _showFloatOptions;
            set => SetProperty(ref _showFloatOptions, value);
        }

        /// <summary>
        /// The "+" button opens and closes the options that add a record.
        /// </summary>
        public ICommand ShowCommand => new Command(() =>
        {
            ShowFloatOptions = !ShowFloatOptions;
            // The field is written directly because there is no setter here, so the change is
            // raised below by the name bindings use.
            _fabImage = ShowFloatOptions ? "PlusImageSelected" : "PlusImage";
            RaisePropertyChanged("FABImage");
        });

        public async void RefreshToken()
        {
            // Uses the navigation service held by the base class, so the helper can move to
            // another page if the token cannot be renewed.
            await LoginHelper.CheckAccessToken(navigationService);
        }

        /// <summary>
        /// Reloads the list for the day of date from the local database: a group with the types
        /// registered that day (sums for water, exercise, sleep, steps and distance, the last
        /// value for the others) and a group with the types still without a record.
        /// </summary>
        public async Task RefreshList(DateTime date)
        {
            // Must come before the AddDiaryItem calls, which copy _diaryDate into each item.
            _diaryDate = date;
            RaisePropertyChanged("DiaryDate");
            // Kept so that the month picker can return to this day after a rotation.
            OrientationDate = date;

            string userUuid = DalvaRioApplication.LoginUserInfo.Uuid;
            // Only the date part is compared, so any time on the chosen day counts; the tables
            // read here sum their values and are not sorted.
            var liquids = (await App.Database.GetListOfLiquidInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).ToList();
            // Sorted by register time so that LastOrDefault below gives the latest reading of the
            // day.
            var weights = (await App.Database.GetListOfWeightInfoByUserUuidAndStatus(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            var activities = (await App.Database.GetListOfPhysicalActiviesByUserUuidAndStatus(userUuid, false)).Where(arg => arg.PhysicalActivityRegisterDate.Date == date.Date).ToList();
            var heights = (await App.Database.GetListOfHeightTableByUserUuidAsync(false, userUuid)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            var glucoses = (await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            var pressures = (await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            var sleeps = (await App.Database.GetListOfSleepInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).ToList();
            var temperatures = (await App.Database.GetListOfTemperatureInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            var heartRates = (await App.Database.GetListOfHeartRateInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => arg.RegisterDate.Date == date.Date).OrderBy(arg => arg.RegisterDate).ToList();
            // Steps are read without the deleted flag the other tables take; the same rows feed
            // both the Steps and the Distance items.
            var steps = (await App.Database.GetListOfStepTableAsync(userUuid)).Where(arg => arg.RegisterDate.Date == date.Date).ToList();

            // The registered group is headed by the day as in 05/03/2024-style day/month/year
            // text; the waiting group has no header.
            var registered = new DiaryItensList(date.ToString("dd/MM/yyyy"), true);
            var notRegistered = new DiaryItensList(string.Empty, false);

            // Water is stored in millilitres and shown in litres: 250 and 500 sum to 750, divided
            // by 1000 gives "0.75"; the format drops trailing zeros, so 1000 shows as "1", using
            // the current culture's decimal separator.
            AddDiaryItem(registered, notRegistered, "Water", "Água", liquids.Any() ? (liquids.Sum(arg => arg.Value) / 1000f).ToString("0.##") : null, "L", "#4399ef");
            // With no weight that day the value is null and the item goes to the waiting group,
            // still described with the fallback unit "kg".
            AddDiaryItem(registered, notRegistered, "Weight", "Peso", weights.LastOrDefault()?.Value.ToString(), weights.LastOrDefault()?.Unit ?? "kg", "#f1c195");
            AddDiaryItem(registered, notRegistered, "PhysicalExercises", "Exercícios Físicos", activities.Any() ? activities.Sum(arg => arg.ActivityValue).ToString() : null, "min", "#58c9c9");
            // Height is already stored as text, so no conversion is applied before it is shown.
            AddDiaryItem(registered, notRegistered, "Height", "Altura", heights.LastOrDefault()?.Value, heights.LastOrDefault()?.Unit ?? "cm", "#1b9ac8");
            AddDiaryItem(registered, notRegistered, "Glucose", "Glicemia", glucoses.LastOrDefault()?.Value.ToString(), glucoses.LastOrDefault()?.Unit ?? "mg/dL", "#aa058a");
            // Shows the day's latest reading as systolic x diastolic, for example "120x80".
            AddDiaryItem(registered, notRegistered, "BloodPressure", "Pressão", pressures.Any() ? $"{pressures.Last().SystolicValue}x{pressures.Last().DiastolicValue}" : null, "mmHg", "#FD6766");
            // Sleep hours are summed and shown with at most one decimal, so 6.5 and 1.25 give
            // "7.8".
            AddDiaryItem(registered, notRegistered, "Sleep", "Sono", sleeps.Any() ? sleeps.Sum(arg => arg.Value).ToString("0.#") : null, "h", "#1f4b67");
            AddDiaryItem(registered, notRegistered, "Temperature", "Temperatura", temperatures.LastOrDefault()?.Value.ToString(), "ºC", "#f35305");
            AddDiaryItem(registered, notRegistered, "HeartRate", "Batimentos", heartRates.LastOrDefault()?.Value.ToString(), "bpm", "#FF9090");
            AddDiaryItem(registered, notRegistered, "Steps", "Passos", steps.Any() ? steps.Sum(arg => arg.StepValue).ToString() : null, "passos", "#FF9966");
            // Step distances are summed and divided by 1000, so 1234 and 800 give 2034 and show
            // "2.03" km.
            AddDiaryItem(registered, notRegistered, "Distance", "Distância", steps.Any() ? (steps.Sum(arg => arg.StepDistance) / 1000f).ToString("0.##") : null, "km", "#FF9966");

            var items = new ObservableCollection<DiaryItensList>();
            // An empty group is left out, so a day with every type registered shows a single
            // group, and a day with none shows only the waiting group.
            if (registered.Any())
                items.Add(registered);
            if (notRegistered.Any())
                items.Add(notRegistered);
            Items = items;
        }

        /// <summary>
        /// A null value is what places a type in the waiting group: it is then shown as "--" in
        /// grey on a light background, while registered items get their own colour and white text.
        /// </summary>
        private void AddDiaryItem(DiaryItensList registered, DiaryItensList notRegistered, string type, string subTitle, string value, string description, string color)
        {
            if (value != null)
                registered.Add(new DiaryItens { TypeItem = type, SubTitle = subTitle, Value = value, Description = description, Color = color, TColor = "#FFFFFF", RegisterDate = _diaryDate });
            else
                notRegistered.Add(new DiaryItens { TypeItem = type, SubTitle = subTitle, Value = "--", Description = description, Color = "#F5F5F5", TColor = "#808080", RegisterDate = _diaryDate });
        }
        #endregion

        #region SEND
        /// <summary>
        /// Uploads the user's records registered up to the day of date that are not synced yet,
        /// each as its own composition, and marks each one synced with the id the server gave it.
        /// Records deleted after they were synced are deleted on the server and then locally.
        /// Progress goes out on "Progress" as 0 to 50 percent. False when any record failed; the
        /// others stay sent.
        /// </summary>
        public async Task<bool> SendInfo(DateTime date)
        {
            try
            {
                string userUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                string personUuid = DalvaRioApplication.LoginUserInfo.UuidPerson;
                var dateTimeMethods = new DateTimeMethods();

                // Fetched once and cached in _config, so later calls and NewDailyHealthRequest
                // reuse it; every request below puts it in its namespace or domain field.
                if (_config.PeopleGroupUuid == null)
                {
                    var responseGroup = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
                    _config.PeopleGroupUuid = responseGroup.Response.Uuid.ToString();
                }

                // Uploads are only queued while the tables are read, so the total count is known
                // before the first send and progress can be computed from it.
                var uploads = new List<Func<Task<bool>>>();

                // Only records that are not synced and were registered on or before the given day
                // are queued; later days wait for a later call.
                foreach (var liquid in (await App.Database.GetListOfLiquidInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, liquid.DeviceInfo);
                    request.LiquidType = liquid.LiquidType;
                    request.LiquidValue = liquid.Value.ToString();
                    request.LiquidUnit = liquid.Unit;
                    request.LiquidRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(liquid.RegisterDate);
                    // Each iteration has its own loop variable, so each queued lambda sends and
                    // marks the record it was built for.
                    uploads.Add(() => SendDailyHealthAsync(liquid, liquid.RegisterDate, request, id => { liquid.ObjectUuid = id; liquid.SendDate = DateTime.Now; liquid.SyncStatus = true; }));
                }

                foreach (var weight in (await App.Database.GetListOfWeightInfoByUserUuidAndStatus(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, weight.DeviceInfo);
                    request.WeightValue = weight.Value.ToString();
                    request.WeightUnit = weight.Unit;
                    request.WeightRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(weight.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(weight, weight.RegisterDate, request, id => { weight.ObjectUuid = id; weight.SendDate = DateTime.Now; weight.SyncStatus = true; }));
                }

                foreach (var activity in (await App.Database.GetListOfPhysicalActiviesByUserUuidAndStatus(userUuid, false)).Where(arg => !arg.SyncStatus && arg.PhysicalActivityRegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, activity.DeviceInfo);
                    // The minutes stored in ActivityValue become the duration text on the next
                    // line; distance and calories go as stored.
                    request.PhysicalActivity = activity.Activity;
                    // The duration goes as an ISO 8601 duration, which the download reads back
                    // in minutes.
                    request.PhysicalActivityValue = XmlConvert.ToString(TimeSpan.FromMinutes(activity.ActivityValue));
                    request.PhysicalActivityAmountDistance = activity.PhysicalActivityAmountDistance;
                    request.PhysicalActivityAmountDistanceUnit = activity.PhysicalActivityAmountDistanceUnit;
                    request.PhysicalActivitySpentCalories = activity.SpentCalories;
                    request.PhysicalActivityCaloriesUnit = activity.CaloriesUnit;
                    request.PhysicalActivityRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(activity.PhysicalActivityRegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(activity, activity.PhysicalActivityRegisterDate, request, id => { activity.ObjectUuid = id; activity.SendDate = DateTime.Now; activity.SyncStatus = true; }));
                }

                foreach (var height in (await App.Database.GetListOfHeightTableByUserUuidAsync(false, userUuid)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, height.DeviceInfo);
                    request.HeightValue = height.Value;
                    request.HeightUnit = height.Unit;
                    request.HeightRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(height.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(height, height.RegisterDate, request, id => { height.ObjectUuid = id; height.SendDate = DateTime.Now; height.SyncStatus = true; }));
                }

                foreach (var glucose in (await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, glucose.DeviceInfo);
                    request.GlucoseValue = glucose.Value.ToString();
                    request.GlucoseUnit = glucose.Unit;
                    request.GlucoseCalorificIntake = glucose.CalorificIntake;
                    request.GlucoseRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(glucose.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(glucose, glucose.RegisterDate, request, id => { glucose.ObjectUuid = id; glucose.SendDate = DateTime.Now; glucose.SyncStatus = true; }));
                }

                foreach (var pressure in (await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, pressure.DeviceInfo);
                    request.BloodPressureSystolicValue = pressure.SystolicValue.ToString();
                    request.BloodPressureSystolicUnit = pressure.SystolicUnit;
                    request.BloodPressureDiastolicValue = pressure.DiastolicValue.ToString();
                    request.BloodPressureDiastolicUnit = pressure.DiastolicUnit;
                    request.BloodPressureMeasurementPosition = pressure.MeasurementPosition;
                    request.BloodPressureMeasurementLocal = pressure.MeasurementLocal;
                    request.BloodPressureRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(pressure.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(pressure, pressure.RegisterDate, request, id => { pressure.ObjectUuid = id; pressure.SendDate = DateTime.Now; pressure.SyncStatus = true; }));
                }

                foreach (var sleep in (await App.Database.GetListOfSleepInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, sleep.DeviceInfo);
                    request.SleepValue = sleep.Value.ToString();
                    request.SleepUnit = sleep.Unit;
                    request.SleepQuality = sleep.SleepQuality;
                    request.SleepRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(sleep.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(sleep, sleep.RegisterDate, request, id => { sleep.ObjectUuid = id; sleep.SendDate = DateTime.Now; sleep.SyncStatus = true; }));
                }

                foreach (var temperature in (await App.Database.GetListOfTemperatureInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, temperature.DeviceInfo);
                    request.TemperatureValue = temperature.Value.ToString();
                    request.TemperatureUnit = temperature.Unit;
                    request.TemperatureRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(temperature.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(temperature, temperature.RegisterDate, request, id => { temperature.ObjectUuid = id; temperature.SendDate = DateTime.Now; temperature.SyncStatus = true; }));
                }

                foreach (var heartRate in (await App.Database.GetListOfHeartRateInfoByUserUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, heartRate.DeviceInfo);
                    request.HeartRateType = heartRate.HeartRateType;
                    request.HeartRateValue = heartRate.Value.ToString();
                    request.HeartRateUnit = heartRate.Unit;
                    request.HeartRateRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(heartRate.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(heartRate, heartRate.RegisterDate, request, id => { heartRate.ObjectUuid = id; heartRate.SendDate = DateTime.Now; heartRate.SyncStatus = true; }));
                }

                // Steps reuse the physical activity distance and date fields of the request, with
                // the step count in its own field.
                foreach (var step in (await App.Database.GetListOfStepTableAsync(userUuid)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = NewDailyHealthRequest(personUuid, step.DeviceInfo);
                    request.StepCount = step.StepValue.ToString();
                    request.PhysicalActivityAmountDistance = step.StepDistance.ToString();
                    request.PhysicalActivityAmountDistanceUnit = step.StepUnit;
                    request.PhysicalActivityRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(step.RegisterDate);
                    uploads.Add(() => SendDailyHealthAsync(step, step.RegisterDate, request, id => { step.ObjectUuid = id; step.SendDate = DateTime.Now; step.SyncStatus = true; }));
                }

                // Allergies, medicines and health history use their own request types and
                // endpoints but go through the same send-and-mark path as the daily records.
                foreach (var allergy in (await App.Database.GetListOfAllergyAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = new AllergyRequest
                    {
                        Allergy = allergy.AllergyDescription,
                        EFormatTypeComposition = "JSON_FLAT",
                        Definitive = "true",
                        Party_Self = "true",
                        Type = "PERSON",
                        Namespace = _config.PeopleGroupUuid,
                        Value = personUuid
                    };
                    uploads.Add(() => SendRecordAsync(allergy, allergy.RegisterDate, (start, end) => ClinicalServices.DailyHealthAllergy(request, start, end, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo), id => { allergy.ObjectUuid = id; allergy.SendDate = DateTime.Now; allergy.SyncStatus = true; }));
                }

                foreach (var medicine in (await App.Database.GetListOfMedicineInfoByUuidAndStatusAsync(userUuid, false)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = new MedicineRequest
                    {
                        MedicineName = medicine.Name,
                        AnvisaRegister = medicine.AnvisaRegister,
                        AnvisaProcess = medicine.AnvisaProcess,
                        StartDateConsumeMedicine = dateTimeMethods.ConvertDateTimeToISOStringFormat(medicine.StartDateConsumeMedicine),
                        EFormatTypeComposition = "JSON_FLAT",
                        Definitive = "true",
                        Party_Self = "true",
                        Type = "PERSON",
                        Namespace = _config.PeopleGroupUuid,
                        Value = personUuid
                    };
                    uploads.Add(() => SendRecordAsync(medicine, medicine.RegisterDate, (start, end) => ClinicalServices.DailyHealthMedicine(request, start, end, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo), id => { medicine.ObjectUuid = id; medicine.SendDate = DateTime.Now; medicine.SyncStatus = true; }));
                }

                foreach (var healthHistory in (await App.Database.GetListOfHealthHistoryAsync(false, userUuid)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = new HealthHistoryRequest
                    {
                        SubjectId = personUuid,
                        SubjectNamespace = _config.PeopleGroupUuid,
                        Type = "PERSON",
                        Party_Self = "true",
                        Definitive = "true",
                        EFormatTypeComposition = "JSON_FLAT",
                        Value = healthHistory.DiseaseDescription,
                        RegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate)
                    };
                    uploads.Add(() => SendRecordAsync(healthHistory, healthHistory.RegisterDate, (start, end) => ClinicalServices.DailyHealthHealthHistory(request, start, end, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo), id => { healthHistory.ObjectUuid = id; healthHistory.SendDate = DateTime.Now; healthHistory.SyncStatus = true; }));
                }

                // Blood type takes its own path because its service answers with a CompositionUid
                // rather than an Id and its record is saved through its own update call.
                foreach (var blood in (await App.Database.GetListOfBloodTypeByUserUuidAsync(userUuid)).Where(arg => !arg.SyncStatus && arg.RegisterDate.Date <= date.Date))
                {
                    var request = new BloodMatchRequest
                    {
                        UuidPerson = personUuid,
                        UuidDomain = _config.PeopleGroupUuid,
                        RefType = "PERSON",
                        LifeCycle = "true",
                        JsonFormat = "JSON_FLAT",
                        PartySelf = "true",
                        BloodType = blood.Blood.Remove(blood.Blood.Length - 1),
                        RhesusType = blood.Blood.Last().ToString(),
                        EventTime = dateTimeMethods.ConvertDateTimeToISOStringFormat(blood.RegisterDate)
                    };
                    uploads.Add(async () =>
                    {
                        var response = await ClinicalServices.CreateBloodMatch(request, dateTimeMethods.ConvertDateTimeToISOStringFormat(blood.RegisterDate), dateTimeMethods.ConvertDateTimeToISOStringFormat(blood.RegisterDate, true), DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo);
                        // On error the record keeps SyncStatus false and is queued again by the
                        // next call.
                        if (response.Error != null)
                            return false;
                        blood.ObjectUuid = response.Response.CompositionUid; blood.SendDate = DateTime.Now; blood.SyncStatus = true;
                        await App.Database.UpdateBloodTypeAsync(blood);
                        return true;
                    });
                }

                // Deletions of synced records: these lists hold the records marked IsDeleted.
                foreach (var allergy in (await App.Database.GetListOfAllergyAndStatusAsync(userUuid, true)).Where(arg => arg.SyncStatus))
                    uploads.Add(() => DeleteRecordAsync<AllergyTable>(allergy.Id, allergy.ObjectUuid));
                foreach (var medicine in (await App.Database.GetListOfMedicineInfoByUuidAndStatusAsync(userUuid, true)).Where(arg => arg.SyncStatus))
                    uploads.Add(() => DeleteRecordAsync<MedicineInfo>(medicine.Id, medicine.ObjectUuid));
                foreach (var healthHistory in (await App.Database.GetListOfHealthHistoryAsync(true, userUuid)).Where(arg => arg.SyncStatus))
                    uploads.Add(() => DeleteRecordAsync<HealthHistoryTable>(healthHistory.Id, healthHistory.ObjectUuid));
                foreach (var height in (await App.Database.GetListOfHeightTableByUserUuidAsync(true, userUuid)).Where(arg => arg.SyncStatus))
                    uploads.Add(() => DeleteRecordAsync<HeightTable>(height.Id, height.ObjectUuid));

                var sent = true;
                // Uploads run one at a time in the order they were queued, and a failed one does
                // not stop the ones after it.
                for (int i = 0; i < uploads.Count; i++)
                {
                    if (!await uploads[i]())
                        sent = false;
                    // Integer division spreads the first half of the progress over the queue: with
                    // 4 uploads the messages are 12, 25, 37 and 50; with no uploads no message is
                    // sent.
                    MessagingCenter.Send(((i + 1) * 50 / uploads.Count).ToString(), "Progress");
                }

                return sent;
            }
            catch (Exception)
            {
                // An exception abandons every upload not yet run, but the ones already done stay
                // marked and saved, since each saves its own record.
                return false;
            }
        }

        /// <summary>
        /// Fills the fields every daily health request shares; it reads _config.PeopleGroupUuid, so
        /// it is only called after SendInfo has resolved that uuid.
        /// </summary>
        private PersonDailyHealthRequest NewDailyHealthRequest(string personUuid, string deviceInfo)
        {
            return new PersonDailyHealthRequest
            {
                UuidPerson = personUuid,
                UuidDomain = _config.PeopleGroupUuid,
                RefType = "PERSON",
                LifeCycle = "true",
                JsonFormat = "JSON_FLAT",
                PartySelf = "true",
                ManualInputDevice = deviceInfo
            };
        }

        private Task<bool> SendDailyHealthAsync(object record, DateTime registerDate, PersonDailyHealthRequest request, Action<string> markSynced)
        {
            // Binds the daily health endpoint to the request so SendRecordAsync can call it with
            // the event window it computes.
            return SendRecordAsync(record, registerDate, (start, end) => ClinicalServices.DailyHealth(request, start, end, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo), markSynced);
        }

        /// <summary>
        /// The event window is the record's own register time. Only a created composition marks
        /// the record synced.
        /// </summary>
        private async Task<bool> SendRecordAsync(object record, DateTime registerDate, Func<string, string, Task<CompotionResponse>> send, Action<string> markSynced)
        {
            var dateTimeMethods = new DateTimeMethods();
            // The same register time is converted twice, the second time with the flag set, to
            // give the start and end strings the services take.
            var response = await send(dateTimeMethods.ConvertDateTimeToISOStringFormat(registerDate), dateTimeMethods.ConvertDateTimeToISOStringFormat(registerDate, true));
            if (response.Error != null)
                return false;

            // The record's fields are set by the caller's action before the save, so the row
            // written to the database already holds the server id and SyncStatus true.
            markSynced(response.Response.Id);
            await App.Database.UpdateObjectAsync(record);
            return true;
        }

        /// <summary>
        /// T names the local table to delete from; id is the local key and objectUuid the server
        /// composition.
        /// </summary>
        private async Task<bool> DeleteRecordAsync<T>(int id, string objectUuid) where T : new()
        {
            var response = await ClinicalServices.DeleteComposition(objectUuid, DalvaRioApplication.EHRInfo.Id, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
            if (!response.IsSuccessStatusCode)
                return false;

            // The local row is removed only after the server confirms, so a failed delete stays
            // marked and is tried again on the next call.
            await App.Database.DeleteInfoByIdAsync<T>(id);
            return true;
        }
        #endregion
    }
}
