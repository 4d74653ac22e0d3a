/*
 * Backs a search screen with two tabs, one listing professionals and one listing clinics, each
 * filled from a paged search call and turned into ClinicListItemViewModel cards. Tapping a card
 * starts a picker chain carried over MessagingCenter. SelectedClinicItem publishes payment
 * choices, GetSelectedHealthOperatorServiceAsync resolves the chosen payment and
 * GetProfessionalServices publishes service names. GetSelectedProfessionalServiceAsync then looks
 * up the matching schedule and sends the finished card under "ExecuteItem". The steps share state
 * through static fields, so they only work when called in that order, and both loaders update the
 * footer and refresh flags that the page binds to.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Utils;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Page bindings read the visibility, color, footer and refresh properties at the end of the
    /// class, and the two commands switch tabs by changing those properties.
    /// </summary>
    public class SearchClinicsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// TempItem, _selectedPayment, TempSelectedPayment and _listOfSchedules are filled one
        /// after another by the picker chain. Because they are static, every instance of this view
        /// model shares them, and each step reads what the previous step stored.
        /// </summary>
        private static ClinicListItemViewModel TempItem;
        private static HealthOperator _selectedPayment;
        private static Services _selectedService;
        private static string TempSelectedPayment;
        private static List<ProfessionalInfo> _listOfSchedules;
        private INavigationService _navigationService;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// The first trio tracks paging for the professionals tab and the second trio for the
        /// clinics tab; within this class only the matching loader writes them.
        /// </summary>
        public bool HasMorePage;
        public int CurrentPage;
        public int TotalPage;
        public bool HasMorePageClinics;
        public int CurrentPageClinics;
        public int TotalPageClinics;
        /// <summary>
        /// The initial values show the professionals tab as selected, with the same two colors that
        /// TapProfessionals sets, and the spinner on until the first load finishes.
        /// </summary>
        private bool _professionalsIsVisible = true;
        private bool _professionalsAreRefresing = true;
        private bool _clinicsIsVisible = false;
        private bool _footerNoResultsIsVisible = false;
        private bool _clinicFooterNoResultsIsVisible = false;
        private Color _professionalsTextColor = Color.FromHex("#6A6A6A");
        private Color _clinicsTextColor = Color.FromHex("#C5C5C5");

        /// <summary>
        /// These are the lists the two tabs bind to; the loaders clear them on a fresh search and
        /// add to them on a paged one.
        /// </summary>
        public ObservableCollection<ClinicListItemViewModel> AllProfessionals { get; set; }
        public ObservableCollection<ClinicListItemViewModel> AllClinics { get; set; }
        public ObservableCollection<string> UuidClinics { get; set; }

        /// <summary>
        /// The first professional search starts here without being awaited, so the constructor
        /// returns before any results arrive.
        /// </summary>
        public SearchClinicsPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            AllProfessionals = new ObservableCollection<ClinicListItemViewModel>();
            AllClinics = new ObservableCollection<ClinicListItemViewModel>();
            UuidClinics = new ObservableCollection<string>();
            // _listOfSchedules is static, so creating another instance also replaces the list that
            // any earlier instance was using.
            _listOfSchedules = new List<ProfessionalInfo>();

            // CurrentPage is still 0 at this point, so the request asks for page "0", and this is
            // a fresh load that clears the list.
            LoadDataAsyncProfessional(CurrentPage, false);
        }

        /// <summary>
        /// Fetches one page of professionals that have schedules and turns each result into a card
        /// in AllProfessionals. When fromPagination is false, the list is replaced and the paging
        /// counters are reset. When it is true, the new results are appended and the counters are
        /// left untouched.
        /// </summary>
        public async Task LoadDataAsyncProfessional(int _page, bool fromPagination = false, string query = "")
        {
            // When offline, the user gets an alert, the footer is shown and the existing list
            // stays as it is.
            if (InternetInfo.HasInternet())
            {
                try
                {
                    ProfessionalsAreRefreshing = true;
                    // The query text is sent as Description, and the page number travels as a
                    // string.
                    var response = await UserServices.GetSearchProfessional(new SearchScheduleRequest()
                    {
                        AllHealthOperators = "1",
                        Description = query,
                        Page = _page.ToString(),
                        OnlyWithSchedule = 1,
                    });

                    if (response.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // Only a fresh search resets the counters: TotalPage comes from the
                            // response and CurrentPage becomes 1.
                            AllProfessionals.Clear();
                            TotalPage = response.Response.TotalPages;
                            CurrentPage = 1;
                        }
                        // Example: if TotalPages is 3 after a fresh load, then 1 < 3 and
                        // HasMorePage is true; if TotalPages is 1, HasMorePage is false.
                        if (CurrentPage < TotalPage)
                            HasMorePage = true;
                        else
                            HasMorePage = false;

                        if (response.Response.Items.Any())
                        {
                            foreach (var item in response.Response.Items)
                            {
                                // Null address parts become empty text when concatenated, so an
                                // item with no Location still gets the separators ", " and " - "
                                // with nothing between them.
                                var clinicListItemViewModel = new ClinicListItemViewModel(_navigationService, _eventAggregator)
                                {
                                    ProfId = item.Id,
                                    UuidServiceProvider = item.Uuid,
                                    ClinicAddress = item?.Location?.Street
                                              + ", "
                                              + item?.Location?.StreetNumber
                                              + " - "
                                              + item.Location?.Neighborhood
                                              + ", "
                                              + item.Location?.CityName
                                              + " - "
                                              + item.Location?.StateIdAlternative
                                              ,
                                    ClinicImage = item.PhotoPresentation,
                                    ServiceCalendars = item.ServiceCalendars,
                                    ProfessionalInfo = item,
                                    ProfessionalName = item.CardPresentation.SubTitle1,
                                    ClinicDocument = item.CardPresentation.SubTitle2,
                                    ProfessionalImageIsVisible = true
                                };
                                // If building any card throws, the loop stops there. Cards already
                                // added stay in the list, and the exception is caught without a
                                // message.
                                AllProfessionals.Add(clinicListItemViewModel);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This runs after success, an error response or an exception alike, so the
                    // footer always reflects the list's final size and the spinner is turned off.
                    if (AllProfessionals.Count == 0)
                        FooterNoResultsIsVisible = true;
                    else
                        FooterNoResultsIsVisible = false;

                    ProfessionalsAreRefreshing = false;
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                FooterNoResultsIsVisible = true;
            }
        }

        /// <summary>
        /// Mirrors LoadDataAsyncProfessional for the clinics tab, with its own list, counters and
        /// footer. The cards differ: they show the business name, a technical-manager line and both
        /// image flags.
        /// </summary>
        public async Task LoadDataAsyncClinic(int _page, bool fromPagination = false, string query = "")
        {
            if (InternetInfo.HasInternet())
            {
                try
                {
                    // Both loaders drive the same refresh flag, so whichever load finishes first
                    // turns the spinner off.
                    ProfessionalsAreRefreshing = true;
                    var response = await UserServices.GetSearchBussiness(new SearchScheduleRequest()
                    {
                        AllHealthOperators = "1",
                        Description = query,
                        Page = _page.ToString(),
                        OnlyWithSchedule = 1
                    });

                    if (response.Error == null)
                    {
                        if (!fromPagination)
                        {
                            AllClinics.Clear();
                            TotalPageClinics = response.Response.TotalPages;
                            CurrentPageClinics = 1;
                        }
                        // Uses the same rule as the professionals tab: with 1 clinic page in
                        // total, HasMorePageClinics is false.
                        if (CurrentPageClinics < TotalPageClinics)
                            HasMorePageClinics = true;
                        else
                            HasMorePageClinics = false;

                        if (response.Response.Items.Any())
                        {
                            foreach (var item in response.Response.Items)
                            {
                                // ClinicDocument puts the technical manager and the licence text
                                // on two lines, split by "\n".
                                var clinicListItemViewModel = new ClinicListItemViewModel(_navigationService, _eventAggregator)
                                {
                                    ProfId = item.Id,
                                    UuidServiceProvider = item.Uuid,
                                    ClinicAddress = item?.Location?.Street
                                              + ", "
                                              + item?.Location?.StreetNumber
                                              + " - "
                                              + item.Location?.Neighborhood
                                              + ", "
                                              + item.Location?.CityName
                                              + " - "
                                              + item.Location?.StateIdAlternative
                                              ,
                                    ClinicImage = item.PhotoPresentation,
                                    ProfessionalInfo = item,
                                    ClinicDocument = "Resp. Técnico: " + item.TechnicalManager + "\n" +
                                        item.Licence,
                                    ProfessionalImageIsVisible = true,
                                    ClinicName = item.BusinessName,
                                    ClinicImageIsVisible = true
                                };
                                AllClinics.Add(clinicListItemViewModel);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // An empty clinic list shows the clinics footer, whatever caused the
                    // emptiness.
                    if (AllClinics.Count == 0)
                        ClinicFooterNoResultsIsVisible = true;
                    else
                        ClinicFooterNoResultsIsVisible = false;

                    ProfessionalsAreRefreshing = false;
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                ClinicFooterNoResultsIsVisible = true;
            }

        }

        /// <summary>
        /// Reading this property creates a new Command each time. Running it shows the
        /// professionals tab and gives it the darker label color.
        /// </summary>
        public ICommand TapProfessionals => new Command(() =>
        {
            ProfessionalsIsVisible = true;
            ClinicsIsVisible = false;

            ProfessionalsTextColor = Color.FromHex("#6A6A6A");
            ClinicsTextColor = Color.FromHex("#C5C5C5");
        });

        /// <summary>
        /// Shows the clinics tab and swaps the two label colors.
        /// </summary>
        public ICommand TapClinics => new Command(() =>
        {
            ClinicsIsVisible = true;
            ProfessionalsIsVisible = false;

            ClinicsTextColor = Color.FromHex("#6A6A6A");
            ProfessionalsTextColor = Color.FromHex("#C5C5C5");

            // Clinics load on demand, only while AllClinics is empty, so switching tabs back and
            // forth does not search again once results exist.
            if (!AllClinics.Any())
            {
                // The call is not awaited, and CurrentPageClinics is 0 on the first load, so page
                // "0" is requested.
                LoadDataAsyncClinic(CurrentPageClinics);
            }
        });

        /// <summary>
        /// First step of the picker chain: remembers the tapped card and publishes its payment
        /// options as a list of display strings.
        /// </summary>
        public void SelectedClinicItem(ClinicListItemViewModel _item)
        {
            TempItem = null;
            TempItem = _item;

            var pikerResources = new List<string>();
            pikerResources.Clear();

            // Operators are sorted by Name only for the picker. An operator with agreements
            // contributes each agreement's FullName in place of its own Name.
            foreach (var item in _item.ProfessionalInfo.HealthOperators.OrderBy(x => x.Name).ToList())
            {
                if (item.AgreementHealth.Any())
                {
                    foreach (var healthOperator in item.AgreementHealth)
                    {
                        pikerResources.Add(healthOperator.FullName);
                    }
                }
                else
                {
                    pikerResources.Add(item.Name);
                }
            }
            // The list itself is the MessagingCenter sender, and nothing is sent when the card has
            // no operators.
            if (pikerResources.Any())
                MessagingCenter.Send<object>(pikerResources, "pikerHealthOperator");
        }

        /// <summary>
        /// Second step: maps the picked display text back to a payment and then fetches services
        /// for it. Despite the name, it runs synchronously up to the GetProfessionalServices call.
        /// </summary>
        public void GetSelectedHealthOperatorServiceAsync(string selectedHealthOperator)
        {
            // Matching walks TempItem's operators in their stored order, not the sorted picker
            // order. The first operator whose agreement FullName or own Name equals the text wins.
            foreach (var item in TempItem.ProfessionalInfo.HealthOperators)
            {
                if (item.AgreementHealth.Any())
                {
                    if (item.AgreementHealth.FirstOrDefault(arg => arg.FullName == selectedHealthOperator) != null)
                    {
                        var tempUuid = item.AgreementHealth.FirstOrDefault(arg => arg.FullName == selectedHealthOperator).Uuid;
                        // This copies the operator with only the chosen agreement, leaving the
                        // provider's ProfessionalInfo untouched, so GetProfessionalServices and
                        // the booking item can read the choice with FirstOrDefault.
                        var payment = new HealthOperator { Name = item.Name, Uuid = item.Uuid };
                        // The agreement is looked up again by the Uuid of the first FullName
                        // match, so with duplicate FullNames the first one is kept.
                        payment.AgreementHealth.Add(item.AgreementHealth.FirstOrDefault(arg => arg.Uuid == tempUuid));
                        _selectedPayment = payment;
                        break;
                    }
                }
                else if (item.Name == selectedHealthOperator)
                {
                    // An operator without agreements is used as is, with no copy made.
                    _selectedPayment = item;
                    break;
                }
            }
            // If nothing matched, _selectedPayment keeps whatever value it held before this call.
            GetProfessionalServices();
        }

        /// <summary>
        /// Third step: searches today's schedules for the chosen card and payment, stores them in
        /// _listOfSchedules and publishes one service name per schedule entry.
        /// </summary>
        public async void GetProfessionalServices()
        {
            var services = new List<string>();

            if (_selectedPayment.AgreementHealth.Any())
            {
                // This relies on GetSelectedHealthOperatorServiceAsync keeping only the picked
                // agreement. The first agreement is the one the user picked, and its Uuid becomes the modality
                // sent in both schedule searches.
                TempSelectedPayment = _selectedPayment.AgreementHealth.FirstOrDefault().Uuid;
            }
            else
            {
                // With no agreements, the operator's own Uuid is sent as the modality.
                TempSelectedPayment = _selectedPayment.Uuid;
            }

            var request = new SearchScheduleRequest();
            // On the professionals tab the search is narrowed to the professional of the card's
            // first service calendar; on the clinics tab that filter is left out.
            if (ProfessionalsIsVisible == true)
            {
                // DateStart and DateEnd are both today's local date in "yyyy-MM-dd" form, so only
                // one day is searched, and the page is fixed at "0".
                request = new SearchScheduleRequest()
                {
                    OnlyWithSchedule = 1,
                    CityName = TempItem.ProfessionalInfo.Location.CityName,
                    DateStart = DateTime.Now.ToString("yyyy-MM-dd"),
                    UuidProvider = TempItem.UuidServiceProvider,
                    State = TempItem.ProfessionalInfo.Location.StateIdAlternative,
                    Page = 0.ToString(),
                    Country = TempItem.ProfessionalInfo.Location.CountryIdAlternative,
                    ModalityId = TempSelectedPayment,
                    DateEnd = DateTime.Now.ToString("yyyy-MM-dd"),
                    UuidProviderProfessional = TempItem.ServiceCalendars.FirstOrDefault().ProviderProfessional.Uuid
                };
            }
            else
            {
                request = new SearchScheduleRequest()
                {
                    OnlyWithSchedule = 1,
                    CityName = TempItem.ProfessionalInfo.Location.CityName,
                    DateStart = DateTime.Now.ToString("yyyy-MM-dd"),
                    UuidProvider = TempItem.UuidServiceProvider,
                    State = TempItem.ProfessionalInfo.Location.StateIdAlternative,
                    Page = 0.ToString(),
                    Country = TempItem.ProfessionalInfo.Location.CountryIdAlternative,
                    ModalityId = TempSelectedPayment,
                    DateEnd = DateTime.Now.ToString("yyyy-MM-dd"),
                };
            }

            // The old schedules are cleared first, so a failed or empty response leaves the list
            // empty and leads to the alert below.
            _listOfSchedules.Clear();
            UserDialogs.Instance.ShowLoading();

            // The loading overlay stays visible while this awaited call runs.
            var response = await UserServices.GetSearchSchedule(request);

            if (response.Error == null && response.Response.Items != null &&
                response.Response.Items.Any())
            {
                _listOfSchedules = response.Response.Items;
            }

            UserDialogs.Instance.HideLoading();
            services.Clear();
            // Each schedule entry contributes the Name of its first professional service, so two
            // entries with the same service name show up twice in the picker.
            foreach (var item in _listOfSchedules)
            {
                services.Add(item.ProfessionalServices.FirstOrDefault().Name);
            }

            // The names go out under "pikerService"; when there are none, an alert says no service
            // was found for this payment method.
            if (services.Any())
            {
                MessagingCenter.Send<object>(services, "pikerService");
            }
            else
            {
                UserDialogs.Instance.Alert("Nenhum serviço encontrado para este método de pagamento");
            }
        }

        /// <summary>
        /// Final step: finds the schedule entry for the picked service on the tapped card, searches
        /// again for that service performer and sends a filled card under "ExecuteItem".
        /// </summary>
        public async void GetSelectedProfessionalServiceAsync(string selectedService)
        {
            UserDialogs.Instance.ShowLoading();

            // The card is created before the search, so it is sent empty when nothing matches or
            // the search returns no items.
            var item = new ClinicListItemViewModel(_navigationService, _eventAggregator);
            foreach (var professionalInfo in _listOfSchedules)
            {
                // An entry must match both the picked service name and the tapped card's ProfId;
                // other entries with the same service name are skipped.
                if (professionalInfo.ProfessionalServices.FirstOrDefault().Name == selectedService)
                {
                    if (TempItem.ProfId == professionalInfo.Id)
                    {
                        // This search is narrowed by the chosen service performer in place of a
                        // professional, with the same one-day window and modality as before.
                        var response = await UserServices.GetSearchSchedule(new SearchScheduleRequest()
                        {
                            OnlyWithSchedule = 1,
                            CityName = TempItem.ProfessionalInfo.Location.CityName,
                            DateStart = DateTime.Now.ToString("yyyy-MM-dd"),
                            State = TempItem.ProfessionalInfo.Location.StateIdAlternative,
                            Page = 0.ToString(),
                            Country = TempItem.ProfessionalInfo.Location.CountryIdAlternative,
                            DateEnd = DateTime.Now.ToString("yyyy-MM-dd"),
                            ModalityId = TempSelectedPayment,
                            UuidProvider = TempItem.UuidServiceProvider,
                            UuidProfessionalServicePerformer = professionalInfo.ProfessionalServices.FirstOrDefault().UuidProfessionalServicePerformer
                        });

                        if (response.Error == null && response?.Response?.Items != null &&
                            response.Response.Items.Any())
                        {
                            // The card carries only the chosen payment: an agreement becomes an
                            // operator named by its FullName with that one agreement, and a plain
                            // operator is copied by Name and Uuid.
                            var healthOp = new HealthOperator();
                            if (_selectedPayment.AgreementHealth.Any())
                            {
                                healthOp.Name = _selectedPayment.AgreementHealth.FirstOrDefault().FullName;
                                healthOp.Uuid = _selectedPayment.AgreementHealth.FirstOrDefault().Uuid;
                                healthOp.AgreementHealth.Add(_selectedPayment.AgreementHealth.FirstOrDefault());
                            }
                            else
                            {
                                healthOp.Name = _selectedPayment.Name;
                                healthOp.Uuid = _selectedPayment.Uuid;
                            }
                            // The operators of the first result are replaced by that single
                            // payment, so whatever reads this card sees only the user's choice.
                            response.Response.Items.FirstOrDefault().HealthOperators.Clear();
                            response.Response.Items.FirstOrDefault().HealthOperators.Add(healthOp);

                            // The address is built the same way as in the loaders, so missing
                            // parts leave only the separators.
                            item.ClinicAddress = response.Response.Items.FirstOrDefault()?.Location?.Street
                                         + ", "
                                         + response.Response.Items.FirstOrDefault()?.Location?.StreetNumber
                                         + " - "
                                         + response.Response.Items.FirstOrDefault().Location?.Neighborhood
                                         + ", "
                                         + response.Response.Items.FirstOrDefault().Location?.CityName
                                         + " - "
                                         + response.Response.Items.FirstOrDefault().Location?.StateIdAlternative
                                         ;
                            item.ClinicImage = response.Response.Items.FirstOrDefault().PhotoPresentation;
                            item.ServiceCalendars = response.Response.Items.FirstOrDefault().ServiceCalendars;
                            item.ProfessionalInfo = response.Response.Items.FirstOrDefault();

                            // Indentificação se é consulta ou exame
                            if (response.Response.Items.FirstOrDefault().ProfessionalServices.FirstOrDefault().Type == "appointment"
                                    && response.Response.Items.FirstOrDefault().ServiceCalendars.FirstOrDefault().ProviderProfessional == null)
                            {
                                item.ClinicName = response.Response.Items.FirstOrDefault().BusinessName;
                                item.ClinicDocument = "Resp. Técnico: " + response.Response.Items.FirstOrDefault().TechnicalManager + "\n" +
                                                response.Response.Items.FirstOrDefault().Licence;
                                item.ClinicImageIsVisible = true;
                            }
                            // This check starts a separate if/else-if chain. An appointment whose
                            // first calendar has no professional is handled only by the block
                            // above, while one with a professional gets the card's subtitles here.
                            if (response.Response.Items.FirstOrDefault().ProfessionalServices.FirstOrDefault().Type == "appointment"
                                    && response.Response.Items.FirstOrDefault().ServiceCalendars.FirstOrDefault().ProviderProfessional != null)
                            {
                                item.ProfessionalName = response.Response.Items.FirstOrDefault().CardPresentation.SubTitle1;
                                item.ClinicDocument = response.Response.Items.FirstOrDefault().CardPresentation.SubTitle2;
                                item.ProfessionalImageIsVisible = true;
                            }
                            else if (response.Response.Items.FirstOrDefault().ProfessionalServices.FirstOrDefault().Type == "exam")
                            {
                                item.ClinicName = response.Response.Items.FirstOrDefault().BusinessName;
                                item.ClinicDocument = "Resp. Técnico: " + response.Response.Items.FirstOrDefault().TechnicalManager + "\n" +
                                                    response.Response.Items.FirstOrDefault().Licence;
                                item.ClinicImageIsVisible = true;
                            }
                        }
                        // The loop stops at the first entry that matches both name and ProfId,
                        // whether or not the second search returned items.
                        break;
                    }
                }
            }
            UserDialogs.Instance.HideLoading();
            // The card itself is the sender of the "ExecuteItem" message.
            MessagingCenter.Send<object>(item, "ExecuteItem");
        }

        /// <summary>
        /// Each property below stores its value through the base class SetProperty, which lets
        /// bindings on the page follow the change.
        /// </summary>
        public bool ProfessionalsIsVisible
        {
            get
            {
                return _professionalsIsVisible;
            }
            set
            {
                SetProperty(ref _professionalsIsVisible, value);
            }
        }

        /// <summary>
        /// Both loaders share this flag, and it starts as true until the first load's finally block
        /// clears it.
        /// </summary>
        public bool ProfessionalsAreRefreshing
        {
            get
            {
                return _professionalsAreRefresing;
            }
            set
            {
                SetProperty(ref _professionalsAreRefresing, value);
            }
        }

        public bool ClinicsIsVisible
        {
            get
            {
                return _clinicsIsVisible;
            }
            set
            {
                SetProperty(ref _clinicsIsVisible, value);
            }
        }

        public Color ProfessionalsTextColor
        {
            get
            {
                return _professionalsTextColor;
            }
            set
            {
                SetProperty(ref _professionalsTextColor, value);
            }
        }

        public Color ClinicsTextColor
        {
            get
            {
                return _clinicsTextColor;
            }
            set
            {
                SetProperty(ref _clinicsTextColor, value);
            }
        }

        /// <summary>
        /// The professionals loader sets this when the list ends up empty or when the device is
        /// offline.
        /// </summary>
        public bool FooterNoResultsIsVisible
        {
            get
            {
                return _footerNoResultsIsVisible;
            }
            set
            {
                SetProperty(ref _footerNoResultsIsVisible, value);
            }
        }

        /// <summary>
        /// The clinics loader sets this in the same two cases for the clinics list.
        /// </summary>
        public bool ClinicFooterNoResultsIsVisible
        {
            get
            {
                return _clinicFooterNoResultsIsVisible;
            }
            set
            {
                SetProperty(ref _clinicFooterNoResultsIsVisible, value);
            }
        }
    }
}
