/*
 * Turns the record list a chart page passes into one summary row per day, and opens a day's
 * records when a row is tapped. OnNavigatedTo reads the page configuration first, because
 * ToSamples needs its Origin to choose between distance and steps for step records. It then
 * converts every record into Samples and groups them by calendar date into VisibleItens. Samples
 * keeps the full converted list; GoNextPage filters it by the tapped row's date and sends that
 * subset, with the same configuration, to ChartDataByHourPage. ChartDataByHourPageViewModel
 * inherits this state and replaces the command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DalvaRio.Models;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// All the records a chart page passed ("listOfObjects", the list of its measurement type),
    /// one row per day, newest first. Tapping a day opens that day's records by hour.
    /// </summary>
    public class ChartDataByDayPageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Stays null when no configuration is passed. Origin is then null, so step records show
        /// step counts, and null is sent on to the next page.
        /// </summary>
        protected ChartPageConfiguration PageConfiguration;
        /// <summary>
        /// Holds every converted record, not just the day rows, and starts empty, so a tap before
        /// any list arrives sends an empty list.
        /// </summary>
        protected List<DataGenericSampleModel> Samples = new List<DataGenericSampleModel>();

        public ChartDataByDayPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            GoNextPage = new Command<DataGenericSampleModel>(async (day) =>
            {
                var navParameters = new NavigationParameters();
                navParameters.Add("chartPageConfiguration", PageConfiguration);
                // The tapped item is a day row whose StartDate is that day at midnight, so
                // comparing dates collects all of that day's records, for example its 08:10 and
                // 21:40 records.
                navParameters.Add("listOfSamples", Samples.Where(arg => arg.StartDate.Date == day.StartDate.Date).ToList());
                await navigationService.NavigateAsync("ChartDataByHourPage", navParameters);
            });
        }

        public ICommand GoNextPage { get; set; }

        private string _title = "Dados Registrados";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private Color _navigationBarColor = Color.Transparent;
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        private string _textKindLabel = "Todos os dados";
        public string TextKindLabel
        {
            get => _textKindLabel;
            set => SetProperty(ref _textKindLabel, value);
        }

        private ObservableCollection<DataGenericSampleModel> _visibleItens = new ObservableCollection<DataGenericSampleModel>();
        public ObservableCollection<DataGenericSampleModel> VisibleItens
        {
            get => _visibleItens;
            set => SetProperty(ref _visibleItens, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both the key and a non-null value are needed, so a missing or null configuration
            // leaves the default title and bar colour.
            if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
            {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                NavigationBarColor = PageConfiguration.NavigationColor;
                Title = PageConfiguration.Title;
            }
            if (parameters.ContainsKey("listOfObjects"))
            {
                // PageConfiguration must be set before this line because its Origin picks the text
                // for step records. A list of a type ToSamples doesn't handle gives no samples and
                // so no rows.
                Samples = ToSamples(parameters["listOfObjects"], PageConfiguration?.Origin);
                // Builds one row per calendar date, newest first, with singular text for a single
                // record. For example, 3 records on one day and 1 on the day before give "3
                // registros" and then "1 registro". The row's StartDate is the date at midnight,
                // which GoNextPage matches on.
                VisibleItens = new ObservableCollection<DataGenericSampleModel>(Samples
                    .GroupBy(arg => arg.StartDate.Date)
                    .OrderByDescending(day => day.Key)
                    .Select(day => new DataGenericSampleModel
                    {
                        DataAmount = day.Count() == 1 ? "1 registro" : $"{day.Count()} registros",
                        StartDate = day.Key,
                        StartDateString = day.Key.ToString("dd/MM/yyyy")
                    }));
            }
        }

        /// <summary>
        /// One sample per record, with its value and unit as text, its register time and the
        /// device it came from (the record's DeviceInfo JSON). Steps and distance both come as
        /// step records; Origin tells which value is shown.
        /// </summary>
        protected static List<DataGenericSampleModel> ToSamples(object records, string origin)
        {
            switch (records)
            {
                case List<LiquidInfo> liquids:
                    // Values are divided by 1000 to give litres, so 1500 shows as 1.5 L, written
                    // with the current culture's decimal separator.
                    return liquids.Select(arg => ToSample(arg.Id, $"{arg.Value / 1000f} L", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<WeightInfo> weights:
                    return weights.Select(arg => ToSample(arg.Id, $"{arg.Value} {arg.Unit}", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<PhysicalActivitiesInfo> activities:
                    return activities.Select(arg => ToSample(arg.Id, $"{arg.Activity} {arg.ActivityValue} min", arg.PhysicalActivityRegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<GlucoseInfo> glucoses:
                    return glucoses.Select(arg => ToSample(arg.Id, $"{arg.Value} {arg.Unit}", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<BloodPressureInfo> pressures:
                    return pressures.Select(arg => ToSample(arg.Id, $"{arg.SystolicValue}x{arg.DiastolicValue} mmHg", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<SleepInfo> sleeps:
                    return sleeps.Select(arg => ToSample(arg.Id, $"{arg.Value} h", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<TemperatureInfo> temperatures:
                    return temperatures.Select(arg => ToSample(arg.Id, $"{arg.Value} ºC", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<HeartRateInfo> heartRates:
                    return heartRates.Select(arg => ToSample(arg.Id, $"{arg.Value} bpm", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                case List<StepTable> steps:
                    // Only an Origin of exactly "Distance" shows the distance with its unit; any
                    // other value, null included, shows the step count.
                    return steps.Select(arg => ToSample(arg.Id, origin == "Distance" ? $"{arg.StepDistance} {arg.StepUnit}" : $"{arg.StepValue} passos", arg.RegisterDate, arg.ImputDate, arg.DeviceInfo)).ToList();
                default:
                    return new List<DataGenericSampleModel>();
            }
        }

        /// <summary>
        /// Each sample gets its register time as both start and end and shows only hour and minute;
        /// the input date goes into UpdateDate.
        /// </summary>
        private static DataGenericSampleModel ToSample(int id, string amount, DateTime registerDate, DateTime imputDate, string deviceInfo)
        {
            DeviceInfoRequest device = null;
            try
            {
                // A null deviceInfo is parsed as an empty string. If parsing throws, the exception
                // is swallowed and device stays null, so the four device fields are null but the
                // sample is still built.
                device = JsonConvert.DeserializeObject<DeviceInfoRequest>(deviceInfo ?? string.Empty);
            }
            catch (Exception)
            {
            }

            return new DataGenericSampleModel
            {
                id = id,
                DataAmount = amount,
                StartDate = registerDate,
                EndDate = registerDate,
                StartDateString = registerDate.ToString("HH:mm"),
                UpdateDate = imputDate,
                Source = device?.Font,
                DeviceName = device?.Name,
                DeviceManufacturer = device?.Manufacturer,
                DeviceModel = device?.Model
            };
        }
    }
}
