/*
 * Drives a calendar screen that lists the logged-in person's scheduled services, either for a
 * whole month or for one selected day. Navigation commands move CalendarMonthDate or CalendarDate,
 * reset the paging counters and call LoadDataAsync. LoadDataAsync asks UserServices for schedules
 * in that date range and refills ServicesScheduled and CalendarEventItems. Items whose client is
 * someone other than the logged-in person get a dependent photo, fetched through ClinicalServices
 * and stored via Images, or initials when no photo is found. The CurrentDependent fields persist
 * across items and across loads, so one lookup serves consecutive items of the same client.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Microcharts;
using DalvaRio.Controls;
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Keeps the state for both views at once; every command that switches views sets IsMonthView
    /// and IsDayView together, so one is true and the other false afterwards.
    /// </summary>
    public class CalendarPageViewModel : BaseNavigationViewModel
    {
        #region property---------------------------------------------------------
        /// <summary>
        /// Recomputed after each successful load as CurrentPage &lt; TotalPage; for example, page 1
        /// of 3 gives true and page 3 of 3 gives false.
        /// </summary>
        public bool HasMorePage = false;
        /// <summary>
        /// Set to 0 by every navigation command before a load and passed to the service as the page
        /// argument; a successful non-pagination load then sets it to 1.
        /// </summary>
        public int CurrentPage = 0;
        public int TotalPage = 0;

        /// <summary>
        /// Cache of the last dependent looked up. Items of the same client reuse it, and a
        /// different client UUID triggers a new document lookup.
        /// </summary>
        public string CurrentDependentUuid;
        public string CurrentDependentUri;
        public string CurrentDependentName;

        INavigationService _navigationService;
        private bool _diaryTap = false;

        ObservableCollection<ServiceScheduled> _servicesScheduled;

        /// <summary>
        /// Day shown in day view. It starts at the current moment including the time, and the
        /// selected-day setter and day commands replace it.
        /// </summary>
        DateTime _calendarDate = DateTime.Now;
        /// <summary>
        /// Month view is anchored on day 1, so AddMonths(±1) never clamps the day; for example, day
        /// 31 moved into a 30-day month would otherwise shift.
        /// </summary>
        DateTime _calendarMonthDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

        bool _isRefreshing = false;

        string _calendarMonthDateString = "";
        public CalendarPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;

            ServicesScheduled = new ObservableCollection<ServiceScheduled>();

            Month = 12;
            Year = 1;
            IsDayView = false;
            IsMonthView = true;

            CalendarEventItems = new ObservableCollection<CalendarEventItem>();

            // Label is the month name in title case for the current culture, a slash, then the
            // four-digit year; every month change rebuilds it the same way.
            CalendarMonthDateString = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CalendarMonthDate.ToString("MMMM", CultureInfo.CurrentCulture)) + "/" + CalendarMonthDate.Year.ToString();

            // Removes any handler registered under the same subscriber key before subscribing, so
            // building this view model again leaves one handler and not one per instance.
            MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");
            MessagingCenter.Subscribe<string>("pushNotification", "UpdateMsg", async (sender) =>
            {
                // The message is saved before notifications reload, so the reload can include it.
                await SaveDataFromServices.SaveMessage(sender);
                await LoadNotifications();
            });


            LoadNotifications();
        }

        /// <summary>
        /// Cleared only on iOS for the length of a load and restored in the finally block.
        /// </summary>
        private bool _isEnableWaitRequest = true;

        /// <summary>
        /// Loads page _page of schedules. A null selectedDay requests the whole month of
        /// CalendarMonthDate; a given day requests just that day. With fromPagination true the
        /// current lists are kept and new items are appended; otherwise both lists are cleared
        /// first.
        /// </summary>
        public async Task LoadDataAsync(int _page, bool fromPagination = false, DateTime? selectedDay = null)
        {
            // Offline, no request is made; the lists keep their old contents and the empty-results
            // footer is shown.
            if (InternetInfo.HasInternet())
            {

                // The token is checked before the request, because the same AccessTokenToLogin is
                // sent to the schedule service and appended to photo downloads below.
                await LoginHelper.CheckAccessToken(_navigationService, false);
                // The outer try/finally clears the refresh indicator and recomputes the footer
                // whether the load succeeded, showed an error alert or threw.
                try
                {

                    try
                    {
                        // UI-bound properties are posted to the main thread. iOS also turns
                        // IsEnableWaitRequest off for the duration of the load.
                        if (Device.RuntimePlatform == "iOS")
                        {

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsRefreshing = true;
                                IsEnableWaitRequest = false;
                            });
                        }
                        else
                        {

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsRefreshing = true;
                            });
                        }

                        // Month example: with CalendarMonthDate on day 1, the end is
                        // AddMonths(1).AddDays(-1), the last day of that month (day 30 for a
                        // 30-day month). With a selected day, start and end are the same date.
                        var calendarDayMonth = (selectedDay == null ? CalendarMonthDate : (selectedDay ?? CalendarMonthDate));
                        var calendarDayMonthEnd = (selectedDay == null ? (CalendarMonthDate.AddMonths(1).AddDays(-1)) : (selectedDay ?? CalendarMonthDate));

                        // Both range ends go out as yyyy-MM-dd strings, with the logged-in
                        // person's UUID and the current access token.
                        var result = await UserServices.GetSchedulesByPerson(_page, DalvaRioApplication.LoginUserInfo.UuidPerson, calendarDayMonth.ToString("yyyy-MM-dd"), calendarDayMonthEnd.ToString("yyyy-MM-dd"), DalvaRioApplication.AccessTokenToLogin);

                        if (result.Error == null)
                        {
                            // Only a fresh load takes TotalPages from the response and resets
                            // CurrentPage to 1; a pagination call keeps both counters as they are.
                            if (!fromPagination)
                            {
                                ServicesScheduled.Clear();
                                CalendarEventItems.Clear();
                                TotalPage = result.Response.TotalPages;
                                CurrentPage = 1;
                            }

                            if (CurrentPage < TotalPage)
                                HasMorePage = true;
                            else
                                HasMorePage = false;

                            // A single Images instance handles every photo lookup and save in this
                            // load.
                            Images image = new Images();

                            foreach (var item in result.Response.Items)
                            {
                                // Any returned item hides the footer at once; the finally block
                                // recomputes it from the final ServicesScheduled count.
                                FooterNoResultsIsVisible = false;

                                // A null color is replaced with a fixed default, so every
                                // CalendarEventItem built below carries a colour string.
                                if (item.TypeAttendanceColor == null)
                                {
                                    item.TypeAttendanceColor = "#000000";
                                }

                                // Fallback order for the display name: provider, then
                                // professional, then the state text.
                                if (item.ProviderName == null)
                                {
                                    if (item.ProfessionalName != null)
                                        item.ProviderName = item.ProfessionalName;
                                    else
                                        item.ProviderName = item.StateI18NText;
                                }

                                // Items whose client UUID differs from the logged-in person's are
                                // treated as a dependent's and need a photo or initials.
                                if (item.Client.UuidPerson != DalvaRioApplication.People.UuidPerson.ToString())
                                {
                                    // With no photo URI cached, documents are requested for every
                                    // such item, even when the same client was tried before
                                    // without getting a photo.
                                    if (string.IsNullOrEmpty(CurrentDependentUri))
                                    {
                                        using (HttpResponseMessage responseMessage = await ClinicalServices.GetPersonalDocuments(item.Client.UuidPerson))
                                        {

                                            if (responseMessage.IsSuccessStatusCode)
                                            {
                                                var jsonText = await responseMessage.Content.ReadAsStringAsync();

                                                var jObject = JObject.Parse(jsonText);
                                                // Only the first document's "number" is used. Its
                                                // last path segment is the local file name; for
                                                // example, "a/b/photo.jpg" gives "photo.jpg".
                                                if (jObject.SelectToken("items").Any())
                                                {
                                                    // A null byte array means the file is not stored
                                                    // locally yet, so it is downloaded and saved;
                                                    // otherwise the stored file's URI is reused.
                                                    if (image.GetByteArrayImageByName(((string)(jObject.SelectToken("items").FirstOrDefault())
                                                        .SelectToken("number")).Split('/').LastOrDefault()) == null)
                                                    {
                                                        try
                                                        {
                                                            // The access token key is appended as a query
                                                            // parameter. A failed download is swallowed and
                                                            // leaves CurrentDependentUri empty, so the item
                                                            // falls back to initials.
                                                            using (WebClient wc = new WebClient())
                                                            {
                                                                var imageContent = await wc.DownloadDataTaskAsync(new Uri((string)(jObject.SelectToken("items").FirstOrDefault())
                                                                        .SelectToken("number")
                                                                        + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));
                                                                // The value returned by SaveDocument becomes the URI
                                                                // bound to this client's items.
                                                                CurrentDependentUri = image.SaveDocument(((string)(jObject.SelectToken("items").FirstOrDefault()).SelectToken("number")).Split('/').LastOrDefault().ToString(), imageContent);
                                                                imageContent = null;
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Already stored under the same file name, so no
                                                        // download happens and only the URI is looked up.
                                                        CurrentDependentUri = image.GetDocumentUriByName(((string)(jObject.SelectToken("items").FirstOrDefault())
                                                            .SelectToken("number")).Split('/').LastOrDefault().ToString());
                                                    }

                                                    // Name and UUID are recorded only when the document
                                                    // list is non-empty; an empty list leaves the
                                                    // earlier dependent's values in place.
                                                    CurrentDependentName = item.Client.Name;
                                                    CurrentDependentUuid = item.Client.UuidPerson;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A different client invalidates the cached photo. The new
                                        // name is set first so initials can show even when no
                                        // photo is found.
                                        if (CurrentDependentUuid != item.Client.UuidPerson)
                                        {
                                            CurrentDependentUri = null;
                                            CurrentDependentName = item.Client.Name;
                                            // Same lookup as the empty-cache branch above, this
                                            // time for the newly seen client.
                                            using (HttpResponseMessage responseMessage = await ClinicalServices.GetPersonalDocuments(item.Client.UuidPerson))
                                            {
                                                if (responseMessage.IsSuccessStatusCode)
                                                {
                                                    var jsonText = await responseMessage.Content.ReadAsStringAsync();

                                                    var jObject = JObject.Parse(jsonText);
                                                    if (jObject.SelectToken("items").Any())
                                                    {
                                                        if (image.GetByteArrayImageByName(((string)(jObject.SelectToken("items").FirstOrDefault()).SelectToken("number")).Split('/').LastOrDefault().ToString()) == null)
                                                        {
                                                            try
                                                            {
                                                                using (WebClient wc = new WebClient())
                                                                {
                                                                    var imageContent = await wc.DownloadDataTaskAsync(new Uri((string)(jObject.SelectToken("items").FirstOrDefault())
                                                                            .SelectToken("number")
                                                                            + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));
                                                                    CurrentDependentUri = image.SaveDocument(((string)(jObject.SelectToken("items").FirstOrDefault()).SelectToken("number")).Split('/').LastOrDefault().ToString(), imageContent);
                                                                    imageContent = null;
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                        else
                                                        {
                                                            CurrentDependentUri = image.GetDocumentUriByName(((string)(jObject.SelectToken("items").FirstOrDefault())
                                                                .SelectToken("number")).Split('/').LastOrDefault().ToString());
                                                        }

                                                        CurrentDependentName = item.Client.Name;
                                                        CurrentDependentUuid = item.Client.UuidPerson;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Both flags are reset for every item, so the logged-in person's
                                // own items show neither a photo nor initials.
                                item.DependentImageIsVisible = false;
                                item.DependentInitialsIsVisible = false;

                                if (item.Client.UuidPerson != DalvaRioApplication.People.UuidPerson.ToString())
                                {
                                    // Initials are used only when a name is known. With no URI and
                                    // no name, the item shows neither.
                                    if (string.IsNullOrEmpty(CurrentDependentUri))
                                    {
                                        if (!string.IsNullOrEmpty(CurrentDependentName))
                                        {
                                            item.DependentImageIsVisible = false;
                                            item.DependentInitialsIsVisible = true;
                                            // For example, a name "first middle last" gives "FML".
                                            item.DependentInitials = GetInitials(CurrentDependentName);
                                        }
                                    }
                                    else
                                    {
                                        item.DependentImageIsVisible = true;
                                        item.DependentInitialsIsVisible = false;
                                        item.DependentImageProfile = CurrentDependentUri;
                                    }
                                }

                                // Items in either of these two state codes are left out of both
                                // the list and the calendar markers.
                                if (item.StateI18NCode != "TXA-0810" && item.StateI18NCode != "TXA-0811")
                                {
                                    // One marker per kept item, holding its schedule date and type
                                    // colour.
                                    CalendarEventItems.Add(new CalendarEventItem() { Date = item.DatetimeSchedule, Color = item.TypeAttendanceColor });
                                    ServicesScheduled.Add(item);
                                }
                            }

                            // The list is sorted newest first and replaced by a new collection, so
                            // the ServicesScheduled setter raises a change for the bound list.
                            if (ServicesScheduled.Count > 0)
                            {
                                var ListaFinal = ServicesScheduled.OrderByDescending(x => x.DatetimeSchedule).ToList();

                                ServicesScheduled = new ObservableCollection<ServiceScheduled>(ListaFinal);
                            }
                        }
                        else
                        {
                            // A service-level error shows its description. The lists were not
                            // cleared in this case, so they keep their previous contents.
                            await UserDialogs.Instance.AlertAsync(result.Error.Description);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception part-way through the items leaves the entries already added
                        // in the lists and shows only the exception message.
                        await UserDialogs.Instance.AlertAsync(ex.Message);
                    }
                }
                finally
                {
                    // Footer visibility comes from the final count, so a load whose items were all
                    // filtered out still shows the no-results footer.
                    if (ServicesScheduled.Count == 0)
                        FooterNoResultsIsVisible = true;
                    else
                        FooterNoResultsIsVisible = false;

                    if (Device.RuntimePlatform == "iOS")
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsRefreshing = false;
                            IsEnableWaitRequest = true;
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsRefreshing = false;
                        });
                    }
                }
            }
            else
            {
                // Offline path: alert the user and show the footer without touching the lists.
                InternetInfo.DisplayAlertCheckYourConnection();
                FooterNoResultsIsVisible = true;
            }
        }

        /// <summary>
        /// Joins the first character of each space-separated word and upper-cases the result. Empty
        /// pieces from repeated spaces are skipped, so "  first  last" gives "FL". An empty string
        /// returns "", and a null name throws on Split.
        /// </summary>
        public string GetInitials(string name)
        {
            var initials = "";

            var nameArray = name.Split(' ');

            for (int i = 0; i < nameArray.Length; i++)
            {
                {
                    if (!string.IsNullOrEmpty(nameArray[i]))
                    {
                        initials = initials + nameArray[i][0].ToString();
                    }
                }
            }

            return initials.ToUpper();
        }

        /// <summary>
        /// Sums TotalScore over the scoring rows stored locally for the logged-in person and shows
        /// the total as text; no rows gives "0".
        /// </summary>
        public async Task GetTotalScore()
        {
            var calculadora = await App.Database.GetAnaliticalScoringAsyncByPersonUuid(DalvaRioApplication.People.UuidPerson.ToString());

            AmountMoneyText = calculadora.Sum(arg => arg.TotalScore).ToString();
        }

        /// <summary>
        /// Leaves day view for the month that contains CalendarDate, which may differ from the
        /// month shown before the day commands moved across a month boundary.
        /// </summary>
        public ICommand DayCalendarTap
        {
            get
            {
                // Each read of the property builds a new Command around the same logic.
                return new Command(async () =>
                {
                    IsMonthView = true;
                    IsDayView = false;

                    // Realigned to day 1 of CalendarDate's month, so later month steps stay exact.
                    CalendarMonthDate = new DateTime(CalendarDate.Year, CalendarDate.Month, 1);
                    CalendarMonthDateString = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CalendarMonthDate.ToString("MMMM", CultureInfo.CurrentCulture)) + "/" + CalendarMonthDate.Year.ToString();
                    CurrentPage = 0;
                    TotalPage = 0;
                    await LoadDataAsync(CurrentPage);

                });
            }
        }

        public override ICommand CalendarTap
        {
            get
            {
                // Delegates entirely to ResetScreen.
                return new Command(() => ResetScreen());

            }
        }

        /// <summary>
        /// Moves day view forward one day. AddDays crosses month and year boundaries while
        /// CalendarMonthDate stays put until DayCalendarTap realigns it.
        /// </summary>
        public ICommand TapGoNextDay
        {
            get
            {
                return new Command(async () =>
                {
                    CalendarDate = CalendarDate.AddDays(1);
                    // DayOfWeek is cast to its index, where 0 is Sunday, to pick the full weekday
                    // label.
                    WeekDayLabel = DayToStringFull((int)CalendarDate.DayOfWeek);
                    CurrentPage = 0;
                    TotalPage = 0;
                    // Passing CalendarDate as selectedDay limits the request to that single day.
                    await LoadDataAsync(CurrentPage, false, CalendarDate);
                });
            }
        }

        /// <summary>
        /// While navigation is in progress, _diaryTap is true and the CanExecute delegate reports
        /// false.
        /// </summary>
        public override ICommand DiaryTap
        {
            get { return new Command(async () => { 
                _diaryTap = true;
                await navigationService.NavigateAsync("ConsiergeAndDiaryPage");
                _diaryTap = false;

                }, () => !_diaryTap); }
        }

        /// <summary>
        /// Mirror of TapGoNextDay, one day back, with the same label update and single-day reload.
        /// </summary>
        public ICommand TapGoBackDay
        {
            get
            {
                return new Command(async () =>
                {
                    CalendarDate = CalendarDate.AddDays(-1);
                    WeekDayLabel = DayToStringFull((int)CalendarDate.DayOfWeek);
                    CurrentPage = 0;
                    TotalPage = 0;
                    await LoadDataAsync(CurrentPage, false, CalendarDate);
                });
            }
        }

        /// <summary>
        /// Steps month view forward one month. The view flags are set only after the load
        /// completes.
        /// </summary>
        public ICommand TapGoNextMonth
        {
            get
            {
                return new Command(async () =>
                {
                    // Safe to add whole months because the date is always day 1; for example, the
                    // last month of a year rolls over to the first month of the next year.
                    CalendarMonthDate = CalendarMonthDate.AddMonths(1);
                    CalendarMonthDateString = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CalendarMonthDate.ToString("MMMM", CultureInfo.CurrentCulture)) + "/" + CalendarMonthDate.Year.ToString();
                    CurrentPage = 0;
                    TotalPage = 0;
                    await LoadDataAsync(CurrentPage);
                    IsMonthView = true;
                    IsDayView = false;
                });
            }
        }

        /// <summary>
        /// Mirror of TapGoNextMonth, one month back, with the same label rebuild and full-month
        /// reload.
        /// </summary>
        public ICommand TapGoBackMonth
        {
            get
            {
                return new Command(async () =>
                {
                    CalendarMonthDate = CalendarMonthDate.AddMonths(-1);
                    CalendarMonthDateString = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CalendarMonthDate.ToString("MMMM", CultureInfo.CurrentCulture)) + "/" + CalendarMonthDate.Year.ToString();
                    CurrentPage = 0;
                    TotalPage = 0;
                    await LoadDataAsync(CurrentPage);
                    IsMonthView = true;
                    IsDayView = false;
                });
            }
        }

        /// <summary>
        /// Short Portuguese weekday names indexed like DayOfWeek, with 0 for Sunday; any value
        /// outside 0–6 returns an empty string.
        /// </summary>
        public string DayToString(int number)
        {
            switch (number)
            {
                case 0:
                    return "Domingo";
                case 1:
                    return "Segunda";
                case 2:
                    return "Terça";
                case 3:
                    return "Quarta";
                case 4:
                    return "Quinta";
                case 5:
                    return "Sexta";
                case 6:
                    return "Sábado";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Full Portuguese weekday names with the same indexing; this is the version used for
        /// WeekDayLabel. Values outside 0–6 return an empty string.
        /// </summary>
        public string DayToStringFull(int number)
        {
            switch (number)
            {
                case 0:
                    return "Domingo";
                case 1:
                    return "Segunda-feira";
                case 2:
                    return "Terça-feira";
                case 3:
                    return "Quarta-feira";
                case 4:
                    return "Quinta-feira";
                case 5:
                    return "Sexta-feira";
                case 6:
                    return "Sábado";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Opens the detail page and hands over the tapped item under the "SelectedService" key.
        /// </summary>
        public void NavigateToDetailPage(ServiceScheduled service)
        {
            var navigationParams = new NavigationParameters();
            navigationParams.Add("SelectedService", service);

            _navigationService.NavigateAsync("ScheduledServiceDetailPage", navigationParams);
        }

        /// <summary>
        /// Loads on first navigation to the page and again whenever "IsCancelService" is present. A
        /// New navigation carrying that key starts both loads.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            PlusImage = "PlusImage";

            // Only a New navigation triggers this load; returning to the page from elsewhere does
            // not.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                LoadDataAsync(CurrentPage);
            }
            if (parameters.ContainsKey("IsCancelService"))
            {
                // Reset to page 0 so the reload after a cancellation starts from the first page.
                CurrentPage = 0;
                LoadDataAsync(CurrentPage);
            }
        }

        public ObservableCollection<ServiceScheduled> ServicesScheduled
        {
            get { return _servicesScheduled; }
            set { SetProperty(ref _servicesScheduled, value); }
        }

        public DateTime CalendarDate
        {
            get { return _calendarDate; }
            set { SetProperty(ref _calendarDate, value); }
        }

        public DateTime CalendarMonthDate
        {
            get { return _calendarMonthDate; }
            set { SetProperty(ref _calendarMonthDate, value); }
        }
		
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public string CalendarMonthDateString
        {
            get { return _calendarMonthDateString; }
            set { SetProperty(ref _calendarMonthDateString, value); }
        }

        int _year;
        public int Year
        {
            get { return _year; }
            set { SetProperty(ref _year, value); }
        }

        int _month;
        public int Month
        {
            get { return _month; }
            set { SetProperty(ref _month, value); }
        }

        bool _isDayView;
        public bool IsDayView
        {
            get { return _isDayView; }
            set { SetProperty(ref _isDayView, value); }
        }

        bool _dependentImageIsVisible = false;
        public bool DependentImageIsVisible
        {
            get { return _dependentImageIsVisible; }
            set { SetProperty(ref _dependentImageIsVisible, value); }
        }

        bool _dependentInitialsIsVisible = false;
        public bool DependentInitialsIsVisible
        {
            get { return _dependentInitialsIsVisible; }
            set { SetProperty(ref _dependentInitialsIsVisible, value); }
        }

        string _dependentImageProfile = null;
        public string DependentImageProfile
        {
            get { return _dependentImageProfile; }
            set { SetProperty(ref _dependentImageProfile, value); }
        }

        string _dependentInitials = null;
        public string DependentInitials
        {
            get { return _dependentInitials; }
            set { SetProperty(ref _dependentInitials, value); }
        }

        /// <summary>
        /// Cleared and refilled, never replaced, so bindings keep the same collection instance.
        /// </summary>
        public ObservableCollection<CalendarEventItem> CalendarEventItems { get; set; }

        bool _isMonthView = false;
        public bool IsMonthView
        {
            get { return _isMonthView; }
            set { SetProperty(ref _isMonthView, value); }
        }

        string _weekDayLabel;
        public string WeekDayLabel
        {
            get { return _weekDayLabel; }
            set { SetProperty(ref _weekDayLabel, value); }
        }

        string _amountMoneyText = "0";
        public string AmountMoneyText
        {
            get { return _amountMoneyText; }
            set
            {
                SetProperty(ref _amountMoneyText, value);
                RaisePropertyChanged("AmountMoneyText");
            }
        }

        bool _footerNoResultsIsVisible = false;
        public bool FooterNoResultsIsVisible
        {
            get { return _footerNoResultsIsVisible; }
            set { SetProperty(ref _footerNoResultsIsVisible, value); }
        }

        public bool IsEnableWaitRequest
        {
            get { return _isEnableWaitRequest; }
            set { SetProperty(ref _isEnableWaitRequest, value); }
        }

        /// <summary>
        /// Setting a non-zero day opens day view for that day of the displayed month. Zero is
        /// stored but ignored.
        /// </summary>
        int _calendarSelectedDay;
        public int CalendarSelectedDay
        {
            get { return _calendarSelectedDay; }
            set
            {
                SetProperty(ref _calendarSelectedDay, value);

                if (_calendarSelectedDay != 0)
                {
                    // The day must exist in CalendarMonthDate's month; for example, 31 in a 30-day
                    // month throws ArgumentOutOfRangeException from the DateTime constructor.
                    CalendarDate = new DateTime(CalendarMonthDate.Year, CalendarMonthDate.Month, _calendarSelectedDay);

                    WeekDayLabel = DayToStringFull((int)CalendarDate.DayOfWeek);

                    CurrentPage = 0;
                    TotalPage = 0;
                    // Paging counters are reset before the single-day load, in the same way the
                    // day commands do.
                    LoadDataAsync(CurrentPage, false, CalendarDate);

                    IsMonthView = false;
                    IsDayView = true;
                }
            }
        }
        #endregion
    }
}
