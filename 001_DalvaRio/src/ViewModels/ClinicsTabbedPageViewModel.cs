using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Utils;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using DalvaRio.Service;
using System.Linq;
using DalvaRio.Service.APIRequest;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Page state for the two provider lists and the date being browsed. It reacts to Prism
    /// navigation through INavigationAware, and every bound property raises change notification
    /// through BindableBase.SetProperty.
    /// </summary>
    public class ClinicsTabbedPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Starts as "Clínicas". OnNavigatedTo replaces it with the selected service's Name when
        /// that name is not empty.
        /// </summary>
        public string Title { get => _title; set => SetProperty(ref _title, value, nameof(Title)); }
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value, nameof(NavigationBarColor)); }
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value, nameof(BackButtonColor)); }
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value, nameof(TitleColor)); }
        /// <summary>
        /// Each read of this property builds a new Command. The command pops the current page
        /// through the injected navigation service.
        /// </summary>
        public ICommand TapBack => new Command(async () => await _navigationService.GoBackAsync());
        /// <summary>
        /// Filled only by GetProfessionalInformationAsyncForOnline. It is cleared on every load
        /// that is not a pagination load and appended to on pagination loads.
        /// </summary>
        public ObservableCollection<ClinicListItemViewModel> Professionals { get; set; }
        /// <summary>
        /// Filled only by GetProfessionalInformationAsyncForAll, with the same clear-or-append rule
        /// as Professionals.
        /// </summary>
        public ObservableCollection<ClinicListItemViewModel> AllProfessionals { get; set; }
        /// <summary>
        /// Supplies the city and payment modality for every search request, so it must be set, with
        /// City and Payment non-null, before any fetch runs. OnNavigatedTo sets it, OnNavigatedFrom
        /// hands it on, and each list item receives this same object.
        /// </summary>
        public Schedule ScheduleClinicTabbedPage { get; set; }

        private string _title = "Clínicas";
        /// <summary>
        /// Colour applied to the navigation bar; together with the two white colours below it
        /// styles the page header.
        /// </summary>
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        /// <summary>
        /// Starts true. TapAtHour sets it to false just before opening CheckoutPage, and
        /// CheckDestiny only redirects while it is still true.
        /// </summary>
        private bool destiny = true;
        /// <summary>
        /// Set to false in the finally block of each online fetch, so it stays true only until the
        /// first online load has finished.
        /// </summary>
        public bool isFirst = true;
        /// <summary>
        /// Paging state for AllProfessionals. A non-pagination load sets the current page to 1 and
        /// takes the total from the response, and HasMorePage is then current &lt; total. For
        /// example, TotalPages 3 gives current 1 and more pages; TotalPages 1 gives none.
        /// </summary>
        public bool AllProfessionalHasMorePage;
        public int AllProfessionalCurrentPage;
        public int AllProfessionalTotalPage;
        /// <summary>
        /// Paging state for Professionals, following the same rules as the AllProfessionals
        /// counters above.
        /// </summary>
        public bool ProfessionalHasMorePage;
        public int ProfessionalCurrentPage;
        public int ProfessionalTotalPage;
        /// <summary>
        /// The single day being searched. Both DateStart and DateEnd of every request come from it,
        /// so each search covers exactly that one day. It starts at the moment the view model is
        /// constructed.
        /// </summary>
        private DateTime _clinicDate = DateTime.Now;
        /// <summary>
        /// Backs DateNow and holds the construction time.
        /// </summary>
        private DateTime _dateNow = DateTime.Now;
        /// <summary>
        /// Backs WeekDayFull, which always holds a DayToStringFull result for the current
        /// ClinicDate.
        /// </summary>
        private string _weekDayFull = "";
        private ProfessionalInfo _professional;
        /// <summary>
        /// The first list starts visible and the second hidden. TapOnLine, TapAll and
        /// CheckTabSelected keep exactly one of the two flags true.
        /// </summary>
        private bool _onLineIsVisible = true;
        /// <summary>
        /// Only changed on iOS: it is false while a fetch is running there and true again once the
        /// fetch ends.
        /// </summary>
        private bool _isEnableWaitRequest = true;
        private bool _listOfAllProfessionalsIsRefreshing;
        private bool _listOfProfessionalsIsRefreshing;
        /// <summary>
        /// Footer flags for the "no results" state of each list. Each is reset to false at the
        /// start of a fetch and set to true when the response holds no items.
        /// </summary>
        private bool _footerProfessionalsNoResultsIsVisible;
        private bool _footerAllProfessionalsNoResultsIsVisible;
        private bool _stackFooterIsVisible;
        private bool _allIsVisible;
        /// <summary>
        /// The visible tab's label uses #6A6A6A and the hidden one uses #C5C5C5. The tab commands
        /// swap these two colours.
        /// </summary>
        private Color _onLineTextColor = Color.FromHex("#6A6A6A");
        private Color _allTextColor = Color.FromHex("#C5C5C5");
        private IEventAggregator _eventAggregator;
        private INavigationService _navigationService;
        /// <summary>
        /// Both this field and the next are read from the same "ExamSelected" parameter with an
        /// `as` cast, so each one is null unless the passed object is of that type.
        /// </summary>
        private DalvaRio.Models.Exam _selectedExam;
        /// <summary>
        /// Its Id is sent as ServiceId in every search, and CheckDestiny passes it on as
        /// PaymentModeSelected. It must therefore be non-null before any fetch runs.
        /// </summary>
        private ProfessionalServices _selectedExamProfessional;
        /// <summary>
        /// Passed to CheckoutPage as PaymentModeSelected by TapAtHour.
        /// </summary>
        private Payment _paymentMode;
        /// <summary>
        /// Text of the "SelectedSearch" parameter. It is forwarded unchanged to CheckoutPage and to
        /// the ExamSelectPage redirect.
        /// </summary>
        private string _selectedSearch;

        /// <summary>
        /// Both collections are created here, so bindings and the .Any() checks never meet a null
        /// list. Subscribing MessageReceived means any MessageSentEvent payload is treated as a
        /// date and triggers a reload.
        /// </summary>
        public ClinicsTabbedPageViewModel(INavigationService navigationService, IEventAggregator eventAgregator)
        {
            _eventAggregator = eventAgregator;
            eventAgregator.GetEvent<MessageSentEvent>().Subscribe(MessageReceived);
            _navigationService = navigationService;
            Professionals = new ObservableCollection<ClinicListItemViewModel>();
            AllProfessionals = new ObservableCollection<ClinicListItemViewModel>();
        }

        /// <summary>
        /// Runs only while no hour has been chosen. The leading "/" makes Prism treat the path as
        /// absolute and rebuild the whole stack, ending on ExamSelectPage with the search text, the
        /// service and the city. The navigation call is not awaited.
        /// </summary>
        public void CheckDestiny()
        {
            if (destiny)
            {
                // ScheduleClinicTabbedPage must be non-null here, because its City is read to fill
                // "SelectedCity".
                var param = new NavigationParameters
                {
                    { "SelectedSearch" , _selectedSearch },
                    { "PaymentModeSelected" , _selectedExamProfessional }
                    ,
                    { "SelectedCity" , ScheduleClinicTabbedPage.City }
                };

                _navigationService.NavigateAsync("/HoldingPage/MainPage/LocationSelectPage/PaymentModePage/ExamSelectPage", param);
            }
        }

        /// <summary>
        /// The payload is parsed with Convert.ToDateTime under the current culture. A null string
        /// gives DateTime.MinValue, and text that cannot be parsed throws FormatException out of
        /// this handler before any reload starts.
        /// </summary>
        public void MessageReceived(string obj)
        {
            var resultDate = Convert.ToDateTime(obj);
            GoToThisDay(resultDate);
        }

        /// <summary>
        /// Loads one page of AllProfessionals for ClinicDate with OnlyWithSchedule = 0. Pass
        /// fromPagination = false to replace the list and reset the page counters, or true to
        /// append. Network exceptions are swallowed and any other exception, including a null
        /// ScheduleClinicTabbedPage, City, Payment or selected service, is shown in an alert. The
        /// refreshing flags are always reset in the finally block.
        /// </summary>
        public async Task GetProfessionalInformationAsyncForAll(int _page, bool fromPagination = false)
        {
            try
            {
                // On iOS the method also lowers IsEnableWaitRequest for the duration of the
                // request; on other platforms only the refreshing flag changes.
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfAllProfessionalsIsRefreshing = true;
                    IsEnableWaitRequest = false;
                }
                else
                {
                    ListOfAllProfessionalsIsRefreshing = true;
                }
                FooterAllProfessionalsNoResultsIsVisible = false;
                // OnlyWithSchedule = 0 is the only difference between this request and the one
                // built by the online fetch. The Description field is left empty.
                var searchRequest = new SearchScheduleRequest { Description = string.Empty, OnlyWithSchedule = 0 };
                searchRequest.CityName = ScheduleClinicTabbedPage.City.Name;
                // Dates are sent as "yyyy-MM-dd". DateEnd uses the same value, so the search
                // window is a single day.
                searchRequest.DateStart = ClinicDate.ToString("yyyy-MM-dd");
                searchRequest.ModalityId = ScheduleClinicTabbedPage.Payment.Id.ToString();
                searchRequest.ServiceId = _selectedExamProfessional.Id.ToString();
                searchRequest.State = ScheduleClinicTabbedPage.City.StateAcronym;
                // The page number is sent as text. Every command in this class resets the counter
                // to 0 first, so a fresh load requests page "0".
                searchRequest.Page = _page.ToString();
                searchRequest.Country = ScheduleClinicTabbedPage.City.CountryAcronym;
                searchRequest.DateEnd = ClinicDate.ToString("yyyy-MM-dd");

                // Error == null is treated as success. If Error is set, nothing below runs, the
                // current list stays as it is, and only the finally block takes effect.
                var response = await UserServices.GetSearchSchedule(searchRequest);

                if (response.Error == null)
                {
                    // Clear happens only after a response has arrived, so a failed request leaves
                    // the earlier items on screen. With fromPagination true, the existing items
                    // and page counters are left untouched.
                    if (!fromPagination)
                    {
                        AllProfessionals.Clear();
                        AllProfessionalTotalPage = response.Response.TotalPages;
                        AllProfessionalCurrentPage = 1;
                    }

                    // Example: after a fresh load, TotalPages 4 gives 1 < 4, so more pages are
                    // available. TotalPages 1 or 0 gives false.
                    if (AllProfessionalCurrentPage < AllProfessionalTotalPage)
                    {
                        AllProfessionalHasMorePage = true;
                    }
                    else
                    {
                        AllProfessionalHasMorePage = false;
                    }

                    FooterAllProfessionalsNoResultsIsVisible |= !response.Response.Items.Any();
                    // Every item gets a new ClinicListItemViewModel, but the item is only added to
                    // the list inside one of the branches below. Items that match no branch are
                    // dropped.
                    foreach (var item in response.Response.Items)
                    {
                        // Each card gets its own view model sharing this page's navigation service
                        // and event aggregator.
                        ClinicListItemViewModel clinic = new ClinicListItemViewModel(_navigationService, _eventAggregator);

                        clinic.ClinicImage = item.CardPresentation.PhotoPresentation;
                        clinic.ClinicImageIsVisible = true;
                        clinic.ClinicName = item.CardPresentation.Title;
                        // The two subtitle parts are joined with one space. A null part becomes
                        // empty text, which leaves a stray space.
                        clinic.NameAndLicense = item.CardPresentation.SubTitle1 + " " + item.CardPresentation.SubTitle2;
                        clinic.TypeSpecialities = item.CardPresentation.ServiceTitle;
                        clinic.Specialties = item.CardPresentation.Service;

                        // Items with no ProfessionalServices list are never added. If the list
                        // exists but is empty, FirstOrDefault yields null and reading Type throws,
                        // which ends the loop in the general catch with an alert.
                        if (item.ProfessionalServices != null)
                        {
                            // Only the first service decides the branch, compared case-sensitively
                            // with "appointment" or "exam". Any other type leaves the item out.
                            if (item.ProfessionalServices.FirstOrDefault().Type == "appointment")
                            {
                                // Appointment items without any service calendar are skipped
                                // entirely, because every step below reads the first calendar.
                                if (item.ServiceCalendars == null || !item.ServiceCalendars.Any())
                                {
                                    continue;
                                }
                                // Picks a branch by whether the first calendar has a
                                // ProviderProfessional. Both branches perform the same rating,
                                // schedule, address and price mapping and then add the card.
                                if (item.ServiceCalendars.FirstOrDefault().ProviderProfessional != null)
                                {
                                    // The rating is set only when RatingAvg contains a '.', which
                                    // is swapped for ','. For example, "4.5" becomes "4,5" and is
                                    // then parsed with the current culture, so a comma-decimal
                                    // culture reads it as 4.5. A value without a dot, such as "4",
                                    // leaves the rating and review count unset. RatingAvg must be
                                    // non-null.
                                    string ratingAvg = null;
                                    if (item.RatingAvg.Contains('.'))
                                    {
                                        ratingAvg = item.RatingAvg.Replace('.', ',');
                                    }
                                    if (ratingAvg != null)
                                    {
                                        clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                        // RatingAmount goes through float before formatting. For
                                        // example, "12" becomes " 12 avaliações". Text that is not
                                        // numeric throws and ends the loop in the general catch.
                                        clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                        clinic.AvaliationsIsVisible = true;
                                        clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                    }

                                    // Copies the item's calendars onto the card. Only the first
                                    // calendar drives the visibility flags and texts that follow.
                                    if (item.ServiceCalendars != null)
                                    {
                                        clinic.ServiceCalendars = item.ServiceCalendars;
                                        // No time slots on the first calendar for this day. The
                                        // card then shows either a next available date or, when
                                        // there is none, only the phone option.
                                        if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                        {
                                            // NextSchedule counts as present only when it is
                                            // non-empty and not the two-character text made of two
                                            // double quotes.
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.HasNotScheduleTime = false;
                                                // Builds "dd/MM/yyyy, Weekday" with the short day
                                                // name. For example, a NextSchedule that falls on a
                                                // Monday ends in ", Segunda", because DayOfWeek
                                                // Monday casts to 1.
                                                clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                                clinic.HasScheduleTime = true;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = false;
                                            }
                                            else
                                            {
                                                // No slots and no next date: only the phone is
                                                // shown. The chained assignment clears the first
                                                // calendar's NextSchedule, NextDaySchedule and
                                                // NextScheduleTimeText together, all to null.
                                                clinic.HasScheduleTime = false;
                                                clinic.HasNotScheduleTime = false;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = true;
                                                clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                                clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                            }
                                        }
                                        else
                                        {
                                            // The first calendar has slots for this day, so the
                                            // slot list and the price text are shown and the
                                            // calendar's Uuid is kept on the card.
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.SchedulesIsVisible = true;
                                            clinic.ShowValueTextIsVisible = true;
                                            clinic.ShowPhoneIsVisible = false;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                // The prefixed text is uppercased with the current
                                                // culture. For example, it comes out as "PRÓXIMO
                                                // HORÁRIO: dd/MM/yyyy, SEGUNDA" for a Monday.
                                                clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                            }
                                        }
                                    }

                                    // The complement is included only if it is still non-blank
                                    // after its double quotes are turned into spaces, so a
                                    // complement made only of quotes is left out. Missing Location
                                    // parts become empty text in the concatenation.
                                    if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                    {
                                        // Produces "Street, Number - Complement - City".
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                    }
                                    else
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                    }

                                    // Price is chosen in this order. A first service with
                                    // BillingPurpose "1" and a FinalPrice shows "Sob-Consulta" for
                                    // exactly "0", otherwise "R$ " plus the price. Failing that,
                                    // the first calendar's Price is used: ShowToClientValue "0" or
                                    // FinalPrice "0" shows the hide message, otherwise "R$ " plus
                                    // its FinalPrice. Comparisons are on exact text, so "0.00"
                                    // would show "R$ 0.00".
                                    if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                    {
                                        if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                            clinic.ClinicFullPrice = "Sob-Consulta";
                                        else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                    }

                                    else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                    {
                                        // The server-supplied message is shown as-is in place of a
                                        // numeric price.
                                        clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                    }

                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                    // The card keeps the raw item and the shared Schedule object,
                                    // which carry the data needed when the card is used.
                                    clinic.ProfessionalInfo = item;
                                    clinic.Schedule = ScheduleClinicTabbedPage;

                                    AllProfessionals.Add(clinic);
                                }
                                else if (item.ServiceCalendars.FirstOrDefault().ProviderProfessional == null)
                                {
                                    string ratingAvg = null;
                                    if (item.RatingAvg.Contains('.'))
                                    {
                                        ratingAvg = item.RatingAvg.Replace('.', ',');
                                    }
                                    if (ratingAvg != null)
                                    {
                                        clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                        clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                        clinic.AvaliationsIsVisible = true;
                                        clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                    }

                                    if (item.ServiceCalendars != null)
                                    {
                                        clinic.ServiceCalendars = item.ServiceCalendars;
                                        if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                        {
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.HasNotScheduleTime = false;
                                                clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                                clinic.HasScheduleTime = true;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = false;
                                            }
                                            else
                                            {
                                                clinic.HasScheduleTime = false;
                                                clinic.HasNotScheduleTime = false;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = true;
                                                clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                                clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                            }
                                        }
                                        else
                                        {
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.SchedulesIsVisible = true;
                                            clinic.ShowValueTextIsVisible = true;
                                            clinic.ShowPhoneIsVisible = false;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                    }
                                    else
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                    }

                                    if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                    {
                                        if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                            clinic.ClinicFullPrice = "Sob-Consulta";
                                        else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                    }

                                    else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                    {
                                        clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                    }

                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                    clinic.ProfessionalInfo = item;
                                    clinic.Schedule = ScheduleClinicTabbedPage;

                                    // Cards from this branch go into the same AllProfessionals
                                    // list as the provider branch.
                                    AllProfessionals.Add(clinic);
                                }
                            }
                            else if (item.ProfessionalServices.FirstOrDefault().Type == "exam")
                            {
                                // Same rating handling as for appointments: set only when
                                // RatingAvg contains a '.', converted with the current culture.
                                string ratingAvg = null;
                                if (item.RatingAvg.Contains('.'))
                                {
                                    ratingAvg = item.RatingAvg.Replace('.', ',');
                                }
                                if (ratingAvg != null)
                                {
                                    clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                    clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                    clinic.AvaliationsIsVisible = true;
                                    clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                }

                                // Without calendars the card keeps its default schedule flags and
                                // text, but the address, price and add steps below still run.
                                if (item.ServiceCalendars != null)
                                {
                                    clinic.ServiceCalendars = item.ServiceCalendars;
                                    if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                    {
                                        if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                        {
                                            clinic.HasNotScheduleTime = false;
                                            clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                            clinic.HasScheduleTime = true;
                                            clinic.ShowValueTextIsVisible = false;
                                            clinic.SchedulesIsVisible = false;
                                            clinic.ShowPhoneIsVisible = false;
                                        }
                                        else
                                        {
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.ShowValueTextIsVisible = false;
                                            clinic.SchedulesIsVisible = false;
                                            clinic.ShowPhoneIsVisible = true;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                        }
                                    }
                                    else
                                    {
                                        clinic.HasScheduleTime = false;
                                        clinic.HasNotScheduleTime = false;
                                        clinic.SchedulesIsVisible = true;
                                        clinic.ShowValueTextIsVisible = true;
                                        clinic.ShowPhoneIsVisible = false;
                                        clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                        if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                        {
                                            clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                        }
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                {
                                    clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                }
                                else
                                {
                                    clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                }

                                // Same price precedence as for appointments. When BillingPurpose
                                // is not "1" with a FinalPrice, this reaches the first calendar's
                                // Price.
                                if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                {
                                    if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                        clinic.ClinicFullPrice = "Sob-Consulta";
                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                }

                                else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                {
                                    clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                }

                                else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                clinic.ProfessionalInfo = item;
                                clinic.Schedule = ScheduleClinicTabbedPage;

                                // Exam cards join the same list as appointment cards, in server
                                // order.
                                AllProfessionals.Add(clinic);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is System.Net.WebException || ex is System.Net.Http.HttpRequestException)
            {

            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Title = "Alerta",
                    Message = ex.Message
                });
            }
            finally
            {
                // Runs on success and on failure alike, so the refresh indicator and the iOS
                // request flag are always restored.
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfAllProfessionalsIsRefreshing = false;
                    IsEnableWaitRequest = true;
                }
                else
                {
                    ListOfAllProfessionalsIsRefreshing = false;
                }
            }
        }

        /// <summary>
        /// Same flow as GetProfessionalInformationAsyncForAll, but requests OnlyWithSchedule = 1,
        /// fills Professionals with its own counters and footer, and marks isFirst false when
        /// finished. An optional dateTime string replaces ClinicDate before the request; every call
        /// in this class passes null.
        /// </summary>
        public async Task GetProfessionalInformationAsyncForOnline(int _page, bool fromPagination = false, string dateTime = null)
        {

            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfProfessionalsIsRefreshing = true;
                    IsEnableWaitRequest = false;
                }
                else
                {
                    ListOfProfessionalsIsRefreshing = true;
                }
                FooterProfessionalsNoResultsIsVisible = false;

                // When given, the string is parsed with the current culture. A bad value throws
                // and is reported by the general catch before any request is sent.
                if (dateTime != null)
                {
                    ClinicDate = Convert.ToDateTime(dateTime);
                }

                // OnlyWithSchedule = 1 is what separates this list from AllProfessionals. Every
                // other request field is built the same way as in the other fetch.
                var searchRequest = new SearchScheduleRequest { Description = string.Empty, OnlyWithSchedule = 1 };
                searchRequest.CityName = ScheduleClinicTabbedPage.City.Name;
                searchRequest.DateStart = ClinicDate.ToString("yyyy-MM-dd");
                searchRequest.ModalityId = ScheduleClinicTabbedPage.Payment.Id.ToString();
                searchRequest.ServiceId = _selectedExamProfessional.Id.ToString();
                searchRequest.State = ScheduleClinicTabbedPage.City.StateAcronym;
                searchRequest.Page = _page.ToString();
                searchRequest.Country = ScheduleClinicTabbedPage.City.CountryAcronym;
                searchRequest.DateEnd = ClinicDate.ToString("yyyy-MM-dd");

                // The response is handled the same way as in the other fetch: only Error == null
                // changes the list.
                var response = await UserServices.GetSearchSchedule(searchRequest);

                if (response.Error == null)
                {
                    // A fresh load clears Professionals and sets the current page to 1 from the
                    // response's TotalPages. Pagination loads keep both as they are.
                    if (!fromPagination)
                    {
                        Professionals.Clear();
                        ProfessionalTotalPage = response.Response.TotalPages;
                        ProfessionalCurrentPage = 1;
                    }

                    // Example: TotalPages 2 after a fresh load gives 1 < 2, so
                    // ProfessionalHasMorePage is true.
                    if (ProfessionalCurrentPage < ProfessionalTotalPage)
                    {
                        ProfessionalHasMorePage = true;
                    }
                    else
                    {
                        ProfessionalHasMorePage = false;
                    }

                    if (!response.Response.Items.Any())
                    {
                        FooterProfessionalsNoResultsIsVisible = true;
                    }

                    foreach (var item in response.Response.Items)
                    {
                        ClinicListItemViewModel clinic = new ClinicListItemViewModel(_navigationService, _eventAggregator);

                        clinic.ClinicImage = item.CardPresentation.PhotoPresentation;
                        clinic.ClinicImageIsVisible = true;
                        clinic.ClinicName = item.CardPresentation.Title;
                        clinic.NameAndLicense = item.CardPresentation.SubTitle1 + " " + item.CardPresentation.SubTitle2;
                        clinic.TypeSpecialities = item.CardPresentation.ServiceTitle;
                        clinic.Specialties = item.CardPresentation.Service;

                        // As in the other fetch, items with no service list are dropped, and an
                        // empty list throws when its first entry's Type is read.
                        if (item.ProfessionalServices != null)
                        {
                            if (item.ProfessionalServices.FirstOrDefault().Type == "appointment")
                            {
                                // Appointment items without calendars are skipped before any
                                // calendar is read.
                                if (item.ServiceCalendars == null || !item.ServiceCalendars.Any())
                                {
                                    continue;
                                }
                                // Unlike the other fetch, these two branches are separate ifs. The
                                // second one tests the opposite condition on the same first
                                // calendar.
                                if (item.ServiceCalendars.FirstOrDefault().ProviderProfessional != null)
                                {
                                    string ratingAvg = null;
                                    if (item.RatingAvg.Contains('.'))
                                    {
                                        ratingAvg = item.RatingAvg.Replace('.', ',');
                                    }
                                    if (ratingAvg != null)
                                    {
                                        clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                        clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                        clinic.AvaliationsIsVisible = true;
                                        clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                    }

                                    if (item.ServiceCalendars != null)
                                    {
                                        clinic.ServiceCalendars = item.ServiceCalendars;
                                        if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                        {
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.HasNotScheduleTime = false;
                                                clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                                clinic.HasScheduleTime = true;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = false;
                                            }
                                            else
                                            {
                                                clinic.HasScheduleTime = false;
                                                clinic.HasNotScheduleTime = false;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = true;
                                                clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                                clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                            }
                                        }
                                        else
                                        {
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.SchedulesIsVisible = true;
                                            clinic.ShowValueTextIsVisible = true;
                                            clinic.ShowPhoneIsVisible = false;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                    }
                                    else
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                    }

                                    if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                    {
                                        if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                            clinic.ClinicFullPrice = "Sob-Consulta";
                                        else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                    }

                                    else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                    {
                                        clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                    }

                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                    clinic.ProfessionalInfo = item;
                                    clinic.Schedule = ScheduleClinicTabbedPage;

                                    // Cards from this branch go into Professionals, not
                                    // AllProfessionals.
                                    Professionals.Add(clinic);
                                }
                                // Covers items whose first calendar has no ProviderProfessional,
                                // with the same mapping as the branch above.
                                if (item.ServiceCalendars.FirstOrDefault().ProviderProfessional == null)
                                {
                                    string ratingAvg = null;
                                    if (item.RatingAvg.Contains('.'))
                                    {
                                        ratingAvg = item.RatingAvg.Replace('.', ',');
                                    }
                                    if (ratingAvg != null)
                                    {
                                        clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                        clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                        clinic.AvaliationsIsVisible = true;
                                        clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                    }

                                    if (item.ServiceCalendars != null)
                                    {
                                        clinic.ServiceCalendars = item.ServiceCalendars;
                                        if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                        {
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.HasNotScheduleTime = false;
                                                clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                                clinic.HasScheduleTime = true;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = false;
                                            }
                                            else
                                            {
                                                clinic.HasScheduleTime = false;
                                                clinic.HasNotScheduleTime = false;
                                                clinic.ShowValueTextIsVisible = false;
                                                clinic.SchedulesIsVisible = false;
                                                clinic.ShowPhoneIsVisible = true;
                                                clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                                clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                            }
                                        }
                                        else
                                        {
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.SchedulesIsVisible = true;
                                            clinic.ShowValueTextIsVisible = true;
                                            clinic.ShowPhoneIsVisible = false;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                            {
                                                clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                    }
                                    else
                                    {
                                        clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                    }

                                    if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                    {
                                        if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                            clinic.ClinicFullPrice = "Sob-Consulta";
                                        else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                    }

                                    else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                    {
                                        clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                    }

                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                    clinic.ProfessionalInfo = item;
                                    clinic.Schedule = ScheduleClinicTabbedPage;

                                    Professionals.Add(clinic);
                                }
                            }
                            else if (item.ProfessionalServices.FirstOrDefault().Type == "exam")
                            {
                                string ratingAvg = null;
                                if (item.RatingAvg.Contains('.'))
                                {
                                    ratingAvg = item.RatingAvg.Replace('.', ',');
                                }
                                if (ratingAvg != null)
                                {
                                    clinic.RatingAvg = (float)Convert.ToDouble(ratingAvg);
                                    clinic.Avaliations = string.Format(" {0} avaliações", (float)Convert.ToDouble(item.RatingAmount));
                                    clinic.AvaliationsIsVisible = true;
                                    clinic.RatingAmount = (float)Convert.ToDouble(item.RatingAmount);
                                }

                                // Only the schedule block is guarded against missing calendars;
                                // the price fallback below still reads the first calendar.
                                if (item.ServiceCalendars != null)
                                {
                                    clinic.ServiceCalendars = item.ServiceCalendars;
                                    if (item.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0)
                                    {
                                        if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                        {
                                            clinic.HasNotScheduleTime = false;
                                            clinic.NextScheduleTimeText = Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek);
                                            clinic.HasScheduleTime = true;
                                            clinic.ShowValueTextIsVisible = false;
                                            clinic.SchedulesIsVisible = false;
                                            clinic.ShowPhoneIsVisible = false;
                                        }
                                        else
                                        {
                                            clinic.HasScheduleTime = false;
                                            clinic.HasNotScheduleTime = false;
                                            clinic.ShowValueTextIsVisible = false;
                                            clinic.SchedulesIsVisible = false;
                                            clinic.ShowPhoneIsVisible = true;
                                            clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                            clinic.NextScheduleTimeText = clinic.NextDaySchedule = clinic.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                                        }
                                    }
                                    else
                                    {
                                        clinic.HasScheduleTime = false;
                                        clinic.HasNotScheduleTime = false;
                                        clinic.SchedulesIsVisible = true;
                                        clinic.ShowValueTextIsVisible = true;
                                        clinic.ShowPhoneIsVisible = false;
                                        clinic.UuidServiceCalendar = item.ServiceCalendars.FirstOrDefault().Uuid;
                                        if (!string.IsNullOrEmpty(item.ServiceCalendars.FirstOrDefault().NextSchedule) == true && item.ServiceCalendars.FirstOrDefault().NextSchedule != "\"\"")
                                        {
                                            clinic.NextScheduleTimeText = "Próximo Horário: " + (Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).ToString("dd/MM/yyyy") + ", " + DayToString((int)Convert.ToDateTime(item.ServiceCalendars.FirstOrDefault().NextSchedule).DayOfWeek)).ToUpper();
                                        }
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(item?.Location?.StreetComplement?.Replace('"', ' ')))
                                {
                                    clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.StreetComplement + " - " + item?.Location?.CityName;
                                }
                                else
                                {
                                    clinic.ClinicAddress = item?.Location?.Street + ", " + item?.Location?.StreetNumber + " - " + item?.Location?.CityName;
                                }

                                if (item.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && item.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                                {
                                    if (item.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                                        clinic.ClinicFullPrice = "Sob-Consulta";
                                    else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ProfessionalServices.FirstOrDefault().FinalPrice);
                                }

                                else if (item.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" || item.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                                {
                                    clinic.ClinicFullPrice = item.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                                }

                                else clinic.ClinicFullPrice = string.Format("R$ {0}", item.ServiceCalendars.FirstOrDefault().Price.FinalPrice);

                                clinic.ProfessionalInfo = item;
                                clinic.Schedule = ScheduleClinicTabbedPage;

                                Professionals.Add(clinic);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is System.Net.WebException || ex is System.Net.Http.HttpRequestException)
            {

            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Title = "Alerta",
                    Message = ex.Message
                });
            }
            finally
            {
                // Besides resetting the refresh flags, this marks the first online load as done on
                // every platform.
                if (Device.RuntimePlatform == "iOS")
                {
                    ListOfProfessionalsIsRefreshing = false;
                    isFirst = false;
                    IsEnableWaitRequest = true;
                }
                else
                {
                    ListOfProfessionalsIsRefreshing = false;
                    isFirst = false;
                }
            }
        }

        /// <summary>
        /// Sent to CheckoutPage as "ProfessionalInfo" by TapAtHour.
        /// </summary>
        public ProfessionalInfo Professional { get => _professional; set => SetProperty(ref _professional, value, nameof(Professional)); }
        /// <summary>
        /// Read each time a request is built. Changing it alone does not reload anything; the
        /// callers start a fetch after setting it.
        /// </summary>
        public DateTime ClinicDate { get => _clinicDate; set => SetProperty(ref _clinicDate, value, nameof(ClinicDate)); }
        public DateTime DateNow { get => _dateNow; set => SetProperty(ref _dateNow, value, nameof(DateNow)); }
        public string WeekDayFull { get => _weekDayFull; set => SetProperty(ref _weekDayFull, value, nameof(WeekDayFull)); }
        /// <summary>
        /// Bound refresh indicators, one per list. Each is raised at the start of its fetch and
        /// lowered in that fetch's finally block.
        /// </summary>
        public bool ListOfAllProfessionalsIsRefreshing { get => _listOfAllProfessionalsIsRefreshing; set => SetProperty(ref _listOfAllProfessionalsIsRefreshing, value, nameof(ListOfAllProfessionalsIsRefreshing)); }
        public bool ListOfProfessionalsIsRefreshing { get => _listOfProfessionalsIsRefreshing; set => SetProperty(ref _listOfProfessionalsIsRefreshing, value, nameof(ListOfProfessionalsIsRefreshing)); }
        public bool FooterProfessionalsNoResultsIsVisible { get => _footerProfessionalsNoResultsIsVisible; set => SetProperty(ref _footerProfessionalsNoResultsIsVisible, value, nameof(FooterProfessionalsNoResultsIsVisible)); }
        public bool FooterAllProfessionalsNoResultsIsVisible { get => _footerAllProfessionalsNoResultsIsVisible; set => SetProperty(ref _footerAllProfessionalsNoResultsIsVisible, value, nameof(FooterAllProfessionalsNoResultsIsVisible)); }
        public bool StackFooterIsVisible { get => _stackFooterIsVisible; set => SetProperty(ref _stackFooterIsVisible, value, nameof(StackFooterIsVisible)); }
        public bool OnLineIsVisible { get => _onLineIsVisible; set => SetProperty(ref _onLineIsVisible, value, nameof(OnLineIsVisible)); }
        public bool AllIsVisible { get => _allIsVisible; set => SetProperty(ref _allIsVisible, value, nameof(AllIsVisible)); }
        public Color OnLineTextColor { get => _onLineTextColor; set => SetProperty(ref _onLineTextColor, value, nameof(OnLineTextColor)); }
        public Color AllTextColor { get => _allTextColor; set => SetProperty(ref _allTextColor, value, nameof(AllTextColor)); }
        /// <summary>
        /// Only toggled on iOS, where it is false for as long as a fetch is running.
        /// </summary>
        public bool IsEnableWaitRequest { get => _isEnableWaitRequest; set => SetProperty(ref _isEnableWaitRequest, value, nameof(IsEnableWaitRequest)); }

        /// <summary>
        /// Maps a DayOfWeek number to a short Portuguese day name, from 0 for Sunday to 6 for
        /// Saturday. Any other number gives empty text. It is used for the next-schedule text on
        /// the cards.
        /// </summary>
        public static string DayToString(int number)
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
        /// Same mapping as DayToString, but weekdays get the full "-feira" form; Sunday and
        /// Saturday stay the same. The result feeds WeekDayFull.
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
        /// Sets the date and weekday, resets both pagers to 0, then reloads the online list and
        /// afterwards the full list, one after the other, whichever tab is visible. It is async
        /// void, so callers cannot await it. Exceptions inside the two fetches are caught by those
        /// methods themselves.
        /// </summary>
        public async void GoToThisDay(DateTime dateTime)
        {
            ClinicDate = dateTime;
            WeekDayFull = DayToStringFull((int)dateTime.DayOfWeek);
            AllProfessionalCurrentPage = 0;
            AllProfessionalTotalPage = 0;
            ProfessionalCurrentPage = 0;
            ProfessionalTotalPage = 0;
            await GetProfessionalInformationAsyncForOnline(ProfessionalCurrentPage, false, null);
            await GetProfessionalInformationAsyncForAll(AllProfessionalCurrentPage, false);
        }

        /// <summary>
        /// Moves ClinicDate forward one day with no upper limit and reloads only the online list
        /// from page 0. AllProfessionals keeps the earlier day's items until it is next loaded.
        /// </summary>
        public ICommand TapGoNextDay
        {
            get
            {
                return new Command(async () =>
                {
                    ClinicDate = ClinicDate.AddDays(1);
                    WeekDayFull = DayToStringFull((int)ClinicDate.DayOfWeek);
                    ProfessionalCurrentPage = 0;
                    ProfessionalTotalPage = 0;
                    await GetProfessionalInformationAsyncForOnline(ProfessionalCurrentPage, false, null);
                });
            }
        }

        /// <summary>
        /// Goes back one day only while ClinicDate is after today's date, which stops the date from
        /// going before today. For example, if ClinicDate is already today, tapping does nothing.
        /// Only the online list is reloaded.
        /// </summary>
        public ICommand TapGoBackDay
        {
            get
            {
                return new Command(async () =>
                {
                    if (ClinicDate.Date > DateTime.Now.Date)
                    {
                        ClinicDate = ClinicDate.AddDays(-1);
                        WeekDayFull = DayToStringFull((int)ClinicDate.DayOfWeek);
                        ProfessionalCurrentPage = 0;
                        ProfessionalTotalPage = 0;
                        await GetProfessionalInformationAsyncForOnline(ProfessionalCurrentPage, false, null);
                    }
                });
            }
        }

        /// <summary>
        /// The command parameter must be a ScheduleDuration, otherwise the cast throws. Clearing
        /// destiny before navigating keeps CheckDestiny from redirecting later. CheckoutPage is
        /// reached by a relative path, and the call is not awaited.
        /// </summary>
        public ICommand TapAtHour
        {
            get
            {
                return new Command((value) =>
                {
                    ScheduleDuration calendar = (ScheduleDuration)value;
                    var param = new NavigationParameters
                    {
                        { "SelectedDate", ClinicDate },
                        { "ProfessionalInfo", Professional },
                        { "SelectedSearch" , _selectedSearch },
                        { "PaymentModeSelected" , _paymentMode },
                        { "ExamSelected" , _selectedExam },
                        { "Schedule" , ScheduleClinicTabbedPage },
                        { "ScheduleDuration" , calendar }
                    };
                    destiny = false;
                    _navigationService.NavigateAsync("CheckoutPage", param);
                });
            }
        }

        /// <summary>
        /// Does nothing when the online list is already shown. Otherwise it swaps the visibility
        /// flags and label colours and reloads that list from page 0.
        /// </summary>
        public ICommand TapOnLine
        {
            get
            {
                return new Command(async () =>
                {
                    if (!OnLineIsVisible)
                    {
                        OnLineIsVisible = true;
                        AllIsVisible = false;
                        OnLineTextColor = Color.FromHex("#6A6A6A");
                        AllTextColor = Color.FromHex("#C5C5C5");
                        ProfessionalCurrentPage = 0;
                        ProfessionalTotalPage = 0;
                        await GetProfessionalInformationAsyncForOnline(ProfessionalCurrentPage, false, null);
                    }
                });
            }
        }

        /// <summary>
        /// Mirror of TapOnLine for the full list. It does nothing if that list is already shown,
        /// otherwise it reloads AllProfessionals from page 0.
        /// </summary>
        public ICommand TapAll
        {
            get
            {
                return new Command(async () =>
                {
                    if (!AllIsVisible)
                    {
                        OnLineIsVisible = false;
                        AllIsVisible = true;
                        OnLineTextColor = Color.FromHex("#C5C5C5");
                        AllTextColor = Color.FromHex("#6A6A6A");
                        AllProfessionalCurrentPage = 0;
                        AllProfessionalTotalPage = 0;
                        await GetProfessionalInformationAsyncForAll(AllProfessionalCurrentPage, false);
                    }
                });
            }
        }

        /// <summary>
        /// Adds a "Page" marker and the current Schedule to the parameters Prism hands to the page
        /// being navigated to.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add("Page", "ClinicsTabbedPage");
            parameters.Add("Schedule", ScheduleClinicTabbedPage);
        }

        /// <summary>
        /// Setup runs only for NavigationMode.New. Returning to this page by going back keeps the
        /// existing lists and date and starts no fetch.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // A fresh Schedule is used unless a "Schedule" parameter replaces it below.
                // Requests need its City and Payment to be set.
                ScheduleClinicTabbedPage = new Schedule();
                
                if (parameters.ContainsKey("SelectedSearch"))
                {
                    // ToString requires the parameter value to be non-null; a null value throws
                    // here.
                    _selectedSearch = parameters["SelectedSearch"].ToString();
                }

                if (parameters.ContainsKey("ExamSelected"))
                {
                    _selectedExam = parameters["ExamSelected"] as DalvaRio.Models.Exam;
                    // Reading Name on the next line requires this cast to succeed. If the
                    // "ExamSelected" object is not a ProfessionalServices, the field is null and
                    // the check throws.
                    _selectedExamProfessional = parameters["ExamSelected"] as ProfessionalServices;
                    if (!string.IsNullOrEmpty(_selectedExamProfessional.Name))
                    {
                        Title = _selectedExamProfessional.Name;
                    }
                }

                if (parameters.ContainsKey("Schedule"))
                {
                    ScheduleClinicTabbedPage = parameters["Schedule"] as Schedule;
                }

                // CheckTabSelected is async void and is not awaited, so it runs until its first
                // await and then this method continues to set the weekday label while the request
                // is in flight.
                CheckTabSelected();
                WeekDayFull = DayToStringFull((int)ClinicDate.DayOfWeek);
            }
        }

        /// <summary>
        /// Loads the online list from page 0. If it comes back empty and the full list is not
        /// already shown, it switches the tab flags and colours and loads AllProfessionals as well.
        /// For example, zero online results on first open leaves the full list showing.
        /// </summary>
        public async void CheckTabSelected()
        {
            ProfessionalCurrentPage = 0;
            ProfessionalTotalPage = 0;
            await GetProfessionalInformationAsyncForOnline(ProfessionalCurrentPage, false, null);
            if (!Professionals.Any() && !AllIsVisible)
            {
                OnLineIsVisible = false;
                AllIsVisible = true;
                OnLineTextColor = Color.FromHex("#C5C5C5");
                AllTextColor = Color.FromHex("#6A6A6A");
                AllProfessionalCurrentPage = 0;
                AllProfessionalTotalPage = 0;
                await GetProfessionalInformationAsyncForAll(AllProfessionalCurrentPage, false);
            }
        }
        /// <summary>
        /// Left empty; all setup for this page happens in OnNavigatedTo.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

    }
}
