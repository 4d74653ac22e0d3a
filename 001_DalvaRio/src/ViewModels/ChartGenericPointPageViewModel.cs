using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using DalvaRio.ViewModels;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Microcharts;
using SkiaSharp;
using DalvaRio.Helpers;
using System.Threading.Tasks;
using static DalvaRio.Utils.Enums;
using Entry = Microcharts.Entry;

namespace DalvaRio.ViewModels
{
  /// <summary>
  /// Charts the user's step records per day, week, month or year, in steps or distance, and manages
  /// the page's favourite flag and local attachments.
  /// </summary>
  public class ChartGenericPointPageViewModel : BaseNavigationViewModel, INavigationAware, INavigatedAware, INavigatingAware
  {
    #region Variables
    private object _globalList;
    private DateTime _startDateDay = DateTime.Now.Date;
    private DateTime _endDateDay = DateTime.Now.Date;
    private DateTime _startDateWeek = DateTime.Now.Date;
    private DateTime _endDateWeek = DateTime.Now.Date;
    private DateTime _startDateMonth = DateTime.Now.Date;
    private DateTime _endDateMonth = DateTime.Now.Date;
    private DateTime _startDateYear = DateTime.Now.Date;
    private DateTime _endDateYear = DateTime.Now.Date;
    /// <summary>
    /// Must match one of "dayTapped", "weekTapped", "monthTapped" or "yearTapped". Any other value
    /// makes LoadData and the chevrons do nothing.
    /// </summary>
    private string _period = "dayTapped";
    private string _type;
    private float generatePDFMaxValue = float.MinValue;
    private List<SoloInformation> _genericInformations;
    private List<SoloInformation> _genericInformations2;
    private string _title = "Gráfico";
    public ChartPageConfiguration PageConfiguration;
    private bool _tab1IsTapped;
    private bool _tab2IsTapped;
    private bool _isStepAndDistance;
    private bool _isDistance;
    private bool _lastPeriod;
    private DateTime _currentDate = DateTime.Today;
    private string _lastRegister;
    private bool _isNotEmptyLabel;
    private bool _isNotEmpty = true;
    private string _lastRegisterValue;
    private string _lastRegisterUnit;
    private string _dateText = DateTime.Now.ToString("dd/MM/yyyy");
    private bool _isToogled;
    private bool _SwitchStatus;
    private Color _navigationBarColor = Color.Transparent;
    private Color _dayBackgroundColor = Color.FromHex("#CCCCCC");
    private Color _textDayColor = Color.Black;
    private Color _weekBackgroundColor = Color.FromHex("#CCCCCC");
    private Color _textWeekColor = Color.Black;
    private Color _monthBackgroundColor = Color.FromHex("#CCCCCC");
    private Color _textMonthColor = Color.Black;
    private Color _yearBackgroundColor = Color.FromHex("#CCCCCC");
    private Color _textYearColor = Color.Black;
    private LayoutOptions _chartSize = LayoutOptions.FillAndExpand;
    private INavigationService _navigationService;
    #endregion
    #region Properties

    public string Title { get => _title; set => SetProperty(ref _title, value); }
    public bool Tab1IsTapped { get => _tab1IsTapped; set => SetProperty(ref _tab1IsTapped, value); }
    public bool Tab2IsTapped { get => _tab2IsTapped; set => SetProperty(ref _tab2IsTapped, value); }
    public bool IsStepAndDistance { get => _isStepAndDistance; set => SetProperty(ref _isStepAndDistance, value); }
    public bool IsDistance { get => _isDistance; set => SetProperty(ref _isDistance, value); }
    public bool LastPeriod { get => _lastPeriod; set => SetProperty(ref _lastPeriod, value); }
    public DateTime CurrentDate { get => _currentDate; set => SetProperty(ref _currentDate, value); }
    public string LastRegister { get => _lastRegister; set => SetProperty(ref _lastRegister, value); }
    public bool IsNotEmpty { get => _isNotEmpty; set => SetProperty(ref _isNotEmpty, value); }
    public bool IsNotEmptyLabel { get => _isNotEmptyLabel; set => SetProperty(ref _isNotEmptyLabel, value); }
    public string LastRegisterValue { get => _lastRegisterValue; set => SetProperty(ref _lastRegisterValue, value); }
    public string LastRegisterUnit { get => _lastRegisterUnit; set => SetProperty(ref _lastRegisterUnit, value); }
    public string DateText { get => _dateText; set => SetProperty(ref _dateText, value); }
    public bool IsToogled { get => _isToogled; set => SetProperty(ref _isToogled, value); }
    public bool SwitchStatus { get => _SwitchStatus; set => SetProperty(ref _SwitchStatus, value); }
    public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
    public Color DayBackgroundColor { get => _dayBackgroundColor; set => SetProperty(ref _dayBackgroundColor, value); }
    public Color TextDayColor { get => _textDayColor; set => SetProperty(ref _textDayColor, value); }
    public Color WeekBackgroundColor { get => _weekBackgroundColor; set => SetProperty(ref _weekBackgroundColor, value); }
    public Color TextWeekColor { get => _textWeekColor; set => SetProperty(ref _textWeekColor, value); }
    public Color MonthBackgroundColor { get => _monthBackgroundColor; set => SetProperty(ref _monthBackgroundColor, value); }
    public Color TextMonthColor { get => _textMonthColor; set => SetProperty(ref _textMonthColor, value); }
    public Color YearBackgroundColor { get => _yearBackgroundColor; set => SetProperty(ref _yearBackgroundColor, value); }
    public Color TextYearColor { get => _textYearColor; set => SetProperty(ref _textYearColor, value); }
    public Action LoadedPageCaracteristics { get; set; }
    public List<Entry> ChartEntriesLineChart { get; set; }
    public List<Entry> ChartEntriesBarChart { get; set; }
    #endregion

    #region Method


    /// <summary>
    /// Async void: callers cannot await completion or observe exceptions from the database or file
    /// writes.
    /// </summary>
    public async void SaveFileLocaly(string fileName, byte[] file, FileType fileType, bool isPersisted, string docsUpUriHash = null)
    {
      Images images = new Images();
      StringFunctions strFunc = new StringFunctions();

      DateTimeMethods dtm = new DateTimeMethods();
      // FileName is built from the accent-handled name with spaces replaced by underscores, plus
      // the text after the last dot, lower-cased. For example, "Exame.PDF" ends in ".pdf". A name
      // with no dot repeats the whole name as its extension.
      AttachmentFile attachmentFile = new AttachmentFile()
      {
        FileName = strFunc.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(),
        Description = "TesteName",
        FileType = fileType.ToString(),
        IsPersisted = isPersisted,
        ImageOriginDate = dtm.ConvertDateTimeToISOStringFormat(DateTime.Now, false),
        DocsUpHashValue = docsUpUriHash?.Split('/').LastOrDefault(),
        EhrID = DalvaRioApplication.EHRInfo.Id,
        Uri = docsUpUriHash
      };


      // The database record is written before the file itself.
      await App.Database.SaveAttachmentFileAsync(attachmentFile);
      // Without a URI hash, the file on disk uses the same normalised name as the record.
      if (string.IsNullOrEmpty(docsUpUriHash))
      {
        images.SaveDocument(strFunc.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(), file);
      }
      else
      {
        // With a URI hash, the file on disk is named after the last path segment of the URI, while
        // the record keeps the normalised FileName.
        images.SaveDocument(docsUpUriHash.Split('/').LastOrDefault() + "." + fileName.Split('.').LastOrDefault().ToLower(), file);
      }
    }

    #endregion

    #region Constructors
    public ChartGenericPointPageViewModel(INavigationService navigationService) : base(navigationService)
    {
      _navigationService = navigationService;
      PageConfiguration = new ChartPageConfiguration();
      ChartEntriesLineChart = new List<Entry>();
      ChartEntriesBarChart = new List<Entry>();
    }
    #endregion

    #region Comment

    public void LoadPageCaracteristics()
    {
      DayBackgroundColor = PageConfiguration.SelectedColor;
      TextDayColor = Color.White;
      NavigationBarColor = PageConfiguration.NavigationColor;
      Title = PageConfiguration.Title;
      // Must be assigned by the page beforehand; it is invoked without a null check.
      LoadedPageCaracteristics();
    }

    public LayoutOptions ChartSize
    {
      get => _chartSize;
      set => SetProperty(ref _chartSize, value);
    }

    public void LoadData(DateTime startDate, DateTime endDate)
    {
      #region Comment
      ChartEntriesLineChart.Clear();
      ChartEntriesBarChart.Clear();

      var tempHourDate = new DateTime();
      var tempWeekDate = new DateTime();
      var tempMonthDate = new DateTime();
      var tempYearDate = new DateTime();

      // Entries are built only when _type is "Steps" or "Distance". For any other type both lists
      // stay empty and the empty state below is shown.
      if (this._type == "Steps" || this._type == "Distance")
      {
        IsStepAndDistance = this._type == "Steps";


        // Stays true once set, and is also set whenever distance mode is off.
        Tab1IsTapped = Tab1IsTapped || !IsDistance;

        if (this._globalList != null)
        {
          // Both "Steps" and "Distance" origins store a List<StepTable> in _globalList, so this
          // cast holds for either.
          var _steps = ((List<StepTable>)this._globalList).Where(arg => arg.RegisterDate.Date >= startDate.Date && arg.RegisterDate.Date <= endDate.Date).ToList();
          // The totals below are steps: the distance page keeps the distance FeedLists wrote.
          var distanceTotal = LastRegisterValue;

          switch (_period)
          {
            case "dayTapped":
              // Buckets match on the hour only. The date range is already limited by the filter
              // above, so all 24 buckets refer to that range.
              tempHourDate = this._startDateDay.Date;
              for (int i = 0; i < 24; i++)
              {
                var stepsInHour = _steps.Where(arg => arg.RegisterDate.Hour == tempHourDate.Hour).ToList();
                // Distance is taken as 0.82 m per step, in whole metres in every bucket and
                // period. For example, 500 steps gives 410 and 1500 steps gives 1230.
                float sumStepInHour = (float)Math.Round(stepsInHour.Sum(arg => arg.StepValue * 0.82));
                tempHourDate = tempHourDate.AddHours(1);

                // Only hours with records get an entry, so empty hours are skipped instead of
                // plotted as zero.
                if (stepsInHour.Any())
                {
                  this.ChartEntriesLineChart.Add(new Entry(this.IsDistance ? sumStepInHour : stepsInHour.Sum(arg => arg.StepValue))
                  {
                    Label = stepsInHour.FirstOrDefault().RegisterDate.ToString("hh tt"),
                    Color = SKColor.Parse(ColorHelper.GetHexString(this.PageConfiguration.GraphicColor)),
                    ValueLabel = this.IsDistance ? sumStepInHour.ToString() : stepsInHour.Sum(arg => arg.StepValue).ToString()
                  });
                }
              }
              if (_steps.Any())
              {
                // The period total is always the raw step count, even when the chart shows
                // distance.
                var step = _steps.Sum(arg => arg.StepValue);
                LastRegisterValue = (step).ToString();
              }
              else
              {
                LastRegisterValue = "0";
              }
              break;
            case "weekTapped":
              tempWeekDate = this._startDateWeek;
              double tempValue = 0;
              for (int i = 0; i < 7; i++)
              {
                // Days are matched by comparing formatted date strings, which pairs records with
                // the same calendar day.
                var stepsInDay = _steps.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempWeekDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();
                float sumStepInDay = (float)Math.Round(stepsInDay.Sum(arg => arg.StepValue * 0.82));
                tempWeekDate = tempWeekDate.AddDays(1);
                if (stepsInDay.Any())
                {
                  this.ChartEntriesBarChart.Add(new Entry(this.IsDistance ? sumStepInDay : stepsInDay.Sum(arg => arg.StepValue))
                  {
                    Label = stepsInDay.FirstOrDefault().RegisterDate.ToString("dddd", CultureInfo.CurrentCulture),
                    Color = SKColor.Parse(ColorHelper.GetHexString(this.PageConfiguration.GraphicColor)),
                    ValueLabel = this.IsDistance ? sumStepInDay.ToString() : stepsInDay.Sum(arg => arg.StepValue).ToString()
                  });
                  tempValue += stepsInDay.Sum(arg => arg.StepValue);
                }
              }
              if (tempValue > 0)
              {

                LastRegisterValue = tempValue.ToString();
              }
              else
              {
                LastRegisterValue = "0";
              }
              break;
            case "monthTapped":
              tempMonthDate = this._startDateMonth;
              var year = tempMonthDate.Year;
              var month = tempMonthDate.Month;
              double tempValue2 = 0;
              // The loop walks the days of the start month only. Records on the end date, the 1st
              // of the next month, pass the filter but are never plotted or totalled.
              for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
              {
                var stepsInMonth = _steps.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == tempMonthDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList();
                float sumStepInMonth = (float)Math.Round(stepsInMonth.Sum(arg => arg.StepValue * 0.82));
                tempMonthDate = tempMonthDate.AddDays(1);

                if (stepsInMonth.Any())
                {
                  this.ChartEntriesBarChart.Add(new Entry(this.IsDistance ? sumStepInMonth : stepsInMonth.Sum(arg => arg.StepValue))
                  {
                    Label = stepsInMonth.FirstOrDefault().RegisterDate.ToString("dd"),
                    Color = SKColor.Parse(ColorHelper.GetHexString(this.PageConfiguration.GraphicColor)),
                    ValueLabel = this.IsDistance ? sumStepInMonth.ToString() : stepsInMonth.Sum(arg => arg.StepValue).ToString()
                  });
                  tempValue2 += stepsInMonth.Sum(arg => arg.StepValue);
                }
              }
              if (tempValue2 > 0)
              {
                LastRegisterValue = tempValue2.ToString();
              }
              else
              {
                LastRegisterValue = "0";
              }

              break;
            case "yearTapped":
              tempYearDate = this._startDateYear;
              double tempValue3 = 0;
              for (int i = 1; i <= 12; i++)
              {
                // Months are matched by month number only, so the date filter above is what keeps
                // other years out.
                var stepsInMonth = _steps.Where(arg => arg.RegisterDate.Date.Month == tempYearDate.Date.Month).ToList();
                float sumStepInMonth = (float)Math.Round(stepsInMonth.Sum(arg => arg.StepValue * 0.82));
                tempYearDate = tempYearDate.AddMonths(1);
                if (stepsInMonth.Any())
                {
                  this.ChartEntriesBarChart.Add(new Entry(this.IsDistance ? sumStepInMonth : stepsInMonth.Sum(arg => arg.StepValue))
                  { //MESES
                    Label = stepsInMonth.FirstOrDefault().RegisterDate.ToString("MMMM", CultureInfo.CurrentCulture),
                    Color = SKColor.Parse(ColorHelper.GetHexString(this.PageConfiguration.GraphicColor)),
                    ValueLabel = this.IsDistance ? sumStepInMonth.ToString() : stepsInMonth.Sum(arg => arg.StepValue).ToString()

                  });
                  tempValue3 += stepsInMonth.Sum(arg => arg.StepValue);
                }
              }
              if (tempValue3 > 0)
              {
                LastRegisterValue = tempValue3.ToString();
              }
              else
              {
                LastRegisterValue = "0";
              }
              break;
            default:
              break;
          }
          if (this._type == "Distance")
            LastRegisterValue = distanceTotal;
        }
      }
      #endregion
      // The line chart is filled only for days and the bar chart for other periods. With no
      // entries in either list, the chart is hidden and the empty label is shown.
      if (!ChartEntriesLineChart.Any() && !ChartEntriesBarChart.Any())
      {
        IsNotEmpty = false;
        IsNotEmptyLabel = true;
      }
      else if (!ChartEntriesLineChart.Any() && ChartEntriesBarChart.Any())
      {
        IsNotEmpty = true;
        IsNotEmptyLabel = false;

        // A single bar is centred rather than stretched across the width.
        if (ChartEntriesBarChart.Count() == 1)
        {
          ChartSize = LayoutOptions.Center;
        }
        else
        {
          ChartSize = LayoutOptions.FillAndExpand;
        }
        // The chart kind travels as the sender string of the "checkChart" message, so subscribers
        // decide which chart to redraw from it.
        MessagingCenter.Send<string>("barChart", "checkChart");
      }
      else
      {
        IsNotEmpty = true;
        IsNotEmptyLabel = false;


        if (ChartEntriesLineChart.Count() == 1)
        {
          ChartSize = LayoutOptions.Center;
        }
        else
        {
          ChartSize = LayoutOptions.FillAndExpand;
        }
        MessagingCenter.Send<string>("lineChart", "checkChart");
      }
    }
    #endregion

    #region Comand
    public override ICommand TapBack => new Command(async () =>
    {
      try
      {
        // Navigation errors are ignored, so a failed back navigation leaves the page as it is.
        await _navigationService.GoBackAsync();
      }
      catch (Exception) { }
    });

    public ICommand TapLeftChevron => new Command(() =>
    {

      // Moving back always marks that a later period exists. The right chevron clears this when it
      // reaches the current period.
      LastPeriod = true;
      switch (_period)
      {
        case "dayTapped":

          _startDateDay = _startDateDay.AddDays(-1);
          _endDateDay = _startDateDay;
          LoadData(_startDateDay, _endDateDay);

          DateText = _startDateDay.ToString("dd/MM/yyyy");

          break;

        case "weekTapped":

          _startDateWeek = _startDateWeek.AddDays(-7);
          _endDateWeek = _startDateWeek.AddDays(6); //Is 6 because the current day counts

          LoadData(_startDateWeek, _endDateWeek);

          DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");

          break;

        case "monthTapped":

          _startDateMonth = _startDateMonth.AddMonths(-1);
          // The end is one month after the start, and LoadData's filter includes it.
          _endDateMonth = _startDateMonth.AddMonths(1);

          LoadData(_startDateMonth, _endDateMonth);

          DateText = _startDateMonth.ToString("MMMM");

          break;

        case "yearTapped":

          _startDateYear = _startDateYear.AddYears(-1);
          _endDateYear = _startDateYear.AddYears(1).AddDays(-1);

          LoadData(_startDateYear, _endDateYear);

          DateText = _startDateYear.ToString("yyyy");

          break;

        default:
          break;
      }
    });

    public ICommand TapRightChevron => new Command(() =>
    {
      LastPeriod = true;
      switch (_period)
      {
        case "dayTapped":
          _startDateDay = _startDateDay.AddDays(1);
          _endDateDay = _startDateDay;
          LoadData(_startDateDay, _endDateDay);

          DateText = _startDateDay.ToString("dd/MM/yyyy");
          // Forward navigation is flagged as finished only when the day reached is exactly today.
          if (_startDateDay.Equals(DateTime.Today))
            LastPeriod = false;
          break;

        case "weekTapped":

          _startDateWeek = _startDateWeek.AddDays(7);
          _endDateWeek = _startDateWeek.AddDays(6); //Is 6 because the current day counts

          LoadData(_startDateWeek, _endDateWeek);

          DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");
          // Finished once the shown week reaches or contains today.
          if (_endDateWeek >= DateTime.Today)
            LastPeriod = false;

          break;

        case "monthTapped":
          _startDateMonth = _startDateMonth.AddMonths(1);
          _endDateMonth = _startDateMonth.AddMonths(1);

          LoadData(_startDateMonth, _endDateMonth);

          DateText = _startDateMonth.ToString("MMMM");

          if (_endDateMonth >= DateTime.Today)
            LastPeriod = false;

          break;

        case "yearTapped":
          _startDateYear = _startDateYear.AddYears(1);
          _endDateYear = _startDateYear.AddYears(1).AddDays(-1);

          LoadData(_startDateYear, _endDateYear);

          DateText = _startDateYear.ToString("yyyy");


          if (_endDateYear >= DateTime.Today)
            LastPeriod = false;
          break;

        default:
          break;
      }
    });

    public ICommand TapDay => new Command(() =>
    {
      TapDayCommand();
    });

    private void TapDayCommand()
    {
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

      //Set datetext
      DateText = _startDateDay.ToString("dd/MM/yyyy");
    }


    public ICommand TapWeek => new Command(() =>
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

      var dt = new DateTimeMethods();
      // Steps back ReturnDayOfWeek days so the week starts where that value is 0, then spans seven
      // inclusive days.
      if (dt.ReturnDayOfWeek(_startDateWeek.DayOfWeek) == 0)
      {
        _endDateWeek = _startDateWeek.AddDays(6);
      }
      else
      {
        var daysBack = dt.ReturnDayOfWeek(_startDateWeek.DayOfWeek);
        for (var i = 0; i < daysBack; i++)
        {
          _startDateWeek = _startDateWeek.AddDays(-1);
        }
        _endDateWeek = _startDateWeek.AddDays(6); //Is 6 because the current day counts
      }
      LoadData(_startDateWeek, _endDateWeek);

      //Set datetext
      DateText = _startDateWeek.ToString("dd/MM/yyyy") + " a " + _endDateWeek.ToString("dd/MM/yyyy");
    }

    public ICommand TapMonth => new Command(() => { TapMonthCommand(); });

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

      var daysOfTheMonth = DateTime.DaysInMonth(_startDateMonth.Year, _startDateMonth.Month);
      var dayOfTheMonth = _startDateMonth.Day;
      // Snaps back to the 1st before computing the end. For example, the 17th steps back 16 days
      // to the 1st, and in a 31-day month the end is the 1st plus 30 days, the 31st.
      if (_startDateMonth.Day == 1)
      {
        _endDateMonth = _startDateMonth.AddDays(daysOfTheMonth - 1);
      }
      else
      {

        for (var i = 1; i < dayOfTheMonth; i++)
        {
          _startDateMonth = _startDateMonth.AddDays(-1);
        }
        _endDateMonth = _startDateMonth.AddDays(daysOfTheMonth - 1);
      }
      LoadData(_startDateMonth, _endDateMonth);

      DateText = _startDateMonth.ToString("MMMM");
    }

    public ICommand TapYear => new Command(() => { TapYearCommand(); });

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

      // Snaps to day 1 of the year. Day 1 plus 365 days is day 366 in a leap year, and plus 364
      // days is day 365 otherwise; either way the end is the last day of that year.
      var dayOfYear = _startDateYear.DayOfYear;

      if (DateTime.IsLeapYear(_startDateYear.Year))
      {
        if (_startDateYear.DayOfYear == 1)
        {
          _endDateYear = _startDateYear.AddDays(365);
        }
        else
        {
          for (var i = 1; i < dayOfYear; i++)
          {
            _startDateYear = _startDateYear.AddDays(-1);
          }
          _endDateYear = _startDateYear.AddDays(365);
        }
      }
      else
      {
        if (_startDateYear.DayOfYear == 1)
        {
          _endDateYear = _startDateYear.AddDays(364);
        }
        else
        {
          for (var i = 1; i < dayOfYear; i++)
          {
            _startDateYear = _startDateYear.AddDays(-1);
          }
          _endDateYear = _startDateYear.AddDays(364);
        }
      }
      LoadData(_startDateYear, _endDateYear);

      DateText = _startDateYear.ToString("yyyy");
    }

    public ICommand TapAllData => new Command(() =>
    {
      // Navigates only when a list has been loaded. The full list is passed, not just the shown
      // period.
      if (this._globalList != null)
      {
        NavigationParameters param = new NavigationParameters
        {
          { "chartPageConfiguration", this.PageConfiguration },
          { "listOfObjects", this._globalList }
        };
        // Not awaited, so navigation failures are not observed here.
        _navigationService.NavigateAsync("ChartDataByDayPage", param);
      }

    });

    /// <summary>
    /// Switches to the step view and reruns the current period's tap handler, which rebuilds the
    /// chart and snaps the period start again.
    /// </summary>
    public ICommand TapTab1 => new Command(() =>
    {
      Tab1IsTapped = true;
      Tab2IsTapped = false;
      IsDistance = false;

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
        default:
          break;
      }
    });

    /// <summary>
    /// Switches to the distance view and reruns the current period's tap handler in the same way.
    /// </summary>
    public ICommand TapTab2 => new Command(() =>
    {
      IsDistance = true;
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
        default:
          break;
      }
    });
    #endregion

    #region Action
    public async Task ChangeFavoriteStatus()
    {
      try
      {
        // Favourites are looked up under "Steps" whichever origin opened the page.
        var thisFavoriteExists = await App.Database.GetFavoriteStatusByUserUuidandTypeAsync(DalvaRioApplication.LoginUserInfo.Uuid, "Steps");

        // An existing favourite record is deleted when the toggle is off; when on, its status
        // follows the toggle.
        if (thisFavoriteExists != null)
        {
          if (IsToogled == false)
          {
            thisFavoriteExists.Status = IsToogled;
            await App.Database.DeleteFavoriteStatusByIdAsync(thisFavoriteExists.Id);
          }
          else
            thisFavoriteExists.Status = IsToogled;

          await App.Database.UpdateFavoriteStatusAsync(thisFavoriteExists);
        }
        else
        {
          // With no record yet, one is created for this user with InfoType "Steps".
          FavoriteStatus favoriteStatus = new FavoriteStatus
          {
            InfoType = "Steps",
            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
            Status = IsToogled
          };
          await App.Database.SaveFavoriteStatusAsync(favoriteStatus);
        }

        // The toggle is also applied to every loaded record through FavoriteFunctions.
        if (_globalList != null)
        {
          FavoriteFunctions fav = new FavoriteFunctions();
          await fav.SetFavoriteStatus("Steps", _globalList, IsToogled);
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion

    #region Prisma
    public override void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
      if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
      {
        // FeedLists is async void and is not awaited. Whatever it does after its first await,
        // including LoadData(CurrentDate, ...), may run after the currentDate handling below has
        // set CurrentDate.
        FeedLists(parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration").Origin, parameters);
      }
      if (parameters.ContainsKey("currentDate"))
      {
        if (parameters.GetValue<string>("currentDate") != null)
        {
          // Parsed with the current culture, so the sender must format the date in that culture.
          CurrentDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
          _startDateDay = CurrentDate.Date;
          DateText = this.CurrentDate.Date.ToString("dd/MM/yyyy");
          // Once true it stays true here; it also becomes true whenever the received date is
          // a day before today.
          LastPeriod = LastPeriod || CurrentDate.Date < DateTime.Today;
        }
      }
    }

    public async void FeedLists(string type, INavigationParameters parameters)
    {
      _genericInformations = new List<SoloInformation>();

      switch (type)
      {
        #region Steps

        case "Steps":
          var steps = await App.Database.GetListOfStepTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);

          this.PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
          LoadPageCaracteristics();
          if (steps.Any())
          {
            LastRegister = "Total de passos ";
            // This total covers every stored record, not just the shown period, until LoadData
            // overwrites it.
            LastRegisterValue = steps.Sum(x => x.StepValue).ToString();
            LastRegisterUnit = "Passos";

            SwitchStatus = true;
            // The favourite state is read from the first record only.
            IsToogled = steps.FirstOrDefault().Favorite;
          }
          else
          {
            LastRegister = "Não há Registro";
          }

          _globalList = steps;
          _type = "Steps";

          // Two parallel lists are kept, one in raw step units and one in kilometres, holding the
          // same records in the same order.
          _genericInformations2 = new List<SoloInformation>();
          foreach (var step in steps)
          {
            _genericInformations.Add(new SoloInformation()
            {
              RegisterDate = step.RegisterDate,
              Value = step.StepValue,
              Unit = step.StepUnit
            });
            _genericInformations2.Add(new SoloInformation()
            {
              RegisterDate = step.RegisterDate,
              Value = (float)(step.StepValue * 0.00082),
              Unit = "km"
            });
          }
          LoadData(CurrentDate, CurrentDate);
          break;
        #endregion

        #region Distance
        case "Distance":
          var distance = await App.Database.GetListOfStepTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);

          this.PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
          LoadPageCaracteristics();
          if (distance.Any())
          {
            LastRegister = "Distancia Total";
            // The same 0.82 m per step; from 1000 m the total is in kilometres with three
            // decimals. For example, 2000 steps is 1640 m, which shows as 1.64 with unit "km",
            // while 1000 steps shows 820 with unit "m".
            LastRegisterValue = distance.Sum(x => x.StepValue) * 0.82 >= 1000 ? Math.Round(distance.Sum(x => x.StepValue) * 0.00082, 3).ToString() : Math.Round((distance.Sum(x => x.StepValue) * 0.82)).ToString();
            // This must use the same 1000 m threshold as the value above, or the unit and the
            // number disagree.
            LastRegisterUnit = distance.Sum(x => x.StepValue) * 0.82 >= 1000 ? "km" : "m";
            SwitchStatus = true;
            IsToogled = distance.FirstOrDefault().Favorite;
          }
          else
          {
            LastRegister = "Não há Registro";
          }

          _globalList = distance;
          _type = "Distance";
          IsDistance = true;

          LoadData(CurrentDate, CurrentDate);
          break;
        #endregion
        default:
          break;
      }
    }



    #endregion
  }
}
