/*
 * Backs the screen where a user confirms a booking built up on earlier screens. OnNavigatedTo
 * gathers the schedule, time slot, date and any chosen people from navigation parameters, then
 * calls LoadInformation, which fills the address, date text, provider name, price and people list
 * from that state. TapAgendar turns the same state into a ScheduleRequest, sends it with the login
 * token and, on success, moves to CheckoutPage3. TapEditPerson hands the person list to the
 * selection page, whose answer comes back through OnNavigatedTo, and OnNavigatedFrom passes the
 * schedule on to the next page shown.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class CheckoutPageViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        /// <summary>
        /// People booked together in one request; their count multiplies the shown price and sets
        /// ListViewHeight.
        /// </summary>
        private ObservableCollection<Person> _selectedPeople;

        public string _selectedSearch { get; set; } //Value from Search Screen
        public Exam _selectedExam { get; set; } //Value from Search Screen
        public PaymentMode _paymentMode { get; set; } //Value from Insurance Selection Screen
        public string PersonListRaw;

        private string _selectedPaymentMode;
        /// <summary>
        /// Set only from the Schedule parameter; LoadInformation and TapAgendar read through it
        /// without null checks, so it must arrive before the first OnNavigatedTo finishes.
        /// </summary>
        private Schedule _schedule { get; set; } //Value from Schedule Screen
        private DateTime? _selectedDate;
        private string _dataText;
        private string _weekDay;
        private string _queryPrice;
        private string _discount;
        private string _neigborhood;
        private string _title = "Confirme o agendamento";
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        private string _address;
        private ImageSource _userImage = "DefaultImageProfile.png";
        private string _professionalImage;
        private string _waitingMessage;
        private bool _hasPaymentMode;
        /// <summary>
        /// Starts true, so unless the user turns it off the request sends AllowAccessPPS as "1".
        /// </summary>
        private bool _permissionSwitch = true;
        private bool _havePrice;
        private bool _commandCreditCardIsEnable = true;
        private bool _commandCashPaymentIsEnable = true;

        /// <summary>
        /// Esta variavel deve ser utilizada para tratar o preenchimento da tela
        /// </summary>
        private bool _isFitting;
        private string _professionalName;
        private string _userName;
        private string _userNasc;
        /// <summary>
        /// It also ends up holding the last selected entry when a PersonList returns, and any
        /// non-null value stops LoadInformation from resetting SelectedPeople to the logged-in
        /// user.
        /// </summary>
        private Person _person { get; set; } //Returning Selected Person from Selected People List Screen from Schedule, Init Is Null
        private string _professionalCRM;

        public ProfessionalInfo _professionalInfo;

        /// <summary>
        /// Its StartTime is an hours:minutes string split on ':' and feeds both the date text and
        /// the booking time.
        /// </summary>
        private ScheduleDuration _scheduleDuration { get; set; } //Value from Schedule Screen

        int _listViewHeight;

        /// <summary>
        /// Created in the constructor but separate from _personList, which is the list the person
        /// selection round trip uses.
        /// </summary>
        public ObservableCollection<Person> PersonList;

        /// <summary>
        /// Seeded on first use by TapEditPerson and replaced whenever a PersonList parameter comes
        /// back; it keeps every person with a Selected flag, while SelectedPeople holds only the
        /// selected ones.
        /// </summary>
        private ObservableCollection<Person> _personList;
        

        public CheckoutPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            PersonList = new ObservableCollection<Person>();
            SelectedPeople = new ObservableCollection<Person>();
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }

        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        public ObservableCollection<Person> SelectedPeople
        {
            get { return _selectedPeople; }
            set { SetProperty(ref _selectedPeople, value); }
        }

        public string SelectedPaymentMode
        {
            get { return _selectedPaymentMode; }
            set { SetProperty(ref _selectedPaymentMode, value); }
        }

        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { SetProperty(ref _selectedDate, value); }
        }

        public string DataText
        {
            get { return _dataText; }
            set { SetProperty(ref _dataText, value); }
        }

        public string WeekDay
        {
            get { return _weekDay; }
            set { SetProperty(ref _weekDay, value); }
        }

        public string QueryPrice
        {
            get { return _queryPrice; }
            set { SetProperty(ref _queryPrice, value); }
        }

        public string Discount
        {
            get { return _discount; }
            set { SetProperty(ref _discount, value); }
        }

        public string Neigborhood
        {
            get { return _neigborhood; }
            set { SetProperty(ref _neigborhood, value); }
        }

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        public ImageSource UserImage
        {
            get { return _userImage; }
            set { SetProperty(ref _userImage, value); }
        }

        public string ProfessionalImage
        {
            get { return _professionalImage; }
            set { SetProperty(ref _professionalImage, value); }
        }

        public string WaitingMessage
        {
            get { return _waitingMessage; }
            set { SetProperty(ref _waitingMessage, value); }
        }

        public string ProfessionalName
        {
            get { return _professionalName; }
            set { SetProperty(ref _professionalName, value); }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public bool HasPaymentMode
        {
            get { return _hasPaymentMode; }
            set { SetProperty(ref _hasPaymentMode, value); }
        }

        public bool HavePrice
        {
            get { return _havePrice; }
            set { SetProperty(ref _havePrice, value); }
        }

        public bool PermissionSwitch
        {
            get { return _permissionSwitch; }
            set { SetProperty(ref _permissionSwitch, value); }
        }

        public bool IsFitting
        {
            get { return _isFitting; }
            set { SetProperty(ref _isFitting, value); }
        }

        public string UserNasc
        {
            get { return _userNasc; }
            set { SetProperty(ref _userNasc, value); }
        }

        public string ProfessionalCRM
        {
            get { return _professionalCRM; }
            set { SetProperty(ref _professionalCRM, value); }
        }

        public int ListViewHeight
        {
            get { return _listViewHeight; }
            set { SetProperty(ref _listViewHeight, value); }
        }

        private INavigationService _navigationService;

        /// <summary>
        /// Although declared async it contains no await, so it runs to completion synchronously,
        /// and UserImage is already set when LoadInformation reads it right after the call.
        /// </summary>
        public async Task LoadPerfilImage()
        {
            Images Images = new Images();
            // The bytes are looked up under "perfilUsuario" plus the user uuid; the stream factory
            // runs when the image source is loaded, not here.
            this.UserImage = ImageSource.FromStream(() => new System.IO.MemoryStream(Images.GetByteArrayImageByName("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid)));
        }

        /// <summary>
        /// Fills the display properties from _schedule, _scheduleDuration and SelectedDate, so the
        /// first two must be set before it runs. DataText reads as the two-digit day, " de ", the
        /// title-cased month name in the current culture, " às " and the slot's start time; WeekDay
        /// is the title-cased day name.
        /// </summary>
        private void LoadInformation()
        {
            //STREET INFORMATION
            if (!string.IsNullOrWhiteSpace(_schedule.Professional.Location.StreetComplement?.Replace('"', ' ')))
            {
                // The complement is appended only if it is not blank once quote characters are
                // turned into spaces; for example, street "Rua A", number "10" and complement
                // "Sala 2" give "Rua A, 10 - Sala 2".
                this.Address = _schedule.Professional.Location.Street + ", " + _schedule.Professional.Location.StreetNumber + " - " + _schedule.Professional.Location.StreetComplement;
            }
            else
            {
                this.Address = _schedule.Professional.Location.Street + ", " + _schedule.Professional.Location.StreetNumber;
            }
            //NEIGHBORHOOD
            this.Neigborhood = _schedule.Professional.Location.Neighborhood;

            //SCHEDULE DATE
            this.DataText = SelectedDate?.ToString("dd", System.Globalization.CultureInfo.CurrentCulture) + " de " + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(SelectedDate?.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)) + " às " + _scheduleDuration.StartTime;
            //SCHEDULE WEEKDAY
            this.WeekDay = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(SelectedDate?.ToString("dddd", System.Globalization.CultureInfo.CurrentCulture));

            //SERVICE TYPE
            var profServices = _schedule.Professional.ProfessionalServices.FirstOrDefault();

            // Only the first professional service and the first service calendar decide which name
            // and licence are shown; an appointment whose first calendar has a provider
            // professional shows that person's name and licence.
            if (profServices.Type == "appointment" && _schedule.Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional != null)
            {
                //PROFESSIONAL IS PROVIDER
                this.ProfessionalName = _schedule.Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Name;
                this.ProfessionalCRM = _schedule.Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Licence;
            } 

            // Without a provider, the business name is shown and the licence field gets the
            // technical manager and the licence on two lines.
            if (profServices.Type == "appointment" && _schedule.Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional == null)
            {
                //PROFESSIONAL IS CLINIC/HOSPITAL
                this.ProfessionalName = _schedule.Professional.BusinessName;
                this.ProfessionalCRM = "Resp. Técnico: " + _schedule.Professional.TechnicalManager + "\n" + _schedule.Professional.Licence;
            }

            // Exams use the same business layout; any other type leaves ProfessionalName and
            // ProfessionalCRM with their earlier values.
            if (profServices.Type == "exam")
            {
                //PROFESSIONAL IS EXAM
                this.ProfessionalName = _schedule.Professional.BusinessName;
                this.ProfessionalCRM = "Resp. Técnico: " + _schedule.Professional.TechnicalManager + "\n" + _schedule.Professional.Licence;
            }

            //PROFESSIONAL IMAGE AND NAME
            this.ProfessionalImage = _schedule.Professional.PhotoPresentation;
            this.SelectedPaymentMode = _schedule.Payment.Text;

            
            // Without a chosen person, the list is reset to the logged-in user alone, using the
            // person record's birthday and the login's name and uuid.
            if (_person == null) //Returning person from Select Person Screen
            {
                //USER INFORMIGN
                this.UserName = DalvaRioApplication.LoginUserInfo.Name;
                LoadPerfilImage();
                SelectedPeople.Clear();
                SelectedPeople.Add(new Person() { BirthDay = DalvaRioApplication.People.BirthDay.Value, Name = DalvaRioApplication.LoginUserInfo.Name, UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson, UserImage = UserImage});
            }

            // VALIDAÇÕES PARA TRATAR O VALOR/PREÇO
            if (_schedule != null && _schedule.Professional != null && _schedule.Professional.ServiceCalendars.Any())
            {
                // IsFitting and HavePrice are only set to true in this class, so once set they
                // stay true while this view model lives.
                if (_schedule.Professional.ServiceCalendars.FirstOrDefault().Fitting == "1")
                {
                    this.IsFitting = true;
                }

                if (_schedule.Professional.ServiceCalendars.FirstOrDefault().Price != null)
                {
                    // A price is shown only for payment id 85001 or 85002 and only when the final
                    // price is above zero.
                    if (_schedule.Payment.Id == 85001 || _schedule.Payment.Id == 85002)
                    {
                        // The price is parsed with the invariant culture, so "." is the decimal
                        // separator. For example, "150.50" parses as 150.5.
                        if (Convert.ToDouble(_schedule.Professional.ServiceCalendars.FirstOrDefault().Price.FinalPrice, CultureInfo.InvariantCulture) > 0)
                        {
                            // The unit price is multiplied by the number of selected people: a
                            // final price of "150.50" for 2 people gives 301, shown as "R$301" in
                            // the current culture's number format.
                            var value = Convert.ToDouble(_schedule.Professional.ServiceCalendars.FirstOrDefault().Price.FinalPrice, CultureInfo.InvariantCulture) * SelectedPeople.Count();

                            this.QueryPrice = string.Format("R${0}",value);

                            // DiscountPercent has its dots swapped for commas and is parsed with
                            // the current culture; the savings note quotes the string as received,
                            // for example " (economia de 10%)" for "10".
                            if (_schedule.Professional.ServiceCalendars.FirstOrDefault().Price.DiscountPercent != null && Convert.ToDouble(_schedule.Professional.ServiceCalendars.FirstOrDefault().Price.DiscountPercent.Replace(".", ",")) > 0)
                            {
                                this.QueryPrice += string.Format(" (economia de {0}%)", _schedule.Professional.ServiceCalendars.FirstOrDefault().Price.DiscountPercent);
                            }

                            this.HavePrice = true;
                        }
                    }
                }
            }

            // Each selected person takes 90 units of list height, so 3 people give 270.
            ListViewHeight = SelectedPeople.Count() * 90;
        }

        public async Task Payment()
        {
        }

        public ICommand TapAgendar
        {
            get
            {
                return new Command(async () =>
                {
                    // The cash button stays disabled while the booking is built and sent; the
                    // loading dialog is hidden in the finally block whatever the outcome.
                    this.CommandCashPaymentIsEnable = false;

                    try
                    {
                        UserDialogs.Instance.ShowLoading("");

                        // Each part is parsed as an integer, so "09:30" gives hour 9 and minute
                        // 30; a value without ':' or with non-numeric parts throws into the catch
                        // block, which shows the exception message.
                        var hour = _scheduleDuration.StartTime.Split(':')[0];
                        var minute = _scheduleDuration.StartTime.Split(':')[1];

                        // The booking time joins the selected date's day with the slot time,
                        // seconds set to 0; a null selected date falls back to DateTime's default,
                        // day 1 of month 1 of year 1.
                        var dateToSchedule = new DateTime(_selectedDate.GetValueOrDefault().Year, _selectedDate.GetValueOrDefault().Month, _selectedDate.GetValueOrDefault().Day, int.Parse(hour), int.Parse(minute), 0);

                        // Both stay empty, so the success screen receives an empty Message and the
                        // generic error alert shows empty text.
                        string successMessage = "";
                        string errorMessage = "";

                        var scheduleRequest = new ScheduleRequest();
                        // A service with Id 0 and no uuid counts as unset, so the first
                        // professional service's uuid is used instead.
                        if (_schedule.Service.Id == 0 && string.IsNullOrEmpty(_schedule.Service.Uuid))
                        {
                            scheduleRequest.UuidProfessionalService = _schedule.Professional.ProfessionalServices.FirstOrDefault().Uuid;
                        }
                        else
                        {
                            scheduleRequest.UuidProfessionalService = _schedule.Service.Uuid;
                        }
                        scheduleRequest.UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson;
                        scheduleRequest.UuidServiceCalendar = _schedule.Professional.ServiceCalendars.FirstOrDefault().Uuid;
                        scheduleRequest.StartDatetimeSchedule = dateToSchedule;
                        //Pegar o Selecinado
                        if (_schedule.Professional != null && _schedule.Professional.ProfessionalServices.Any())
                        {
                            // The performer always comes from the first professional service,
                            // whichever service uuid was chosen above.
                            scheduleRequest.ProfessionalServicePerformer = _schedule.Professional.ProfessionalServices.FirstOrDefault().UuidProfessionalServicePerformer;
                        }

                        if (PermissionSwitch == true)
                        {
                            scheduleRequest.AllowAccessPPS = "1";
                        }
                        else
                        {
                            scheduleRequest.AllowAccessPPS = "0";
                        }

                        scheduleRequest.UuidSchedulePeople = "";

                        // Uuids are joined with commas and the trailing comma dropped: "a" and "b"
                        // give "a,b," and then "a,b".
                        foreach (Person p in SelectedPeople)
                        {
                            scheduleRequest.UuidSchedulePeople += p.UuidPerson;
                            scheduleRequest.UuidSchedulePeople += ",";
                        }

                        // With no selected people the string is empty, LastOrDefault returns the
                        // default char rather than ',', and nothing is removed.
                        if (scheduleRequest.UuidSchedulePeople.LastOrDefault().Equals(','))
                        {
                            scheduleRequest.UuidSchedulePeople = scheduleRequest.UuidSchedulePeople.Remove(scheduleRequest.UuidSchedulePeople.Length - 1);
                        }

                        //TYPE PAYMENT
                        if (string.IsNullOrEmpty(_schedule.Payment.Type))
                        {
                            // When no payment type is set yet, the type and uuid are taken from
                            // the first health operator, using its first agreement when it has
                            // any. They are written onto _schedule.Payment, which OnNavigatedFrom
                            // passes on. The matching agreement or operator uuid is also set on
                            // the request.
                            if (_schedule.Professional.HealthOperators.FirstOrDefault().AgreementHealth.Any())
                            {
                                _schedule.Payment.Type = "agreementHealth";
                                _schedule.Payment.Uuid = _schedule.Professional.HealthOperators.FirstOrDefault().AgreementHealth.FirstOrDefault().Uuid;
                                scheduleRequest.UuidAgreementHealth = _schedule.Payment.Uuid;
                            }
                            else
                            {
                                _schedule.Payment.Type = "healthOperator";
                                _schedule.Payment.Uuid = _schedule.Professional.HealthOperators.FirstOrDefault().Uuid;
                                scheduleRequest.UuidHealthOperator = _schedule.Payment.Uuid;
                            }
                        }
                        else
                        {
                            // A type other than these two sets neither uuid on the request.
                            if (_schedule.Payment.Type == "agreementHealth")
                            {
                                scheduleRequest.UuidAgreementHealth = _schedule.Payment.Uuid;
                            }

                            if (_schedule.Payment.Type == "healthOperator")
                            {
                                scheduleRequest.UuidHealthOperator = _schedule.Payment.Uuid;
                            }
                        }


                        // The request is sent with the access token stored at login.
                        var response = await UserServices.SaveSchedule(scheduleRequest, DalvaRioApplication.AccessTokenToLogin);

                        // Success needs a non-null response, an empty error description and a null
                        // Error; it then opens CheckoutPage3 with the message and a Scheduled flag
                        // of true.
                        if (response != null && string.IsNullOrEmpty(response.Response.ErrorDescriprion) && response.Error == null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("Message", successMessage);
                            parameters.Add("Scheduled", true);
                            await _navigationService.NavigateAsync("CheckoutPage3", parameters);
                        }
                        else
                        {
                            // An empty description here means the failure came through Error, so
                            // the generic message is shown; otherwise the server's description is
                            // shown.
                            if (string.IsNullOrEmpty(response.Response.ErrorDescriprion))
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(errorMessage);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(response.Response.ErrorDescriprion);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including a failed parse or a missing first element
                        // above, ends here with its message shown in an alert.
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(ex.Message);
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    // Runs after the try ends normally or through the catch, so the button is
                    // enabled again on both success and failure.
                    this.CommandCashPaymentIsEnable = true;
                });
            }
        }

        public ICommand TapEditPerson
        {
            get
            {
                return new Command(() =>
                {
                    NavigationParameters parameters = new NavigationParameters();

                    // On first use, the list holds only the logged-in user, already marked
                    // Selected, so the selection page starts with that user chosen; the page's
                    // answer returns as a PersonList parameter handled in OnNavigatedTo.
                    if (_personList == null)
                    {
                        _personList = new ObservableCollection<Person>();

                        _personList.Add(new Person()
                        {
                            UserImage = UserImage,
                            Name = DalvaRioApplication.LoginUserInfo.Name,
                            UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                            Selected = true
                        });
                    }

                    parameters.Add("Schedule", _schedule);
                    parameters.Add("PersonList", _personList);
                    parameters.Add("ComeFromCheckout", true);

                    // The navigation task is not awaited, so the command returns before the page
                    // opens.
                    _navigationService.NavigateAsync("PersonSelectPage", parameters);
                });
            }
        }

        public ICommand ClickCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Opens an external web page in the device's browser.
                    Device.OpenUri(new Uri("https://healthcare.example/entenda-o-que-e-prontuario-pessoal-do-paciente/"));
                });
            }
        }


        public bool CommandCreditCardIsEnable
        {
            get => _commandCreditCardIsEnable;

            set
            {
                SetProperty(ref _commandCreditCardIsEnable, value);
                // SetProperty already raises the change when the value differs; this call raises
                // it a second time, and also when the value is unchanged.
                RaisePropertyChanged("CommandCreditCardIsEnable");
            }
        }


        public bool CommandCashPaymentIsEnable
        {
            get => _commandCashPaymentIsEnable;

            set
            {
                SetProperty(ref _commandCashPaymentIsEnable, value);
                // Raises the same double notification as CommandCreditCardIsEnable.
                RaisePropertyChanged("CommandCashPaymentIsEnable");
            }
        }

        public ICommand CommandCreditCard
        {
            get
            {
                return new Command(async () =>
                {
                    // The button is disabled while Payment is awaited; any exception is swallowed
                    // and the button is enabled again.
                    CommandCreditCardIsEnable = false;

                    try
                    {
                        await Payment();
                    }
                    catch (Exception)
                    {        
                    }

                    CommandCreditCardIsEnable = true;
                });
            }

        }

        public ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // The next page shown, including the previous one on back navigation, receives this
            // schedule along with any Payment type and uuid filled in by TapAgendar.
            parameters.Add("Schedule", _schedule);
        }

        /// <summary>
        /// Each parameter is optional and overwrites its field only when present, so values from an
        /// earlier visit survive a return from another page. After reading them, the method always
        /// calls LoadInformation, which needs _schedule and _scheduleDuration to have arrived by
        /// then.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("SelectedSearch"))
            {
                _selectedSearch = parameters["SelectedSearch"].ToString();
            }

            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = (Schedule)parameters["Schedule"];
            }

            if (parameters.ContainsKey("ScheduleDuration"))
            {
                _scheduleDuration = (ScheduleDuration)parameters["ScheduleDuration"];
            }

            if (parameters.ContainsKey("ProfessionalInfo"))
            {
                _professionalInfo = (ProfessionalInfo)parameters["ProfessionalInfo"];
            }

            if (parameters.ContainsKey("SelectedDate"))
            {
                // A value that is not a DateTime sets the date to null instead of throwing.
                _selectedDate = parameters["SelectedDate"] as DateTime?;
            }

            //Returning from Select Person
            if (parameters.ContainsKey("NewPerson"))
            {
                _person = (Person)parameters["NewPerson"];
            }

            // Both branches set HasPaymentMode from SelectedPaymentMode; only the first refreshes
            // that text from the schedule's payment first.
            if (_schedule != null)
            {
                //Returning from Payment Mode Selection
                this.SelectedPaymentMode = _schedule.Payment.Text;
                this.HasPaymentMode = !string.IsNullOrEmpty(SelectedPaymentMode);
            }
            else
            {
                this.HasPaymentMode = !string.IsNullOrEmpty(SelectedPaymentMode);
            }

            // SelectedPeople is rebuilt from the entries marked Selected, and _person ends as the
            // last of them, which stops LoadInformation from resetting the list; if none is
            // selected the list stays empty and _person keeps its previous value.
            if(parameters.ContainsKey("PersonList"))
            {
                _personList = (ObservableCollection<Person>)parameters["PersonList"];
                SelectedPeople.Clear();
                foreach(Person p in _personList)
                {
                    if(p.Selected)
                    {
                        SelectedPeople.Add(p);
                        this._person = p;
                    }
                }
                
            }

            //Load Person Name and Photo
            
            LoadInformation();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
