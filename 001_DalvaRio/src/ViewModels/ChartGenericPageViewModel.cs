using Microcharts;
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using static DalvaRio.Utils.Enums;
using Prism.Navigation;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Entry = Microcharts.Entry;

namespace DalvaRio.ViewModels
{
    public class ChartGenericPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        #region Propiedades

        #region Fecha inicial y final

        /// <summary>
        /// Each period keeps its own range, so switching tabs returns to where that period was
        /// left. All ranges start at today's midnight, and the tab commands snap the start back to
        /// the first day of the week, month or year when selected.
        /// </summary>
        private DateTime _startDateDay = DateTime.Now.Date;
        private DateTime _endDateDay = DateTime.Now.Date;
        private DateTime _startDateWeek = DateTime.Now.Date;
        private DateTime _endDateWeek = DateTime.Now.Date;
        private DateTime _startDateMonth = DateTime.Now.Date;
        private DateTime _endDateMonth = DateTime.Now.Date;
        private DateTime _startDateYear = DateTime.Now.Date;
        private DateTime _endDateYear = DateTime.Now.Date;

        #endregion

        #region Periodo Selecionado (dia, semana, mes, ano)

        /// <summary>
        /// Holds one of "dayTapped", "weekTapped", "monthTapped" or "yearTapped". Every switch
        /// compares these literals, so any other value produces no entries and makes the chevron
        /// taps do nothing.
        /// </summary>
        private string _period = "dayTapped";

        #endregion

        #region Dados do último registro para porcentagens

        /// <summary>
        /// Holds the List&lt;T&gt; whose element type matches _type: List&lt;LiquidInfo&gt; for
        /// "Water", List&lt;SleepInfo&gt; for "Sleep", and so on. LoadData, ChangeFavoriteStatus
        /// and TapAllData read it through that pairing, so FeedLists assigns the two fields
        /// together. A list of another element type under the same _type makes the cast in LoadData
        /// throw InvalidCastException. Null means no type has been loaded yet, and the LoadData
        /// branches then add nothing.
        /// </summary>
        private object _globalList;
        private string _type;
        /// <summary>
        /// Starts at Single.MinValue so the first record always replaces it. FeedLists only ever
        /// raises it. TapGeneratePDF requires at least one record, so the starting value never
        /// reaches a report.
        /// </summary>
        private float generatePDFMaxValue = Single.MinValue;
        /// <summary>
        /// Stays 0 for every type except Temperature, which sets it to 30 once it has at least one
        /// record.
        /// </summary>
        private float generatePDFMinValue;
        /// <summary>
        /// The PDF series built in FeedLists holds one SoloInformation per record of the loaded
        /// type, in the order the database returned them. For blood pressure it carries the
        /// systolic values and _genericInformations2 the diastolic ones, record for record.
        /// _genericInformations2 stays null for the other types.
        /// </summary>
        private List<SoloInformation> _genericInformations;
        private List<SoloInformation> _genericInformations2;

        #endregion

        #region Configurações de Cores, títulos e ícones

        /// <summary>
        /// Replaced from the navigation parameters in FeedLists. It supplies the title, the
        /// colours, Origin (the type key reused on back navigation) and PlusIconPageName.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;

        #endregion

        #region Serpara a página entre cima e baixo

        private string _title = "Gráfico";
        private bool _isVisibleImageUser = true;
        private Color _chevronBackColor = Color.White;
        private Color _titleColor = Color.White;
        private Color _plusIconColor = Color.White;
        private DateTime _currentDate = System.DateTime.Today;

        #endregion

        #region Condição de ser o ultimo periodo $ return

        /// <summary>
        /// Turned on whenever a chevron is tapped or an earlier date arrives through navigation. It
        /// is turned off only when the right chevron reaches a period that contains or passes
        /// today.
        /// </summary>
        private bool _lastPeriod;

        #endregion

        #region Indicar se esta vazio ou n

        private bool _isNotEmpty = true;

        #endregion

        #region Datetext

        private string _dateText = System.DateTime.Now.ToString("dd/MM/yyyy");

        #endregion

        #region Variaveis dos labels do favorito

        /// <summary>
        /// IsDiastolic selects which blood-pressure reading goes into the chart labels, and
        /// Tab1IsTapped and Tab2IsTapped mirror it for the tab strip.
        /// </summary>
        private bool _isBloodPressure;
        private bool _tab1IsTapped;
        private bool _tab2IsTapped;
        private bool _isDiastolic;

        private string _lastRegister;
        private string _lastRegisterValue;
        private string _lastRegisterUnit;

        /// <summary>
        /// IsToogled mirrors the stored favourite status for the loaded type and is what
        /// ChangeFavoriteStatus writes. SwitchStatus is set to true once a type with at least one
        /// record loads, and this class never sets it back to false.
        /// </summary>
        private bool _isToogled;
        private bool _SwitchStatus;

        #endregion

        #region Navigation Color

        private Color _navigationBarColor = Color.Transparent;

        #endregion

        #region Días, Semanas, meses, anos e cores

        /// <summary>
        /// A grey background with black text marks an unselected period tab. The selected tab takes
        /// PageConfiguration.SelectedColor with white text.
        /// </summary>
        private Color _dayBackgroundColor = Color.FromHex("#CCCCCC");
        private Color _textDayColor = Color.Black;

        private Color _weekBackgroundColor = Color.FromHex("#CCCCCC");
        private Color _textWeekColor = Color.Black;

        private Color _monthBackgroundColor = Color.FromHex("#CCCCCC");
        private Color _textMonthColor = Color.Black;

        private Color _yearBackgroundColor = Color.FromHex("#CCCCCC");
        private Color _textYearColor = Color.Black;

        #endregion

        #region Posição do objeto chart

        /// <summary>
        /// Center when the chart holds a single entry, so one bar is not stretched across the
        /// width; FillAndExpand otherwise.
        /// </summary>
        private LayoutOptions _chartSize = LayoutOptions.FillAndExpand;

        #endregion

        #region Propriedades

        private INavigationService _navigationService;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsVisibleImageUser
        {
            get => _isVisibleImageUser;
            set => SetProperty(ref _isVisibleImageUser, value);
        }

        public bool LastPeriod
        {
            get => _lastPeriod;
            set => SetProperty(ref _lastPeriod, value);
        }

        public Color ChevronBackColor
        {
            get => _chevronBackColor;
            set => SetProperty(ref _chevronBackColor, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        public Color PlusIconColor
        {
            get => _plusIconColor;
            set => SetProperty(ref _plusIconColor, value);
        }

        public DateTime CurrentDate
        {
            get => _currentDate;
            set => SetProperty(ref _currentDate, value);
        }

        public bool IsBloodPressure
        {
            get => _isBloodPressure;
            set => SetProperty(ref _isBloodPressure, value);
        }

        public bool Tab1IsTapped
        {
            get => _tab1IsTapped;
            set => SetProperty(ref _tab1IsTapped, value);
        }

        public bool Tab2IsTapped
        {
            get => _tab2IsTapped;
            set => SetProperty(ref _tab2IsTapped, value);
        }

        public bool IsDiastolic
        {
            get => _isDiastolic;
            set => SetProperty(ref _isDiastolic, value);
        }

        public string LastRegister
        {
            get => _lastRegister;
            set => SetProperty(ref _lastRegister, value);
        }

        public bool IsNotEmpty
        {
            get => _isNotEmpty;
            set => SetProperty(ref _isNotEmpty, value);
        }

        public string LastRegisterValue
        {
            get => _lastRegisterValue;
            set => SetProperty(ref _lastRegisterValue, value);
        }

        public string LastRegisterUnit
        {
            get => _lastRegisterUnit;
            set => SetProperty(ref _lastRegisterUnit, value);
        }

        public string DateText
        {
            get => _dateText;
            set => SetProperty(ref _dateText, value);
        }

        public bool IsToogled
        {
            get => _isToogled;
            set => SetProperty(ref _isToogled, value);
        }

        public bool SwitchStatus
        {
            get => _SwitchStatus;
            set => SetProperty(ref _SwitchStatus, value);
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public Color DayBackgroundColor
        {
            get => _dayBackgroundColor;
            set => SetProperty(ref _dayBackgroundColor, value);
        }

        public Color TextDayColor
        {
            get => _textDayColor;
            set => SetProperty(ref _textDayColor, value);
        }

        public Color WeekBackgroundColor
        {
            get => _weekBackgroundColor;
            set => SetProperty(ref _weekBackgroundColor, value);
        }

        public Color TextWeekColor
        {
            get => _textWeekColor;
            set => SetProperty(ref _textWeekColor, value);
        }

        public Color MonthBackgroundColor
        {
            get => _monthBackgroundColor;
            set => SetProperty(ref _monthBackgroundColor, value);
        }

        public Color TextMonthColor
        {
            get => _textMonthColor;
            set => SetProperty(ref _textMonthColor, value);
        }

        public Color YearBackgroundColor
        {
            get => _yearBackgroundColor;
            set => SetProperty(ref _yearBackgroundColor, value);
        }

        public Color TextYearColor
        {
            get => _textYearColor;
            set => SetProperty(ref _textYearColor, value);
        }

        /// <summary>
        /// Callbacks the view assigns. LoadPageCaracteristics and LoadData invoke them directly, so
        /// both must be set before the first FeedLists call or tab command runs.
        /// </summary>
        public Action LoadedPageCaracteristics { get; set; }
        public Action LoadChartData { get; set; }
        /// <summary>
        /// One list instance lives for the page's lifetime, and LoadData clears and refills it in
        /// place rather than replacing it.
        /// </summary>
        public List<Entry> ChartEntriesBarChart { get; set; }

        #endregion

        #endregion

        #region Construtor

        /// <summary>
        /// Creates an empty configuration and chart list so bindings have objects before the first
        /// navigation supplies the real ones.
        /// </summary>
        public ChartGenericPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            PageConfiguration = new ChartPageConfiguration();
            ChartEntriesBarChart = new List<Entry>();
        }

        #endregion

        #region Métodos

        #region Método que aplica as cores e o título da configuração da página.
        /// <summary>
        /// Applies the title and colours from PageConfiguration, then notifies the view. The day
        /// tab is highlighted only while the day period is active. It must run after FeedLists has
        /// replaced PageConfiguration, because it reads that object.
        /// </summary>
        public void LoadPageCaracteristics()
        {
            if (_period == "dayTapped")
                DayBackgroundColor = PageConfiguration.SelectedColor;

            TextDayColor = Color.White;

            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = PageConfiguration.Title;

            LoadedPageCaracteristics();
        }
        #endregion

        public LayoutOptions ChartSize
        {
            get => _chartSize;
            set => SetProperty(ref _chartSize, value);
        }

        #region LoadData - Carregar dados para exibição no gráfico

        /// <summary>
        /// Esse métod carrega as entradas baseando-se em um range de datas de um tipo de chart específico.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void LoadData(DateTime startDate, DateTime endDate)
        {
            // Clearing first makes each call replace the chart contents, because every branch
            // below only appends.
            ChartEntriesBarChart.Clear();

            // Each type block runs only when _type matches. It keeps records whose date part falls
            // within startDate..endDate inclusive, so the time of day is ignored at both ends.
            if (_type == "Water" && _globalList != null)
            {
                var liquidinfoList = ((List<LiquidInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (LiquidInfo item in liquidinfoList)
                        {
                            // Convert.ToInt32 rounds a fractional value to the nearest whole
                            // number, ties to even (2.5 becomes 2, 3.5 becomes 4), before it
                            // becomes the bar height. ValueLabel prints the unrounded value, so
                            // the bar and its label can differ slightly.
                            ChartEntriesBarChart.Add(new Entry((float)Convert.ToInt32(item.Value))
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.Value.ToString()
                            });
                        }

                        if (liquidinfoList.Any())
                        {
                            var finalItem = liquidinfoList.LastOrDefault();

                            // The latest water record of the displayed day overwrites the header
                            // value, divided by 1000 to match the "L" unit set in FeedLists, so
                            // 1500 shows as "1.5". ToString uses the current culture, so the
                            // decimal separator may be a comma. Only the day view updates
                            // LastRegisterValue; the week, month and year views leave whatever was
                            // last set.
                            LastRegisterValue = (finalItem.Value / 1000f).ToString();
                        }
                        break;

                    case "weekTapped":
                        // Walks seven consecutive days from _startDateWeek and adds one bar for
                        // each day that has records. Days without records get no bar, so the chart
                        // holds zero to seven entries and an empty day disappears rather than
                        // showing as zero.
                        DateTime tempWeekDate = _startDateWeek;
                        for (int i = 0; i < 7; i++)
                        {
                            // Both sides are formatted with the same pattern and culture, so this
                            // amounts to comparing the date parts, and the time of day is ignored.
                            List<LiquidInfo> temp = liquidinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.Value)))
                                {
                                    // Weekday name in the device culture.
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.Value)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        // The month loop starts at _startDateMonth and runs once per day of that
                        // month, 28 to 31 iterations. It assumes the start is the first of the
                        // month, which TapMonthCommand and the chevrons maintain. From any other
                        // start day it would walk into the following month.
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<LiquidInfo> temp = liquidinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.Value)))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.Value)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            // Records are grouped by month number only, and the year is not
                            // compared here. The date-range filter at the top of this block is
                            // what limits which years contribute to a bar. The twelve iterations
                            // advance tempYearDate one month at a time from _startDateYear.
                            List<LiquidInfo> temp = liquidinfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.Value)))
                                {
                                    // Full month name in the device culture.
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.Value)).ToString()
                                });
                        }
                        break;
                }
            }

            if (_type == "Sleep" && _globalList != null)
            {
                var sleepList = ((List<SleepInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (SleepInfo item in sleepList)
                        {
                            ChartEntriesBarChart.Add(new Entry((float)item.Value)
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = $"{Math.Truncate(Convert.ToDouble(item.Value))}:{Math.Round((Convert.ToDouble(item.Value) - Math.Truncate(Convert.ToDouble(item.Value))) * 60)}"
                            });
                        }

                        if (sleepList.Any())
                        {
                            var finalItem = sleepList.LastOrDefault();

                            // Sleep values are hours with a fraction. The text shows whole hours,
                            // a colon, then the fraction times 60, rounded: 7.5 gives "7:30" and
                            // 7.25 gives "7:15".
                            LastRegisterValue = $"{Math.Truncate(Convert.ToDouble(finalItem.Value))}:{Math.Round((Convert.ToDouble(finalItem.Value) - Math.Truncate(Convert.ToDouble(finalItem.Value))) * 60)}";
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;

                        for (int i = 0; i < 7; i++)
                        {
                            List<SleepInfo> temp = sleepList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            // For sleep the bar height and the label come from different
                            // aggregates. The bar is the sum of the day's records and the label is
                            // their average, shown as hours:minutes. Two records of 3 and 5 hours
                            // give a bar of 8 and the label "4:0". variable falls back to 0 for a
                            // day with no records, but such days add no entry.
                            double variable = temp.Any() ? temp.Average(arg => arg.Value) : 0;
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => arg.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = $"{Math.Truncate(Convert.ToDouble(variable))}:{Math.Round((Convert.ToDouble(variable) - Math.Truncate(Convert.ToDouble(variable))) * 60)}"
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<SleepInfo> temp = sleepList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            double variable = temp.Any() ? temp.Average(arg => arg.Value) : 0;
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => arg.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = $"{Math.Truncate(Convert.ToDouble(variable))}:{Math.Round((Convert.ToDouble(variable) - Math.Truncate(Convert.ToDouble(variable))) * 60)}"
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<SleepInfo> temp = sleepList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            double day = temp.Any() ? temp.Average(arg => arg.Value) : 0;
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => arg.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = $"{Math.Truncate(Convert.ToDouble(day))}:{Math.Round((Convert.ToDouble(day) - Math.Truncate(Convert.ToDouble(day))) * 60)}"
                                });
                        }
                        break;
                }
            }

            if (_type == "PhysicalExercises" && _globalList != null)
            {
                var varlist = ((List<PhysicalActivitiesInfo>)_globalList)
                            .Where(arg => arg.PhysicalActivityRegisterDate.Date >= startDate.Date && arg.PhysicalActivityRegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (PhysicalActivitiesInfo item in varlist)
                        {
                            ChartEntriesBarChart.Add(new Entry((float)Convert.ToInt32(item.ActivityValue))
                            {
                                Label = item.PhysicalActivityRegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.ActivityValue.ToString()
                            });
                        }

                        if (varlist.Any())
                        {
                            var finalItem = varlist.LastOrDefault();

                            LastRegisterValue = finalItem.ActivityValue.ToString();
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;

                        for (int i = 0; i < 7; i++)
                        {
                            List<PhysicalActivitiesInfo> temp = varlist.Where(arg => arg.PhysicalActivityRegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)))
                                {
                                    Label = temp.FirstOrDefault().PhysicalActivityRegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<PhysicalActivitiesInfo> temp = varlist.Where(arg => arg.PhysicalActivityRegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)))
                                {
                                    Label = temp.FirstOrDefault().PhysicalActivityRegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<PhysicalActivitiesInfo> temp = varlist.Where(arg => arg.PhysicalActivityRegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);

                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)))
                                {
                                    Label = temp.FirstOrDefault().PhysicalActivityRegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = temp.Sum(arg => Convert.ToInt32(arg.ActivityValue)).ToString()
                                });
                        }
                        break;
                }
            }

            if (_type == "Weight" && _globalList != null)
            {
                var weightinfoList = ((List<WeightInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (WeightInfo item in weightinfoList)
                        {
                            ChartEntriesBarChart.Add(new Entry((float)Convert.ToInt32(item.Value))
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.Value.ToString()
                            });
                        }

                        if (weightinfoList.Any())
                        {
                            var finalItem = weightinfoList.LastOrDefault();

                            LastRegisterValue = finalItem.Value.ToString();
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;
                        for (int i = 0; i < 7; i++)
                        {
                            List<WeightInfo> temp = weightinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            // Weight, glucose, temperature, heart rate and blood pressure use the
                            // day's maximum as the bar height and the rounded average as the
                            // label. Weights of 70.4 and 71.6 give a bar of 72, because each value
                            // is rounded by Convert.ToInt32 before Max, and a label of "71".
                            // Glucose and the later types call Max on the raw value, so their bars
                            // are not rounded.
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Max(arg => Convert.ToInt32(arg.Value)))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(arg => arg.Value)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<WeightInfo> temp = weightinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Max(arg => Convert.ToInt32(arg.Value)))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(arg => arg.Value)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<WeightInfo> temp = weightinfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry((float)temp.Max(arg => Convert.ToInt32(arg.Value)))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(arg => arg.Value)).ToString()
                                });
                        }
                        break;
                }
            }

            if (_type == "Glucose" && _globalList != null)
            {
                var glucoseinfoList = ((List<GlucoseInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (GlucoseInfo item in glucoseinfoList)
                        {
                            ChartEntriesBarChart.Add(new Entry(item.Value)
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.Value.ToString()
                            });
                        }

                        if (glucoseinfoList.Any())
                        {
                            var finalItem = glucoseinfoList.LastOrDefault();

                            LastRegisterValue = finalItem.Value.ToString();
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;

                        for (int i = 0; i < 7; i++)
                        {
                            List<GlucoseInfo> varTemp = glucoseinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            if (varTemp.Any())
                                ChartEntriesBarChart.Add(new Entry(varTemp.Max(item => item.Value))
                                {
                                    Label = varTemp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(varTemp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<GlucoseInfo> varTemp = glucoseinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (varTemp.Any())
                                ChartEntriesBarChart.Add(new Entry(varTemp.Max(item => item.Value))
                                {
                                    Label = varTemp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(varTemp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<GlucoseInfo> varTemp = glucoseinfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            if (varTemp.Any())
                                ChartEntriesBarChart.Add(new Entry(varTemp.Max(item => item.Value))
                                {
                                    Label = varTemp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(varTemp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;
                }
            }

            if (_type == "Temperature" && _globalList != null)
            {
                var temperatureinfoList = ((List<TemperatureInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (TemperatureInfo item in temperatureinfoList)
                        {
                            ChartEntriesBarChart.Add(new Entry(item.Value)
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.Value.ToString()
                            });
                        }

                        if (temperatureinfoList.Any())
                        {
                            var finalItem = temperatureinfoList.LastOrDefault();

                            LastRegisterValue = finalItem.Value.ToString();
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;

                        for (int i = 0; i < 7; i++)
                        {
                            List<TemperatureInfo> temp = temperatureinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<TemperatureInfo> temp = temperatureinfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<TemperatureInfo> temp = temperatureinfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;
                }
            }

            if (_type == "HeartRate" && _globalList != null)
            {
                var heartRateInfoList = ((List<HeartRateInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                switch (_period)
                {
                    case "dayTapped":
                        foreach (HeartRateInfo item in heartRateInfoList)
                        {
                            ChartEntriesBarChart.Add(new Entry(item.Value)
                            {
                                Label = item.RegisterDate.ToString("HH:mm"),
                                Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                ValueLabel = item.Value.ToString()
                            });
                        }

                        if (heartRateInfoList.Any())
                        {
                            var finalItem = heartRateInfoList.LastOrDefault();

                            LastRegisterValue = finalItem.Value.ToString();
                        }
                        break;

                    case "weekTapped":
                        DateTime tempWeekDate = _startDateWeek;

                        for (int i = 0; i < 7; i++)
                        {
                            List<HeartRateInfo> temp = heartRateInfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempWeekDate = tempWeekDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "monthTapped":
                        DateTime tempMonthDate = _startDateMonth;

                        var year = tempMonthDate.Year;
                        var month = tempMonthDate.Month;
                        for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                        {
                            List<HeartRateInfo> temp = heartRateInfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                            tempMonthDate = tempMonthDate.AddDays(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;

                    case "yearTapped":
                        DateTime tempYearDate = _startDateYear;

                        for (int i = 1; i <= 12; i++)
                        {
                            List<HeartRateInfo> temp = heartRateInfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                            tempYearDate = tempYearDate.AddMonths(1);
                            if (temp.Any())
                                ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.Value))
                                {
                                    Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = Convert.ToInt32(temp.Average(item => item.Value)).ToString()
                                });
                        }
                        break;
                }
            }

            // Unlike the other types, the blood-pressure flags are set even when no list is
            // loaded. Tab 1 is marked selected by default unless the diastolic tab is active.
            if (_type == "BloodPressure")
            {
                IsBloodPressure = true;

                if (!IsDiastolic)
                    Tab1IsTapped = true;

                if (_globalList != null)
                {
                    var bloodPressureInfoList = ((List<BloodPressureInfo>)_globalList)
                            .Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date)
                            .ToList();

                    switch (_period)
                    {
                        case "dayTapped":
                            foreach (BloodPressureInfo item in bloodPressureInfoList)
                            {
                                ChartEntriesBarChart.Add(new Entry(item.SystolicValue)
                                {
                                    Label = item.RegisterDate.ToString("HH:mm"),
                                    Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                    ValueLabel = IsDiastolic ? item.DiastolicValue.ToString() : item.SystolicValue.ToString()
                                });
                            }

                            if (bloodPressureInfoList.Any())
                            {
                                var finalItem = bloodPressureInfoList.LastOrDefault();

                                // The header shows both readings as systolic, "x", diastolic, for
                                // example "120x80".
                                LastRegisterValue = finalItem.SystolicValue.ToString() + "x" + finalItem.DiastolicValue.ToString();
                            }
                            break;

                        case "weekTapped":
                            DateTime tempWeekDate = _startDateWeek;

                            for (int i = 0; i < 7; i++)
                            {
                                List<BloodPressureInfo> temp = bloodPressureInfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                                tempWeekDate = tempWeekDate.AddDays(1);
                                if (temp.Any())
                                    ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.SystolicValue))
                                    {
                                        Label = temp.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                                        Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                        ValueLabel = IsDiastolic ? Convert.ToInt32(temp.Average(item => item.DiastolicValue)).ToString() : Convert.ToInt32(temp.Average(item => item.SystolicValue)).ToString()
                                    });
                            }
                            break;

                        case "monthTapped":
                            DateTime tempMonthDate = _startDateMonth;

                            var year = tempMonthDate.Year;
                            var month = tempMonthDate.Month;

                            for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                            {
                                List<BloodPressureInfo> temp = bloodPressureInfoList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();

                                tempMonthDate = tempMonthDate.AddDays(1);
                                if (temp.Any())
                                    ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.SystolicValue))
                                    {
                                        Label = temp.FirstOrDefault().RegisterDate.ToString("dd"),
                                        Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                        ValueLabel = IsDiastolic ? Convert.ToInt32(temp.Average(item => item.DiastolicValue)).ToString() : Convert.ToInt32(temp.Average(item => item.SystolicValue)).ToString()
                                    });
                            }
                            break;

                        case "yearTapped":
                            DateTime tempYearDate = _startDateYear;

                            for (int i = 1; i <= 12; i++)
                            {
                                List<BloodPressureInfo> temp = bloodPressureInfoList.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();

                                tempYearDate = tempYearDate.AddMonths(1);
                                if (temp.Any())
                                    ChartEntriesBarChart.Add(new Entry(temp.Max(item => item.SystolicValue))
                                    {
                                        Label = temp.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                                        Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                                        ValueLabel = IsDiastolic ? Convert.ToInt32(temp.Average(item => item.DiastolicValue)).ToString() : Convert.ToInt32(temp.Average(item => item.SystolicValue)).ToString()
                                    });
                            }
                            break;
                    }
                }
            }

            #region Verificação se há algum item na listas de entradas

            // IsNotEmpty is recomputed on every call. ChartSize changes only when there is data: a
            // single bar is centred and more bars fill the width. When the chart is empty the
            // previous ChartSize is kept.
            if (!ChartEntriesBarChart.Any())
                IsNotEmpty = false;

            else
            {
                IsNotEmpty = true;

                ChartSize = ChartEntriesBarChart.Count() == 1 ? LayoutOptions.Center : LayoutOptions.FillAndExpand;
            }

            #endregion

            // Called last, once the entries and flags are final. ChartEntriesBarChart is a plain
            // List reused across calls, so this callback is how the view learns that the entries
            // changed. It is invoked without a null check, so the view must assign it beforehand.
            LoadChartData();
        }

        #endregion

        #region Favorite

        /// <summary>
        /// Persists the favourite switch for the current type and user. Without a stored record, a
        /// new one is saved for this type and user; with one, its Status follows IsToogled. The
        /// toggle is then applied to the loaded records through FavoriteFunctions, a step skipped
        /// when nothing is loaded.
        /// </summary>
        public async Task ChangeFavoriteStatus()
        {
            var favoriteStatus = await App.Database.GetFavoriteStatusByUserUuidandTypeAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        _type);

            if (favoriteStatus != null)
            {
                if (!IsToogled)
                {
                    favoriteStatus.Status = IsToogled;
                    await App.Database.DeleteFavoriteStatusByIdAsync(favoriteStatus.Id);
                }
                else
                {
                    favoriteStatus.Status = IsToogled;
                }
                await App.Database.UpdateFavoriteStatusAsync(favoriteStatus);
            }
            else
            {
                var newFavoriteStatus = new FavoriteStatus();
                newFavoriteStatus.InfoType = _type;
                newFavoriteStatus.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                newFavoriteStatus.Status = IsToogled;

                await App.Database.SaveFavoriteStatusAsync(newFavoriteStatus);
            }

            if (_globalList != null)
            {
                var favoriteFunctions = new FavoriteFunctions();

                await favoriteFunctions.SetFavoriteStatus(_type, _globalList, _isToogled);
            }
        }

        #endregion

        #endregion

        #region Commands

        #region Detalha dados do grafico
        /// <summary>
        /// Moves the selected period back by one unit and reloads it. Each period key here needs a
        /// matching case in TapRightChevron and in LoadData.
        /// </summary>
        public ICommand TapLeftChevron =>
            new Command(() =>
            {
                // Moving back always shows a past period, so LastPeriod is turned on
                // unconditionally. Only the right chevron turns it off again.
                LastPeriod = true;
                switch (_period)
                {
                    #region Day Tapped
                    case "dayTapped":
                        _startDateDay = _startDateDay.AddDays(-1);
                        // The day view covers a single day, so start and end are the same date.
                        _endDateDay = _startDateDay;
                        LoadData(_startDateDay, _endDateDay);
                        DateText = _startDateDay.ToString("dd/MM/yyyy");
                        break;
                    #endregion

                    #region Week Tapped
                    case "weekTapped":
                        // Weeks step by seven days. The end is start plus six, an inclusive range
                        // of seven days, so the start keeps the weekday TapWeekCommand aligned it
                        // to.
                        _startDateWeek = _startDateWeek.AddDays(-7);
                        _endDateWeek = _startDateWeek.AddDays(6);
                        LoadData(_startDateWeek, _endDateWeek);
                        DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");
                        break;
                    #endregion

                    #region Month Tapped
                    case "monthTapped":
                        _startDateMonth = _startDateMonth.AddMonths(-1);
                        // AddMonths keeps day 1 on day 1, so the start stays on the first of the
                        // month that TapMonthCommand set. The end is one month later and only
                        // bounds the inclusive date filter. The per-day loop in LoadData still
                        // stops after the start month's days.
                        _endDateMonth = _startDateMonth.AddMonths(1);
                        LoadData(_startDateMonth, _endDateMonth);
                        // Only the month name is shown; the year is not part of the text.
                        DateText = _startDateMonth.ToString("MMMM");
                        break;
                    #endregion

                    #region Year Tapped
                    case "yearTapped":
                        // Years: AddYears keeps day 1 of the year, and the end lands on its last
                        // day, so the next year's January 1 stays out of this year's January.
                        _startDateYear = _startDateYear.AddYears(-1);
                        _endDateYear = _startDateYear.AddYears(1).AddDays(-1);
                        LoadData(_startDateYear, _endDateYear);
                        DateText = _startDateYear.ToString("yyyy");
                        break;
                        #endregion
                }
            });

        public ICommand TapRightChevron =>
            new Command(() =>
            {
                // Set first and cleared below once the new period reaches today, so after each
                // forward step the flag matches the period now shown.
                LastPeriod = true;
                switch (_period)
                {
                    #region Day Tapped
                    case "dayTapped":
                        _startDateDay = _startDateDay.AddDays(1);
                        _endDateDay = _startDateDay;
                        LoadData(_startDateDay, _endDateDay);
                        DateText = _startDateDay.ToString("dd/MM/yyyy");
                        // _startDateDay holds a midnight value, so Equals against DateTime.Today
                        // compares whole days.
                        if (_startDateDay.Equals(DateTime.Today))
                            LastPeriod = false;
                        break;
                    #endregion

                    #region Week Tapped
                    case "weekTapped":
                        _startDateWeek = _startDateWeek.AddDays(7);
                        _endDateWeek = _startDateWeek.AddDays(6);
                        LoadData(_startDateWeek, _endDateWeek);
                        DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");
                        // Week, month and year compare the end date with >= because their end
                        // rarely falls exactly on today. The flag clears once the shown range
                        // reaches or passes today.
                        if (_endDateWeek >= DateTime.Today)
                            LastPeriod = false;
                        break;
                    #endregion

                    #region Month Tapped
                    case "monthTapped":
                        _startDateMonth = _startDateMonth.AddMonths(1);
                        _endDateMonth = _startDateMonth.AddMonths(1);
                        LoadData(_startDateMonth, _endDateMonth);
                        DateText = _startDateMonth.ToString("MMMM");
                        if (_endDateMonth >= DateTime.Today)
                            LastPeriod = false;
                        break;
                    #endregion

                    #region Year Tapped
                    case "yearTapped":
                        _startDateYear = _startDateYear.AddYears(1);
                        _endDateYear = _startDateYear.AddYears(1).AddDays(-1);
                        LoadData(_startDateYear, _endDateYear);
                        DateText = _startDateYear.ToString("yyyy");
                        if (_endDateYear >= DateTime.Today)
                            LastPeriod = false;
                        break;
                        #endregion
                }

            });

        #endregion

        #region Gera gráfico em pdf
        /// <summary>
        /// Opens the report filter page with the current type preselected. The PDF built by
        /// TapGeneratePDF is a separate path.
        /// </summary>
        public ICommand TapSelectPDF =>
            new Command(() =>
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("preSelectedCategory", _type);
                _navigationService.NavigateAsync("ReportFiltersPage", param);
            });

        /// <summary>
        /// Builds the report title from the period word, TranslateDiary(type) and the current local
        /// time in "dd/MM/yyyy HH:mm", then starts drawing the chart for the active period's range.
        /// The awaited result is the path of the drawn file. The title comes back through name,
        /// which is assigned before the task is returned, so the caller has it alongside the path.
        /// </summary>
        Task<string> FillName(string type, GeneratePDF generatePDF, out string name)
        {

            switch (_period)
            {
                case "dayTapped":
                    name = $"Diário - {(TranslateDiary(type) + DateTime.Now.ToString(" dd/MM/yyyy HH:mm"))}";
                    return generatePDF.DrawChart(name, _startDateDay, _endDateDay);
                case "weekTapped":
                    name = $"Semanal - {(TranslateDiary(type) + DateTime.Now.ToString(" dd/MM/yyyy HH:mm"))}";
                    return generatePDF.DrawChart(name, _startDateWeek, _endDateWeek);
                case "monthTapped":
                    name = $"Mensal - {(TranslateDiary(type) + DateTime.Now.ToString(" dd/MM/yyyy HH:mm"))}";
                    return generatePDF.DrawChart(name, _startDateMonth, _endDateMonth);
                case "yearTapped":
                    name = $"Anual - {(TranslateDiary(type) + DateTime.Now.ToString(" dd/MM/yyyy HH:mm"))}";
                    return generatePDF.DrawChart(name, _startDateYear, _endDateYear);
            }
            name = "";
            return new Task<string>(() => {
                return "";
                });
        }

        public ICommand TapGeneratePDF =>
            new Command(async () =>
            {
                // A report needs a loaded type with at least one record; otherwise only a short
                // toast appears.
                if (_globalList != null && _genericInformations.Any())
                {
                    #region Variáveis
                    string fileName = "";
                    byte[] file = null;
                    Images images = new Images();
                    #endregion

                    #region Ativando Loading
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                    #endregion

                    #region Criando o pdf usando a classe GeneratePDF (Utils)
                    // The first series always carries _genericInformations in the page's graphic
                    // colour. For blood pressure it is renamed "Systolic" and a second, orange
                    // "Diastolic" series is added.
                    ChartInformation firstChartInformation = new ChartInformation
                    {
                        Informations = _genericInformations,
                        Color = SKColor.Parse(ColorHelper.GetHexString(PageConfiguration.GraphicColor)),
                        InformationTitle = _type
                    };

                    List<ChartInformation> chartInformation = new List<ChartInformation>();
                    GeneratePDF generatePdf;

                    if (_type == DiaryType.BloodPressure.ToString())
                    {
                        firstChartInformation.InformationTitle = "Systolic";
                        chartInformation.Add(firstChartInformation);

                        ChartInformation secondChartInformation = new ChartInformation
                        {
                            Informations = _genericInformations2,
                            Color = SKColor.Parse(ColorHelper.GetHexString(Color.FromHex("#ffa526"))),
                            InformationTitle = "Diastolic"
                        };
                        chartInformation.Add(secondChartInformation);

                        // The maximum passed here is the larger of systolic and diastolic over all
                        // records, so both lines share one scale.
                        generatePdf = new GeneratePDF(chartInformation, ChartInformations.BloodPressure, generatePDFMaxValue, generatePDFMinValue);

                    }
                    else
                    {
                        chartInformation.Add(firstChartInformation);

                        // Sleep has its own chart layout; every other single-series type uses
                        // ManyLines.
                        if (_type == DiaryType.Sleep.ToString())
                            generatePdf = new GeneratePDF(chartInformation, ChartInformations.Sleep, generatePDFMaxValue, generatePDFMinValue);
                        else
                            generatePdf = new GeneratePDF(chartInformation, ChartInformations.ManyLines, generatePDFMaxValue, generatePDFMinValue);
                    }

                    var name = "";
                    // fileName receives the path the drawn PDF was written to. name is the
                    // readable title, used below as description and annotation.
                    fileName = await FillName(_type, generatePdf, out name);

                    #endregion

                    #region Recebendo a o arquivo

                    // The PDF is read fully into memory because both the upload and the local copy
                    // need the bytes, and the file itself is deleted at the end. Platforms other
                    // than iOS and Android leave file null.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            using (FileStream sourceStream = new FileStream(fileName, FileMode.Open))
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    sourceStream.CopyTo(ms);
                                    file = ms.ToArray();
                                }
                            }
                            break;

                        case Device.Android:
                            using (FileStream sourceStream = new FileStream(fileName, FileMode.Open))
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    sourceStream.CopyTo(ms);
                                    file = ms.ToArray();
                                }
                            }
                            break;
                    }
                    #endregion

                    #region  use Folder

                    string folderReport = null;

                    // Requests the report folder for this record. When the request fails,
                    // folderReport stays null and the upload still goes ahead.
                    var response = await ClinicalServices.CreateFolder(DalvaRioApplication.EHRInfo.Id, "TXA-1318");

                    if (response.IsSuccessStatusCode)
                    {
                        var folderResult = Newtonsoft.Json.Linq.JObject.Parse(await response.Content.ReadAsStringAsync());
                        // The folder id is read from the "folderId" property of the JSON response
                        // body.
                        folderReport = (string)folderResult.SelectToken("folderId");
                    }

                    #endregion

                    #region Comunicação com o DocsUp

                    StringFunctions stringFunctions = new StringFunctions();
                    // The upload name is the file name passed through
                    // ReturnDocumentNameWithAccents and RemoveAll, with spaces turned into
                    // underscores. The text after the last '.' is lowercased as the extension, so
                    // a path ending in ".PDF" yields ".pdf". The same expression builds the
                    // clinical-record name and the local copy's name, so all three must change
                    // together to keep the names matching.
                    AttachmentRequest attachmentRequest = new AttachmentRequest
                    {
                        AccessToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                        EHRId = DalvaRioApplication.EHRInfo.Id,
                        Url = "docsup-docsup-uploadbytesarray",
                        Composition = "[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri",
                        TemplateId = "f4188d9c-ea30-4647-b6f6-9ead7d07e4fe",
                        TemplateName = "Multimedia with annotations",
                        TemplateDescription = "To record multimedia files (exams results, medical prescription, etc.) with annotations",
                        ApplicationRegisterId = "my-mobile",
                        FileName = $"{stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_')}.{fileName.Split('.').LastOrDefault().ToLower()}",
                        Appliance = "clinical.records-portal.example",
                        FileType = "TXA-1317",
                        Description = name
                    };

                    // Sending file to server DocsUp
                    AttachmentUploadResponse result = await DocsUpServices.DocsUpUploadAsync(file, attachmentRequest, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    // A null Error marks a successful upload. Only then is the clinical
                    // composition created, pointing at the uploaded file's URL.
                    if (result.Error == null)
                    {
                        DateTimeMethods dateTimeMethods = new DateTimeMethods();
                        var dateEvent = dateTimeMethods.ConvertDateTimeToISOStringFormat(System.DateTime.Now, false);
                        // Describes the uploaded report to the clinical record. The URL comes from
                        // the upload response and the annotation is the report title.
                        PersonDailyHealthRequest personDailyHealthRequest = new PersonDailyHealthRequest
                        {
                            FileNameAndExtension = $"{stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_')}.{fileName.Split('.').LastOrDefault().ToLower()}",
                            FileFormat = "518",
                            FileType = FileType.Report.ToString(),
                            FileTypei18n = "TXA-1317",
                            FileDocsUpUri = result.Response.Url,
                            FileAnnotation = name,
                            FileDateEvent = dateEvent,
                            UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                            UuidDomain = DalvaRioApplication.SubjectNamespace,
                            RefType = "PERSON",
                            LifeCycle = "true",
                            JsonFormat = "JSON_FLAT",
                            PartySelf = "true"
                        };

                        CompotionResponse composition = await ClinicalServices.AttachmentDailyHealth(personDailyHealthRequest, dateTimeMethods.ConvertDateTimeToISOStringFormat(System.DateTime.Now, false), dateTimeMethods.ConvertDateTimeToISOStringFormat(System.DateTime.Now, true), DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo.Id);

                        if (composition.Error == null)
                        {
                            // The composition is linked to the report folder before the local copy
                            // is saved.
                            await ClinicalServices.AssociateFolder(folderReport, composition.Response.Id);
                            #region Save Image Locally
                            // isPersisted true records that both the upload and the composition
                            // succeeded. The failure branches below save the same bytes with
                            // false.
                            SaveFileLocaly(fileName, file, FileType.Report, true, composition.Response.Id, name, result.Response.Url);
                            #endregion

                            Acr.UserDialogs.ConfirmConfig confirmConfig = new Acr.UserDialogs.ConfirmConfig()
                            {
                                Title = "Pronto",
                                Message = "Relatório gerado com sucesso, deseja vizualizar o relatório? ",
                                OkText = "Sim",
                                CancelText = "Depois"
                            };

                            // The spinner is hidden before the confirmation dialog so it does not
                            // cover the question.
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                            if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(confirmConfig))
                            {
                                Images ListOfLocalDocuments = new Images();

                                NavigationParameters parameters = new NavigationParameters();
                                // The viewer receives the local path, the title with ".pdf"
                                // appended, the uploaded URL and the composition id.
                                parameters.Add("SelectedPdf", fileName);
                                parameters.Add("imageName", name + ".pdf");
                                parameters.Add("imageUri", result.Response.Url);
                                parameters.Add("providerName", "");
                                parameters.Add("compositionUuid", composition.Response.Id);

                                await _navigationService.NavigateAsync("PdfViewPage", parameters);
                            }
                        }
                        else
                        {
                            #region Save Image Locally

                            // The upload succeeded but the composition did not, so the bytes are
                            // still kept locally, marked not persisted, together with the uploaded
                            // URL.
                            SaveFileLocaly(fileName, file, FileType.Report, false, composition.Response?.Id, name, result.Response.Url);

                            #endregion

                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(new Acr.UserDialogs.AlertConfig()
                            {
                                Message = composition.Error.Description
                            });
                        }
                    }
                    else
                    {
                        #region Save Image Locally

                        // The upload failed, so the local copy is saved not persisted, with no
                        // composition id and no description.
                        SaveFileLocaly(fileName, file, FileType.Report, false, "", "", result.Response?.Url);

                        #endregion

                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(new Acr.UserDialogs.AlertConfig()
                        {
                            Title = "Alerta",
                            Message = "Houve um erro ao fazer upload do documento."
                        });
                    }
                    #endregion

                    #region Deletando arquivo do dispositivo

                    // The temporary PDF is deleted in every branch, once its bytes have been
                    // handed to the upload and to SaveFileLocaly.
                    File.Delete(fileName);

                    #endregion
                }
                else
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Não há dados.", TimeSpan.FromSeconds(2));
            });

        /// <summary>
        /// Records a report in the local database and writes its bytes to local storage. It is
        /// async void, so callers continue before the database write finishes and cannot catch its
        /// exceptions.
        /// </summary>
        public async void SaveFileLocaly(string fileName, byte[] file, FileType fileType, bool isPersisted, string compositionId, string name, string docsUpUriHash = null)
        {
            Images images = new Images();
            StringFunctions stringFunctions = new StringFunctions();
            DateTimeMethods dateTimeMethods = new DateTimeMethods();

            AttachmentFile attachmentFile = new AttachmentFile
            {
                CompositionUuid = compositionId,
                FileName = $"{stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_')}.{fileName.Split('.').LastOrDefault().ToLower()}",
                Description = name,
                FileType = fileType.ToString(),
                IsPersisted = isPersisted,
                ImageOriginDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(System.DateTime.Now, false),
                DocsUpHashValue = docsUpUriHash?.Split('/').LastOrDefault(),
                EhrID = DalvaRioApplication.EHRInfo.Id,
                Uri = docsUpUriHash
            };

            await App.Database.SaveAttachmentFileAsync(attachmentFile);

            // With an upload URL, the stored file is named after the URL's last path segment plus
            // the lowercased extension: "a/b/h1" with a ".pdf" file gives "h1.pdf". Without a URL,
            // it uses the same cleaned name as the upload.
            if (string.IsNullOrEmpty(docsUpUriHash))
                images.SaveDocument($"{stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_')}.{fileName.Split('.').LastOrDefault().ToLower()}", file);
            else
                images.SaveDocument($"{docsUpUriHash.Split('/').LastOrDefault()}.{fileName.Split('.').LastOrDefault().ToLower()}", file);
        }
        #endregion

        #region Filtro por dia
        public ICommand TapDay =>
            new Command(() =>
            {
                TapDayCommand();
            });

        /// <summary>
        /// Highlights the day tab with the configured colour, resets the other three tabs to grey
        /// and black, and charts the day on show, where the chevrons left it.
        /// </summary>
        private void TapDayCommand()
        {
            // _period is set before anything else because LoadData dispatches on it. Calling
            // LoadData with the old value would bucket the data for the previous period.
            _period = "dayTapped";

            DayBackgroundColor = PageConfiguration.SelectedColor;
            TextDayColor = Color.White;

            WeekBackgroundColor = Color.FromHex("#CCCCCC");
            TextWeekColor = Color.Black;

            MonthBackgroundColor = Color.FromHex("#CCCCCC");
            TextMonthColor = Color.Black;

            YearBackgroundColor = Color.FromHex("#CCCCCC");
            TextYearColor = Color.Black;

            LoadData(_startDateDay, _startDateDay);
            DateText = _startDateDay.ToString("dd/MM/yyyy");
        }
        #endregion

        #region Filtro por semana
        public ICommand TapWeek =>
            new Command(() =>
            {
                TapWeekCommand();
            });

        private void TapWeekCommand()
        {
            _period = "weekTapped";

            WeekBackgroundColor = PageConfiguration.SelectedColor;
            TextWeekColor = Color.White;

            DayBackgroundColor = Color.FromHex("#CCCCCC");
            TextDayColor = Color.Black;

            MonthBackgroundColor = Color.FromHex("#CCCCCC");
            TextMonthColor = Color.Black;

            YearBackgroundColor = Color.FromHex("#CCCCCC");
            TextYearColor = Color.Black;

            DateTimeMethods dateTimeMethods = new DateTimeMethods();

            // ReturnDayOfWeek maps the DayOfWeek to an offset from the first day of the week, and
            // 0 means the start already is that day. Otherwise the start moves back by that offset
            // one day at a time, so an offset of 3 moves it back three days. The end is then start
            // plus six, giving seven days inclusive.
            if (dateTimeMethods.ReturnDayOfWeek(_startDateWeek.DayOfWeek) == 0)
                _endDateWeek = _startDateWeek.AddDays(6);

            else
            {
                var lastDate = dateTimeMethods.ReturnDayOfWeek(_startDateWeek.DayOfWeek);
                for (int i = 0; i < lastDate; i++)
                {
                    _startDateWeek = _startDateWeek.AddDays(-1);
                }
                _endDateWeek = _startDateWeek.AddDays(6);
            }

            LoadData(_startDateWeek, _endDateWeek);
            DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");
        }
        #endregion

        #region Filtro por mês
        public ICommand TapMonth =>
            new Command(() =>
            {
                TapMonthCommand();
            });

        private void TapMonthCommand()
        {
            _period = "monthTapped";

            MonthBackgroundColor = PageConfiguration.SelectedColor;
            TextMonthColor = Color.White;

            WeekBackgroundColor = Color.FromHex("#CCCCCC");
            TextWeekColor = Color.Black;

            DayBackgroundColor = Color.FromHex("#CCCCCC");
            TextDayColor = Color.Black;

            YearBackgroundColor = Color.FromHex("#CCCCCC");
            TextYearColor = Color.Black;

            // Computed before the start moves, but stepping back stays inside the same month, so
            // the count still applies. A start on day 17 steps back 16 days to day 1. In a 28-day
            // month the end is day 1 plus 27, which is day 28.
            var daysInMonth = System.DateTime.DaysInMonth(_startDateMonth.Year, _startDateMonth.Month);
            var day = _startDateMonth.Day;

            // A start already on day 1 only needs its end computed; otherwise the loop runs day −
            // 1 times.
            if (_startDateMonth.Day == 1)
                _endDateMonth = _startDateMonth.AddDays(daysInMonth - 1);

            else
            {
                for (int i = 1; i < day; i++)
                {
                    _startDateMonth = _startDateMonth.AddDays(-1);
                }
                _endDateMonth = _startDateMonth.AddDays(daysInMonth - 1);
            }

            LoadData(_startDateMonth, _endDateMonth);
            DateText = _startDateMonth.ToString("MMMM");
        }
        #endregion

        #region Filtro Tab 1 BloodPressure
        /// <summary>
        /// Tab 1 shows systolic values in the labels. IsDiastolic is changed before the period
        /// command reruns because LoadData reads it when filling ValueLabel. The rerun keeps the
        /// current period and re-anchors its range.
        /// </summary>
        public ICommand TapTab1 =>
        new Command(() =>
        {
            Tab1IsTapped = true;
            Tab2IsTapped = false;

            IsDiastolic = false;

            switch (_period)
            {
                case "dayTapped":
                    TapDayCommand();
                    break;

                case "weekTapped":
                    TapWeekCommand();
                    break;

                case "monthTapped":
                    TapMonthCommand();
                    break;

                case "yearTapped":
                    TapYearCommand();
                    break;
            }
        });
        #endregion

        #region Filtro Tab 2 BloodPressure
        /// <summary>
        /// Tab 2 shows diastolic values in the labels. The ordering matches tab 1: the flag is set
        /// first, then the current period reruns.
        /// </summary>
        public ICommand TapTab2 =>
        new Command(() =>
        {
            IsDiastolic = true;
            Tab1IsTapped = false;
            Tab2IsTapped = true;

            switch (_period)
            {
                case "dayTapped":
                    TapDayCommand();
                    break;

                case "weekTapped":
                    TapWeekCommand();
                    break;

                case "monthTapped":
                    TapMonthCommand();
                    break;

                case "yearTapped":
                    TapYearCommand();
                    break;
            }
        });
        #endregion

        #region Filtro por ano
        public ICommand TapYear =>
            new Command(() =>
            {
                TapYearCommand();
            });

        private void TapYearCommand()
        {
            _period = "yearTapped";

            YearBackgroundColor = PageConfiguration.SelectedColor;
            TextYearColor = Color.White;

            MonthBackgroundColor = Color.FromHex("#CCCCCC");
            TextMonthColor = Color.Black;

            WeekBackgroundColor = Color.FromHex("#CCCCCC");
            TextWeekColor = Color.Black;

            DayBackgroundColor = Color.FromHex("#CCCCCC");
            TextDayColor = Color.Black;

            // Captured before the loop because the loop changes _startDateYear. Each iteration
            // still needs the original day-of-year count.
            var startDate = _startDateYear.DayOfYear;

            // Leap years have 366 days, so the end is start plus 365; otherwise it is start plus
            // 364. Either way, from day 1 the end is the last day of the same year. From day 74 of
            // a non-leap year the loop steps back 73 days to day 1, and the end becomes day 365.
            if (DateTime.IsLeapYear(_startDateYear.Year))
            {
                if (_startDateYear.DayOfYear == 1)
                    _endDateYear = _startDateYear.AddDays(365);
                else
                {
                    for (int i = 1; i < startDate; i++)
                    {
                        _startDateYear = _startDateYear.AddDays(-1);
                    }
                    _endDateYear = _startDateYear.AddDays(365);
                }
            }
            else
            {
                if (_startDateYear.DayOfYear == 1)
                    _endDateYear = _startDateYear.AddDays(364);
                else
                {
                    for (int i = 1; i < startDate; i++)
                    {
                        _startDateYear = _startDateYear.AddDays(-1);
                    }
                    _endDateYear = _startDateYear.AddDays(364);
                }
            }

            LoadData(_startDateYear, _endDateYear);
            DateText = _startDateYear.ToString("yyyy");
        }

        #endregion

        #region Redirecionar para o formulário dependendo da página
        /// <summary>
        /// Opens the entry form named by the configuration and passes the configuration along; an
        /// empty name disables the button. Returning from the form triggers the back-navigation
        /// reload in OnNavigatedTo.
        /// </summary>
        public ICommand TapPlusIcon => new Command(() =>
        {
            if (!string.IsNullOrEmpty(PageConfiguration.PlusIconPageName))
            {
                NavigationParameters navParameters = new NavigationParameters();
                navParameters.Add("chartPageConfiguration", PageConfiguration);

                _navigationService.NavigateAsync(PageConfiguration.PlusIconPageName, navParameters);
            }
        });
        #endregion

        #region Botao de voltar
        public override ICommand TapBack => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });
        #endregion

        #region TapAllData
        /// <summary>
        /// Passes the whole loaded list, covering all dates, not just the range currently charted.
        /// </summary>
        public ICommand TapAllData => new Command(() =>
        {
            if (_globalList != null)
            {
                NavigationParameters navParameters = new NavigationParameters();
                navParameters.Add("chartPageConfiguration", PageConfiguration);
                navParameters.Add("listOfObjects", _globalList);
                _navigationService.NavigateAsync("ChartDataByDayPage", navParameters);
            }
        });
        #endregion

        #endregion

        #region Navigation

        #region OnNavigatedFrom

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {}

        #endregion

        /// <summary>
        /// Charts the period on show, over the range that its tab and the chevrons left.
        /// </summary>
        private void LoadPeriod()
        {
            switch (_period)
            {
                case "weekTapped":
                    LoadData(_startDateWeek, _endDateWeek);
                    break;
                case "monthTapped":
                    LoadData(_startDateMonth, _endDateMonth);
                    break;
                case "yearTapped":
                    LoadData(_startDateYear, _endDateYear);
                    break;
                default:
                    LoadData(_startDateDay, _startDateDay);
                    break;
            }
        }

        #region OnNavigatedTo
        /// <summary>
        /// The first check loads on arrival and the last reloads on return, so a return that
        /// passes the configuration back loads once. FeedLists is async void and awaits the
        /// database before it charts the period. If that call completes asynchronously, the
        /// currentDate block below has already set CurrentDate and _startDateDay by the time the
        /// chart is built, so the first chart uses the passed date rather than today.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() != NavigationMode.Back && parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
            {
                FeedLists(parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration").Origin, parameters);
            }
            if (parameters.ContainsKey("currentDate") && parameters.GetValue<string>("currentDate") != null)
            {
                // Parsed with the current culture, so the sender must format the date the same
                // way.
                CurrentDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
                _startDateDay = CurrentDate.Date;
                DateText = CurrentDate.Date.ToString("dd/MM/yyyy");
                // The |= only ever turns the flag on here; a day before today enables it.
                LastPeriod |= CurrentDate.Date < System.DateTime.Today ? true : false;
            }
            // Returning from a child page, such as the entry form opened by TapPlusIcon, reloads
            // the records with the configuration already held. Entries added there then appear in
            // the chart of the period on show and in the last-register labels.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                NavigationParameters navigationParameters = new NavigationParameters
                {
                    { "chartPageConfiguration", PageConfiguration }
                };
                FeedLists(PageConfiguration.Origin, navigationParameters);
            }
        }
        /// <summary>
        /// Loads every stored record of one measurement type for the logged-in user and makes it
        /// the page's data. For each type the order is: fetch the records, take PageConfiguration
        /// from the parameters, apply colours and title, fill the last-register labels, set
        /// _globalList and _type, build the PDF series, then chart the period. LoadData dispatches
        /// on _type and reads _globalList, so calling it before those assignments would chart the
        /// previous type or nothing. A type string that matches no case below leaves the page as it
        /// was, apart from _type and emptying _genericInformations.
        /// </summary>
        public async void FeedLists(string type, INavigationParameters parameters)
        {
            var favoriteStatus = await App.Database.GetFavoriteStatusByUserUuidandTypeAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        type);

            // Recreated on every call, so the reload after back navigation rebuilds the PDF series
            // instead of appending duplicates.
            _genericInformations = new List<SoloInformation>();
            // Set before the cases set IsToogled, whose Toggled handler saves the favourite under _type.
            _type = type;
            switch (type)
            {
                case "Water":

                    var liquidinfoList = await App.Database.GetListOfLiquidInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    // Must follow the PageConfiguration assignment above because it reads the new
                    // title and colours.
                    LoadPageCaracteristics();

                    // The last element returned by the database query is treated as the latest
                    // record for the header.
                    var item = liquidinfoList.LastOrDefault();
                    if (item != null)
                    {
                        LastRegister = "Último Registro";
                        // The stored value is divided by 1000 for the "L" unit, so 2250 shows as
                        // "2.25".
                        LastRegisterValue = (item.Value / 1000f).ToString();
                        LastRegisterUnit = "L";
                        // SwitchStatus and the stored favourite flag are applied only when a
                        // record exists. With no record the header shows the empty text and the
                        // switch state is left as it was.
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = liquidinfoList;
                    _type = "Water";

                    foreach (LiquidInfo data in liquidinfoList)
                    {
                        // The maximum is compared in litres so it matches the values in the PDF
                        // series.
                        if ((data.Value / 1000f) > generatePDFMaxValue)
                            generatePDFMaxValue = data.Value / 1000f;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = (data.Value / 1000f),
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "Weight":

                    var weightinfoList = await App.Database.GetListOfWeightInfoByUserUuidAndStatus(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var weight = weightinfoList.LastOrDefault();
                    if (weight != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = weight.Value.ToString();
                        LastRegisterUnit = weight.Unit;
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = weightinfoList;
                    _type = "Weight";

                    foreach (WeightInfo data in weightinfoList)
                    {
                        if (data.Value > generatePDFMaxValue)
                            generatePDFMaxValue = data.Value;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.Value,
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "PhysicalExercises":

                    var physicalActivitiesList = await App.Database.GetListOfPhysicalActiviesByUserUuidAndStatus(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var physical = physicalActivitiesList.LastOrDefault();
                    if (physical != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = physical.ActivityValue.ToString();
                        LastRegisterUnit = "MIN";
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = physicalActivitiesList;
                    _type = "PhysicalExercises";

                    foreach (PhysicalActivitiesInfo data in physicalActivitiesList)
                    {
                        if (data.ActivityValue > generatePDFMaxValue)
                            generatePDFMaxValue = data.ActivityValue;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.ImputDate,
                            Value = data.ActivityValue,
                            Unit = data.CaloriesUnit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "Glucose":

                    var glucoseinfoList = await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var glucose = glucoseinfoList.LastOrDefault();
                    if (glucose != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = glucose.Value.ToString();
                        LastRegisterUnit = "mg/DL";
                        SwitchStatus = true;


                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = glucoseinfoList;
                    _type = "Glucose";


                    foreach (GlucoseInfo data in glucoseinfoList)
                    {
                        if (data.Value > generatePDFMaxValue)
                            generatePDFMaxValue = data.Value;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.Value,
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "BloodPressure":

                    var bloodPressureinfoList = await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var bloodPressure = bloodPressureinfoList.LastOrDefault();
                    if (bloodPressure != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = bloodPressure.SystolicValue.ToString() + "x" + bloodPressure.DiastolicValue.ToString();
                        LastRegisterUnit = "mmHg";
                        SwitchStatus = true;


                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = bloodPressureinfoList;
                    _type = "BloodPressure";
                    // Rebuilt together with _genericInformations so the two lists stay aligned
                    // record for record.
                    _genericInformations2 = new List<SoloInformation>();

                    foreach (BloodPressureInfo data in bloodPressureinfoList)
                    {
                        // The PDF scale uses the larger of the two readings in each record, so
                        // 120x80 contributes 120.
                        var varMaxComparer = data.DiastolicValue >= data.SystolicValue ? data.DiastolicValue : data.SystolicValue;

                        if (varMaxComparer > generatePDFMaxValue)
                            generatePDFMaxValue = varMaxComparer;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.SystolicValue,
                            Unit = data.SystolicUnit,
                            Synced = data.SyncStatus
                        });

                        _genericInformations2.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.DiastolicValue,
                            Unit = data.DiastolicUnit
                        });
                    }

                    LoadPeriod();
                    break;

                case "Sleep":

                    var sleepinfoList = await App.Database.GetListOfSleepInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var sleep = sleepinfoList.LastOrDefault();
                    if (sleep != null)
                    {
                        LastRegister = "Último Registro";
                        // Uses the same hours-to-minutes conversion as the chart but with "."
                        // between the parts, so 7.5 hours shows as "7.30".
                        LastRegisterValue = $"{Math.Truncate(Convert.ToDouble(sleep.Value))}.{Math.Round((Convert.ToDouble(sleep.Value) - Math.Truncate(Convert.ToDouble(sleep.Value))) * 60)}";
                        LastRegisterUnit = sleep.Unit;
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = sleepinfoList;
                    _type = "Sleep";

                    foreach (SleepInfo data in sleepinfoList)
                    {
                        if (data.Value > generatePDFMaxValue)
                            generatePDFMaxValue = data.Value;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.Value,
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "Temperature":

                    var temperatureinfoList = await App.Database.GetListOfTemperatureInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var temperature = temperatureinfoList.LastOrDefault();
                    if (temperature != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = temperature.Value.ToString();
                        LastRegisterUnit = temperature.Unit;
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = temperatureinfoList;
                    _type = "Temperature";

                    foreach (TemperatureInfo data in temperatureinfoList)
                    {
                        if (data.Value > generatePDFMaxValue)
                        {
                            generatePDFMaxValue = data.Value;
                        }

                        // Assigned inside the loop, so the temperature floor of 30 is set only
                        // when at least one record exists.
                        generatePDFMinValue = 30;

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.Value,
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;

                case "HeartRate":

                    var heartRateinfoList = await App.Database.GetListOfHeartRateInfoByUserUuidAndStatusAsync(
                        DalvaRioApplication.LoginUserInfo.Uuid,
                        false);

                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");

                    LoadPageCaracteristics();

                    var heartRate = heartRateinfoList.LastOrDefault();
                    if (heartRate != null)
                    {
                        LastRegister = "Último Registro";
                        LastRegisterValue = heartRate.Value.ToString();
                        LastRegisterUnit = "bpm";
                        SwitchStatus = true;

                        if (favoriteStatus != null)
                            IsToogled = favoriteStatus.Status;
                        else
                            IsToogled = false;
                    }
                    else
                    {
                        LastRegister = "Não há Registro";
                        LastRegisterValue = string.Empty;
                        LastRegisterUnit = string.Empty;
                    }

                    _globalList = heartRateinfoList;
                    _type = "HeartRate";

                    foreach (HeartRateInfo data in heartRateinfoList)
                    {
                        if (data.Value > generatePDFMaxValue)
                        {
                            generatePDFMaxValue = data.Value;
                        }

                        _genericInformations.Add(new SoloInformation
                        {
                            RegisterDate = data.RegisterDate,
                            Value = data.Value,
                            Unit = data.Unit,
                            Synced = data.SyncStatus
                        });
                    }

                    LoadPeriod();
                    break;
            }
        }

        #endregion
        #endregion
    }
}
