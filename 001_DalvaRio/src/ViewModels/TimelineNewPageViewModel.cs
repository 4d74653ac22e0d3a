/*
 * Builds a month-grouped timeline of the logged-in user's health records for a page to bind to.
 * The constructor sets footer visibility by platform and starts LoadTasks. LoadTasks awaits one
 * App.Database query per record kind and turns each record into a TimeLineItem. Each item gets a
 * display label, a date, a month key and a Command that opens a related page. Attachments for the
 * current EHR are added the same way. All items are then sorted by date, grouped by month and
 * copied into Tasks, and the first item of each month is flagged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using static DalvaRio.Utils.Enums;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Bindable state for the timeline page. The footer properties hold each tab icon's colour and
    /// enable flag, Tasks holds the rows, and _navigationService is captured by the per-row
    /// commands.
    /// </summary>
    public class TimelineNewPageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// The Today and Information footer icons start enabled, while the Timeline flag keeps its
        /// default of false.
        /// </summary>
        private bool _footerTodayIconsIsEnable = true;
        private bool _footerInformationIconsIsEnable = true;
        private ObservableCollection<TimeLineItem> _tasks;
        private bool _footerTimeLineIconsIsEnable;
        private bool _footerIsVisible;
        private string _title = "Timeline";
        /// <summary>
        /// The Timeline icon starts in the highlight colour and the other two icons start light
        /// gray.
        /// </summary>
        private Color _todayIcon = Color.LightGray;
        private Color _informationIcon = Color.LightGray;
        private Color _timelineIcon = Color.FromHex("#1da7b7");
        private bool _syncIconIsVisible;
        INavigationService _navigationService;


        /// <summary>
        /// LoadTasks only appends to this collection and never clears it, so anything already in it
        /// stays ahead of the new rows.
        /// </summary>
        public ObservableCollection<TimeLineItem> Tasks
        {
            get => _tasks;
            set
            {
                _tasks = value;
                RaisePropertyChanged(nameof(Tasks));
            }
        }

        public bool FooterTodayIconsIsEnable
        {
            get => _footerTodayIconsIsEnable;
            set
            {
                _footerTodayIconsIsEnable = value;
                RaisePropertyChanged(nameof(FooterTodayIconsIsEnable));
            }
        }

        public bool FooterInformationIconsIsEnable
        {
            get => _footerInformationIconsIsEnable;
            set
            {
                _footerInformationIconsIsEnable = value;
                RaisePropertyChanged(nameof(FooterInformationIconsIsEnable));
            }
        }

        public bool FooterTimeLineIconsIsEnable
        {
            get => _footerTimeLineIconsIsEnable;
            set
            {
                _footerTimeLineIconsIsEnable = value;
                RaisePropertyChanged(nameof(FooterTimeLineIconsIsEnable));
            }
        }

        public bool FooterIsVisible
        {
            get => _footerIsVisible;
            set
            {
                _footerIsVisible = value;
                RaisePropertyChanged(nameof(FooterIsVisible));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public Color TodayIcon
        {
            get => _todayIcon;
            set
            {
                _todayIcon = value;
                RaisePropertyChanged(nameof(TodayIcon));
            }
        }

        public Color InformationIcon
        {
            get => _informationIcon;
            set
            {
                _informationIcon = value;
                RaisePropertyChanged(nameof(InformationIcon));
            }
        }

        public Color TimelineIcon
        {
            get => _timelineIcon;
            set
            {
                _timelineIcon = value;
                RaisePropertyChanged(nameof(TimelineIcon));
            }
        }

        /// <summary>
        /// Unlike the other setters, which raise PropertyChanged on every assignment, Prism's
        /// SetProperty raises it only when the value actually changes.
        /// </summary>
        public bool SyncIconIsVisible
        {
            get => _syncIconIsVisible;
            set
            {
                SetProperty(ref _syncIconIsVisible, value, nameof(SyncIconIsVisible));
            }
        }
        /// <summary>
        /// Tasks must exist before LoadTasks runs, because LoadTasks adds to it instead of
        /// assigning a new collection.
        /// </summary>
        public TimelineNewPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Tasks = new ObservableCollection<TimeLineItem>();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The footer is shown on iOS and hidden on every other platform.
                FooterIsVisible = true;
            }
            else
            {
                FooterIsVisible = false;
            }
            // LoadTasks is async void, so the constructor returns at its first await. Tasks fills
            // in later, once the database calls finish, and the caller cannot await or catch
            // anything from it.
            LoadTasks();
        }


        /// <summary>
        /// Loads every record kind for the current user, flattens them into one list, orders and
        /// groups it by month, and appends display rows to Tasks.
        /// </summary>
        public async void LoadTasks()
        {
            // The loading overlay stays up until HideLoading at the end of this method. If any
            // earlier await throws, execution never reaches that call.
            UserDialogs.Instance.ShowLoading("");
            string userUuid = DalvaRioApplication.LoginUserInfo.Uuid;

            // The false argument is passed as a status filter to most queries. The height and
            // health-history queries take it as their first argument, and the blood-type query
            // takes no status at all.
            var liquidsEntries = await App.Database.GetListOfLiquidInfoByUserUuidAndStatusAsync(userUuid, false);
            // Each per-kind list is sorted newest first. Because the final sort below is stable,
            // this order only decides how rows with the same date are arranged within one kind.
            List<LiquidInfo> liquidInfos = liquidsEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            var weigthsEntries = await App.Database.GetListOfWeightInfoByUserUuidAndStatus(userUuid, false);
            List<WeightInfo> weightInfos = weigthsEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            var heigthsEntries = await App.Database.GetListOfHeightByUserUuidAndStatusAsync(false, userUuid);
            List<HeightTable> heightInfos = heigthsEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            var physicActivitiesEntries = await App.Database.GetListOfPhysicalActiviesByUserUuidAndStatus(userUuid, false);
            List<PhysicalActivitiesInfo> physicalActivitieInfos = physicActivitiesEntries.OrderByDescending(arg => arg.PhysicalActivityRegisterDate).ToList();
            List<GlucoseInfo> glucoseEntries = await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(userUuid, false);
            List<GlucoseInfo> glucoseInfos = glucoseEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            List<BloodPressureInfo> bloodPressureEntries = await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(userUuid, false);
            List<BloodPressureInfo> bloodPressureInfos = bloodPressureEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            List<SleepInfo> sleepEntries = await App.Database.GetListOfSleepInfoByUserUuidAndStatusAsync(userUuid, false);
            List<SleepInfo> sleepInfos = sleepEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            List<TemperatureInfo> temperatureEntries = await App.Database.GetListOfTemperatureInfoByUserUuidAndStatusAsync(userUuid, false);
            List<TemperatureInfo> temperatureInfos = temperatureEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            List<HeartRateInfo> heartRateEntries = await App.Database.GetListOfHeartRateInfoByUserUuidAndStatusAsync(userUuid, false);
            List<HeartRateInfo> heartRateInfos = heartRateEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            var medicineEntries = await App.Database.GetListOfMedicineInfoByUuidAndStatusAsync(userUuid, false);
            List<MedicineInfo> medicineInfos = medicineEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            List<HealthHistoryTable> entriesHistoryTables = await App.Database.GetListOfHealthHistoryAsync(false, userUuid);
            List<HealthHistoryTable> listOfHealthHistory = entriesHistoryTables.OrderByDescending(arg => arg.RegisterDate).ToList();
            var allergyEntries = await App.Database.GetListOfAllergyAndStatusAsync(userUuid, false);
            List<AllergyTable> allergyTables = allergyEntries.OrderByDescending(arg => arg.RegisterDate).ToList();
            var listOfBloodEntries = await App.Database.GetListOfBloodTypeByUserUuidAsync(userUuid);
            List<BloodType> bloodTables = listOfBloodEntries.OrderByDescending(arg => arg.RegisterDate).ToList();

            // All attachments are fetched, then filtered to the current EHR record. Their final
            // order comes from the parsed date in the global sort further down, not from this
            // sort.
            var attachments = await App.Database.GetAttachmentFileAsync();
            attachments = attachments.OrderByDescending(arg => arg.ImageOriginDate).ToList();
            List<AttachmentFile> _attachments;
            _attachments = attachments.Where(arg => arg.EhrID == DalvaRioApplication.EHRInfo.Id).ToList();

            var listTimeLines = new ObservableCollection<TimeLineItem>();
            // The collection was just created, so this Clear has nothing to remove.
            listTimeLines.Clear();

            foreach (var liquid in liquidInfos)
            {
                // The value is divided by 1000 before formatting, so 1500 gives 1.5 in the current
                // culture's number format. MonthResumedName "MMM/yyy" is the grouping key, for
                // example a March 2024 record gives the month abbreviation plus "/2024". Each
                // foreach iteration has its own variable, so every command navigates with its own
                // record's date.
                listTimeLines.Add(new TimeLineItem { Name = "Água " + (liquid.Value / 1000f) + "L", Date = liquid.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = liquid.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWaterParameters(liquid.RegisterDate.ToString())); }) });
            }

            foreach (var weight in weightInfos)
            {
                listTimeLines.Add(new TimeLineItem { Name = "Peso " + (weight.Value) + "Kg", Date = weight.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = weight.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWeightParameters(weight.RegisterDate.ToString())); })});
            }

            foreach (var heightInfo in heightInfos)
            {
                // Height rows open HeightPage with no parameters, so the target page does not know
                // which entry was tapped.
                listTimeLines.Add(new TimeLineItem { Name = "Altura " + heightInfo.Value + "cm", Date = heightInfo.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = heightInfo.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("HeightPage"); }) });
            }

            foreach (var bloodTable in bloodTables)
            {
                // Blood-type rows open AccountPage, also without parameters.
                listTimeLines.Add(new TimeLineItem { Name = "Tipo Sanguineo " + bloodTable.Blood, Date = bloodTable.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = bloodTable.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("AccountPage"); }) });
            }

            foreach (var physicalActivitie in physicalActivitieInfos)
            {
                // The activity value is split into whole hours and the remainder as minutes: 135
                // becomes 2 and 15, giving "2:15". Minutes are not zero-padded, so 65 gives "1:5".
                listTimeLines.Add(new TimeLineItem { Name = physicalActivitie.Activity + " " + (Math.Truncate((double)(physicalActivitie.ActivityValue / 60f)).ToString()) + ":" + (Math.Truncate((double)(physicalActivitie.ActivityValue % 60f)).ToString()), Date = physicalActivitie.PhysicalActivityRegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = physicalActivitie.PhysicalActivityRegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetPhysicalExercisesParameters(physicalActivitie.PhysicalActivityRegisterDate.ToString())); }) });
            }

            foreach (var glucose in glucoseInfos)
            {
                // The unit text stored on the glucose record is appended after the value.
                listTimeLines.Add(new TimeLineItem { Name = "Glicose " + (glucose.Value) + " " + glucose.Unit, Date = glucose.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = glucose.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetGlucoseParameters(glucose.RegisterDate.ToString())); }) });
            }

            foreach (var bloodPressure in bloodPressureInfos)
            {
                // Systolic and diastolic values are joined with "x", for example 120 and 80 give
                // "Pressão 120x80mmHg ".
                listTimeLines.Add(new TimeLineItem { Name = "Pressão " + (bloodPressure.SystolicValue) + "x" + (bloodPressure.DiastolicValue) + "mmHg ", Date = bloodPressure.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = bloodPressure.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetBloodPressureParameters(bloodPressure.RegisterDate.ToString())); }) });
            }

            foreach (var sleep in sleepInfos)
            {
                // The sleep value is treated as fractional hours. The integer part is shown as
                // hours and the fraction times 60, rounded, as minutes: 7.5 gives "7:30h" and 7.25
                // gives "7:15h".
                listTimeLines.Add(new TimeLineItem { Name = "Sono " + (Math.Truncate(sleep.Value)).ToString() + ":" + Math.Round((sleep.Value - Math.Truncate(sleep.Value) ) * 60f).ToString() + "h", Date = sleep.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = sleep.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetSleepParameters(sleep.RegisterDate.ToString())); }) });
            }

            foreach (var temperature in temperatureInfos)
            {
                listTimeLines.Add(new TimeLineItem { Name = "Temperatura " + (temperature.Value) + "ºC", Date = temperature.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = temperature.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetTemperatureParameters(temperature.RegisterDate.ToString())); }) });
            }

            foreach (var heartRate in heartRateInfos)
            {
                listTimeLines.Add(new TimeLineItem { Name = "Batimentos " + (heartRate.Value) + "Bpm", Date = heartRate.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = heartRate.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetHeartRateParameters(heartRate.RegisterDate.ToString())); }) });
            }

            foreach (var medicine in medicineInfos)
            {
                // Medicine, allergy and health-history rows show only their text field with a
                // fixed prefix, and each opens its list page without parameters.
                listTimeLines.Add(new TimeLineItem { Name = medicine.Name, Date = medicine.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = medicine.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await navigationService.NavigateAsync("MedicinesPage"); }) });
            }

            foreach(var allergyEntry in allergyTables)
            {
                listTimeLines.Add(new TimeLineItem { Name = "Alergia a " + allergyEntry.AllergyDescription, Date = allergyEntry.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = allergyEntry.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await navigationService.NavigateAsync("AllergyPage"); }) });
            }

            foreach(var entry in listOfHealthHistory)
            {
                listTimeLines.Add(new TimeLineItem { Name = "Antecedente de saúde " + entry.DiseaseDescription, Date = entry.RegisterDate, Color = Color.FromHex("#CCCC"), MonthResumedName = entry.RegisterDate.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await navigationService.NavigateAsync("HealthHistoryPage"); }) });
            }

            var dateFormat = new DateTimeMethods();
            foreach (var attachment in _attachments)
            {
                // The attachment's date string is converted to a DateTime. That value supplies
                // both the row date and the month grouping key, as for the other kinds.
                var datetimeformat = dateFormat.ConvertStringToISODateTimeFormat(attachment.ImageOriginDate);
                string attachText = "";
                // A new parameters object is created per attachment and captured by that
                // attachment's command. This lets the list page receive the matching FileType.
                var parameters = new NavigationParameters();

                // The stored FileType string is compared with each enum member's name. A string
                // that matches none of the four skips the attachment through continue, so it never
                // appears on the timeline.
                if (FileType.Exam.ToString() == attachment.FileType)
                {
                    attachText = "Exame: ";
                    parameters.Add("AttachmentType", FileType.Exam);
                }
                else if (FileType.Recipe.ToString() == attachment.FileType)
                {
                    attachText = "Receita: ";
                    parameters.Add("AttachmentType", FileType.Recipe);
                }
                else if (FileType.SickNote.ToString() == attachment.FileType)
                {
                    attachText = "Atestado: ";
                    parameters.Add("AttachmentType", FileType.SickNote);
                }
                else if (FileType.Others.ToString() == attachment.FileType)
                {
                    attachText = "Outros: ";
                    parameters.Add("AttachmentType", FileType.Others);
                }
                else
                    continue;

                // The description is prefixed with the kind label, for example an Exam attachment
                // gives "Exame: " plus its description.
                listTimeLines.Add(new TimeLineItem { Name = attachText + attachment.Description, Date = datetimeformat, Color = Color.FromHex("#CCCC"), MonthResumedName = datetimeformat.ToString("MMM/yyy"), FirstLineColor = Color.FromHex("#F5F5F5"), RedirectAction = new Command(async () => { await _navigationService.NavigateAsync("AttachmentListPage", parameters); }) });
            }

            // All rows are sorted by date, newest first, and then grouped by the "MMM/yyy" key.
            // The stable sort keeps same-date rows in the order the loops added them. The index
            // wrapper is not used for ordering. GroupBy yields groups in order of first
            // appearance, so months come out newest first and rows inside a month stay
            // date-descending. Because the key includes the year, the same month in different
            // years forms separate groups.
            var groupedTimeLines =
            (from item in
                (from product in listTimeLines
                 orderby product.Date descending
                 select product).Select((x, i) => new { Index = i, Value = x })
             group item.Value by item.Value.MonthResumedName
             into grp
             select grp.Select(v => v).ToList()).ToList();

            // The flag marks the first row of each month group and is reset after every group. For
            // groups of 3 and 2 rows, rows 1 and 4 get IsMonthFirst true.
            var first = true;
            foreach (var timeLineItemList in groupedTimeLines)
            {
                foreach (var timeLine in timeLineItemList)
                {
                    if (first)
                    {
                        // New items are created rather than reusing the grouped ones. Description
                        // becomes the "dd/MM/yyyy" date and MonthResumedName is rewritten to the
                        // month abbreviation only, without the year. The original Color,
                        // FirstLineColor and command are carried over unchanged.
                        Tasks.Add(new TimeLineItem
                            { Name = timeLine.Name, Description = timeLine.Date.ToString("dd/MM/yyyy"), Color = timeLine.Color, MonthResumedName = timeLine.Date.ToString("MMM"), FirstLineColor = timeLine.FirstLineColor, IsMonthFirst = true, RedirectAction = timeLine.RedirectAction });
                        first = false;
                    }
                    else
                    {
                        // Apart from IsMonthFirst being false, these rows are built exactly like
                        // the first row of a month.
                        Tasks.Add(new TimeLineItem
                            { Name = timeLine.Name, Description = timeLine.Date.ToString("dd/MM/yyyy"), Color = timeLine.Color, MonthResumedName = timeLine.Date.ToString("MMM"), FirstLineColor = timeLine.FirstLineColor, IsMonthFirst = false, RedirectAction = timeLine.RedirectAction });
                    }
                }
                first = true;
            }
            // Hides the overlay shown at the start, after every row has been appended to Tasks.
            UserDialogs.Instance.HideLoading();
        }
    }
}
