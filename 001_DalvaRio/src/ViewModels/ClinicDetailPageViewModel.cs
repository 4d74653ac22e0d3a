using System;
using System.Linq;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using DalvaRio.Service.APIObjects;
using Acr.UserDialogs;
using DalvaRio.Service;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.Infra;
using Prism.Services;
using DalvaRio.Views;
using Prism.Events;
using Plugin.ExternalMaps;
using System.Collections.ObjectModel;
using DalvaRio.Helpers;
using Plugin.Share;
using Plugin.Share.Abstractions;
using DalvaRio.Models;

namespace DalvaRio.ViewModels
{
    public class ClinicDetailPageViewModel : DalvaRio.ViewModels.ViewModelBase, Prism.Navigation.INavigationAware, Prism.Navigation.INavigatedAware, Prism.Navigation.INavigatingAware
    {
        INavigationService _navigationService;
        IEventAggregator _eventAggregator;
        IPageDialogService _dialogService;

        public ProfessionalInfo Professional;

        Schedule _schedule;

        /// <summary>
        /// Callback the view assigns. It is invoked at the end of each LoadData that completes
        /// without an exception.
        /// </summary>
        public Action AddTime;
        bool _hasSchedules;

        #region Propriedades Administrativas
        bool _tab2IsVisible; 
        bool _avaliationsIsVisible, _tab3IsVisible;
        string _clinicName, _clinicAddress;
        float _ratingAvg;
        string _textRatingNumber, _specialtyOrExam, _clinicCity, _clinicType, _clinicCareStart, _professionalDocument, _clinicImage;
        string _clinicOperators, _professionalType, _clinicDalvaRioPrice, _clinicFullPrice, _clinicPhone, _dateSelected;
        bool _clinicImageIsVisible, _professionalImageIsVisible, _showPhoneIsVisible, _showPriceIsVisible;
        List<Payment> Payments { get; set; }
        public ObservableCollection<ObservableCollection<string, Payment>> GroupedPayments { get; set; }
        #endregion

        bool isShow = true;
        bool isShowPrice = true;

        #region Tanto faz
        DateTime _clinicDate = DateTime.Now;
        bool _firstIconIsVisible;
        bool _tab1IsVisible = true;
        bool _scheduleTimeGridIsVisible = true;
        string _title;
        bool _agreementIsVisible = true;
        #endregion

        #region Header
        /// <summary>
        /// Images are cached for one day.
        /// </summary>
        TimeSpan _imageCacheDuration = new TimeSpan(1, 0, 0, 0);
        ImageSource _secondIcon = new FontImageSource
        {
            Glyph = "\uE80D",
            FontFamily = DalvaRioApplication.FontGoogleMaterial,
            Color = Color.White
        };
        Color _navigationBarColor = Color.FromHex("#1b9ac8");
        Color _chevronBackColor = Color.White;
        Color _titleColor = Color.White;
        Color _secondIconColor = Color.White;

        bool _firstIconIsEnable = true;
        bool _secondIconIsEnable = true;
        bool _secondIconIsVisible = true;

        #endregion        

        public ClinicDetailPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator, IPageDialogService dialogService) : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            _dialogService = dialogService;

            // Placeholder labels shown until TapShowPrice or TapShowPhone replaces them.
            ClinicFullPrice = "VER VALOR";
            ClinicPhone = "VER TELEFONE";
            GroupedPayments = new ObservableCollection<ObservableCollection<string, Payment>>();
        }

        /// <summary>
        /// Rebuilds every display property from Professional. The first calendar and first service
        /// drive all of it. Any exception, such as an empty ServiceCalendars or
        /// ProfessionalServices list, stops the remaining steps, including AddTime, with no message
        /// to the user.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                // Built as street, space, number, " - ", then complement and city name.
                ClinicAddress = Professional.Location.Street + " " + Professional.Location.StreetNumber + " - " + Professional.Location.StreetComplement + Professional.Location.CityName;

                ClinicType = "Consulta em Consultório";
                ClinicImage = Professional.PhotoPresentation;
                // Only the sign matters here, because the culture-dependent parse below sets the
                // actual value.
                if (Convert.ToDouble(Professional.RatingAvg) > 0)
                {
                    AvaliationsIsVisible = true;
                }

                // A calendar with schedules but no NextSchedule shows the phone reveal instead of
                // the time grid. Every other case shows the price reveal and computes the hidden
                // price.
                if (Professional.ServiceCalendars.FirstOrDefault().NextSchedule == null && Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules != null)
                {
                    ShowPhoneIsVisible = true;
                    ShowPriceIsVisible = false;
                    ScheduleTimeGridIsVisible = false;
                }
                else
                {
                    ShowPriceIsVisible = true;
                    ShowPhoneIsVisible = false;
                    ScheduleTimeGridIsVisible = true;

                    // A service billed with purpose "1" that has its own FinalPrice takes priority
                    // over the calendar price. A FinalPrice of "0" is shown as "Sob-Consulta", not
                    // "R$ 0". Otherwise a calendar price hidden from the client, or equal to "0",
                    // shows the calendar's own message.
                    if (Professional.ProfessionalServices.FirstOrDefault().BillingPurpose == "1" && Professional.ProfessionalServices.FirstOrDefault().FinalPrice != null)
                    {
                        if (Professional.ProfessionalServices.FirstOrDefault().FinalPrice == "0")
                        {
                            ClinicFullPriceTemp = "Sob-Consulta";
                        }
                        else
                        {
                            ClinicFullPriceTemp = string.Format("R$ {0}", Professional.ProfessionalServices.FirstOrDefault().FinalPrice);
                        }
                    }
                    else if (Professional.ServiceCalendars.FirstOrDefault().Price.ShowToClientValue == "0" ||
                       Professional.ServiceCalendars.FirstOrDefault().Price.FinalPrice == "0")
                    {
                        ClinicFullPriceTemp = Professional.ServiceCalendars.FirstOrDefault().Price.MsgToClientValueHide;
                    }
                    else
                    {
                        ClinicFullPriceTemp = string.Format("R$ {0}", Professional.ServiceCalendars.FirstOrDefault().Price.FinalPrice);
                    }
                }
                // The three type branches run in order and do not exclude each other, so a later
                // match overwrites ClinicName, ProfessionalDocument and ProfessionalType.
                if (Professional.ProfessionalServices.FirstOrDefault().Type == "appointment" && Professional.ServiceCalendars != null && 
                    Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional != null && Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional != null)
                {
                    ClinicName = Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Name;
                    ProfessionalDocument = Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Profession.Name + "\n" + Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Licence;
                    ProfessionalType = Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional.Professional.Specialties;
                    SpecialtyOrExam = "Especialidade:  ";
                }

                if (Professional.ProfessionalServices.FirstOrDefault().Type == "appointment" && Professional.ServiceCalendars != null &&  Professional.ServiceCalendars.FirstOrDefault().ProviderProfessional == null)
                {
                    ClinicName = Professional.BusinessName;
                    ProfessionalDocument = "Resp. Técnico: " + Professional.TechnicalManager + "\n" + Professional.Licence;
                    ProfessionalType = Professional.ServiceCalendars.FirstOrDefault().Service;
                    SpecialtyOrExam = "Especialidade:  ";
                }

                if(Professional.ProfessionalServices.FirstOrDefault().Type == "exam")
                {
                    ClinicName = Professional.BusinessName;
                    ProfessionalDocument = "Resp. Técnico: " + Professional.TechnicalManager + "\n" + Professional.Licence;
                    ProfessionalType = Professional.ProfessionalServices.FirstOrDefault().Name;
                    SpecialtyOrExam = "Exame:  ";
                }

                // The first calendar's Uuid is what the price and phone reveals send to the
                // server.
                UuidServiceCalendar = Professional.ServiceCalendars.FirstOrDefault().Uuid;

                TextRatingNumber = Professional.RatingAmount + " avaliações";
                // The '.' is swapped for ',' before float.Parse, which uses the current culture.
                // So "4.5" becomes "4,5" and reads as 4.5 only where ',' is the decimal separator.
                // Where '.' is the decimal separator, the comma is read as a thousands separator
                // and gives 45.
                RatingAvg = float.Parse(Professional.RatingAvg.Replace('.', ','));

                // The condition is the constant true, so HasSchedules always ends up as
                // ServiceSchedules.Count > 0. A null ServiceSchedules throws here and is caught
                // above.
                HasSchedules = true?(HasSchedules = Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count > 0): (HasSchedules = false );

                // Formats as "dd/MM/yyyy, " followed by a weekday name. The number passed uses
                // DayOfWeek, where Sunday is 0.
                DateSelected = ( Convert.ToDateTime(ClinicDate).ToString("dd/MM/yyyy") + ", " + ClinicsTabbedPageViewModel.DayToString((int)Convert.ToDateTime(ClinicDate).DayOfWeek));

                // The operators section is hidden only when the list is empty. It is never shown
                // again by this method.
                if (Professional.HealthOperators.Count == 0)
                {
                    AgreementIsVisible = false;
                }
                ClinicOperators = "";
                foreach (var item in Professional.HealthOperators)
                {
                    // The first agreement's full name is preferred over the operator name. Only
                    // one name is added per operator.
                    if (item.AgreementHealth.Any())
                    {
                        ClinicOperators += item.AgreementHealth.FirstOrDefault().FullName + ",";
                    }
                    else
                    {
                        ClinicOperators += item.Name + ",";
                    }
                }
                // On an empty list the string is "", and LastOrDefault returns '\0', so nothing is
                // removed. With operators A and B, "A,B," becomes "A,B".
                if (ClinicOperators.LastOrDefault().Equals(','))
                {
                    ClinicOperators = ClinicOperators.Remove(ClinicOperators.Length - 1);
                }
                // Runs last, only when every earlier step succeeded. If AddTime is unassigned, the
                // call throws and the catch above absorbs it.
                AddTime();
            }
            catch (Exception)
            {
            }
         }

        /// <summary>
        /// Fire-and-forget. It runs only when a Professional is passed in. A non-success response
        /// leaves ClinicCareStart unchanged.
        /// </summary>
        public async void SetClinicCareStatus()
        {
            try
            {
                var result = await UserServices.GetProviderInfo(new ProviderInfoRequest()
                {
                    Context = "BusinessCalendarsV1SearchJson",
                    IsJustPartners = "false",
                    ProviderUuid = Professional.Uuid,
                    Format = "json+resumed"
                });

                if (result.IsSuccessStatusCode)
                {
                    var jObject = JObject.Parse(await result.Content.ReadAsStringAsync());

                    // A missing token gives null, which clears the label.
                    ClinicCareStart = (string)jObject.SelectToken("providerObservationsTitle");
                }
            }
            catch (System.Net.WebException)
            {
            }
            catch (System.Net.Http.HttpRequestException)
            {
            }
        }

        /// <summary>
        /// Hands the current _schedule back to the page being navigated to, so a payment default
        /// set in TapAtHour carries over.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add("Schedule", _schedule);
        }
        
        /// <summary>
        /// Parameters are read before LoadData runs, so LoadData sees the passed ClinicDate.
        /// LoadData overwrites a passed ClinicFullPrice whenever it takes the price branch. This
        /// also runs when returning from checkout, where Professional is kept from the earlier
        /// visit.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Professional"))
            {
                Professional = parameters.GetValue<ProfessionalInfo>("Professional");

                SetClinicCareStatus();
            }
            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = parameters.GetValue<Schedule>("Schedule");
            }
            if (parameters.ContainsKey("ClinicDate"))
            {
                ClinicDate = parameters.GetValue<DateTime>("ClinicDate");
            }
            if (parameters.ContainsKey("ClinicFullPrice"))
            {
                ClinicFullPriceTemp = parameters.GetValue<string>("ClinicFullPrice");
            }
            if (parameters.ContainsKey("ProfessionalImageIsVisible"))
            {
                ProfessionalImageIsVisible = parameters.GetValue<bool>("ProfessionalImageIsVisible");
            }
            if (parameters.ContainsKey("ClinicImageIsVisible"))
            {
                ClinicImageIsVisible = parameters.GetValue<bool>("ClinicImageIsVisible");
            }

            LoadData();
        }

        /// <summary>
        /// Searches a single day, with DateStart equal to DateEnd equal to ClinicDate. Each
        /// returned item with services replaces ServiceCalendars and reloads, so the last such item
        /// wins; a reply with no items empties the first calendar and reloads. Network failures are
        /// silent. Other exceptions, including a null Response, show an alert.
        /// </summary>
        public async void GetProfessionalInformationAsync()
        {
            try
            {
                var parameters = new SearchScheduleRequest
                {
                    Description = string.Empty,
                    ModalityId = "",
                    OnlyWithSchedule = 1,
                    DateStart = ClinicDate.ToString("yyyy-MM-dd"),
                    ServiceId = Professional.ProfessionalServices.FirstOrDefault().Uuid,
                    CityName = Professional.Location.CityName,
                    State = Professional.Location.StateIdAlternative,
                    Page = "0",
                    Country = Professional.Location.CountryIdAlternative,
                    DateEnd = ClinicDate.ToString("yyyy-MM-dd"),
                    UuidProfessionalServicePerformer = Professional.ProfessionalServices.FirstOrDefault().UuidProfessionalServicePerformer
                };

                var response = await UserServices.GetSearchSchedule(parameters);

                if (response.Error == null && response.Response.Items != null && response.Response.Items.Count > 0)
                {
                    foreach (var item in response.Response.Items)
                    {
                        if (item != null && item.ProfessionalServices != null)
                        {
                            Professional.ServiceCalendars = item.ServiceCalendars;
                            LoadData();
                        }
                    }
                }
                else if (response.Error == null)
                {
                    // Nothing found from that day on: the day shows under its own date, with no
                    // times and no next date.
                    Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules = new List<ScheduleDuration>();
                    Professional.ServiceCalendars.FirstOrDefault().NextSchedule = null;
                    LoadData();
                }
            }
            catch (System.Net.WebException)
            {
            }
            catch (System.Net.Http.HttpRequestException)
            {
            }
            catch (Exception e)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                {
                    Title = "Alerta",
                    Message = e.Message
                });
            }
        }

        /// <summary>
        /// Short weekday names indexed like DayOfWeek, with 0 for Sunday. Any number outside 0 to 6
        /// gives "".
        /// </summary>
        public static string DayToString(int number)
        {
            switch (number)
            {
                case 0: return "Domingo";
                case 1: return "Segunda";
                case 2: return "Terça";
                case 3: return "Quarta";
                case 4: return "Quinta";
                case 5: return "Sexta";
                case 6: return "Sábado";
                default: return "";
            }
        }

        /// <summary>
        /// Full weekday names. Sunday and Saturday have no "-feira" suffix. Any number outside 0 to
        /// 6 gives "".
        /// </summary>
        public string DayToStringFull(int number)
        {
            switch (number)
            {
                case 0: return "Domingo";
                case 1: return "Segunda-feira";
                case 2: return "Terça-feira";
                case 3: return "Quarta-feira";
                case 4: return "Quinta-feira";
                case 5: return "Sexta-feira";
                case 6: return "Sábado";
                default: return "";
            }
        }

        /// <summary>
        /// Splits on every comma without trimming, so "Rua A, 10,Centro" gives "Rua A", " 10",
        /// "Centro". An empty piece comes back as null, not "". An empty input gives a single null,
        /// and a trailing comma adds a final null.
        /// </summary>
        public List<string> GetAddres(string address)
        {
            char[] addresChr = address.ToArray();
            List<string> addresses = new List<string>();
            addresses.Clear();
            string str = null;

            foreach (var item in addresChr)
            {
                if (item.ToString() != ",")
                {
                    str += item.ToString();
                }
                else
                {
                    addresses.Add(str);
                    str = null;
                }
            }
            addresses.Add(str);

            return addresses;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        #region Commands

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

        public ICommand NextScheduleCommand
        {
            get
            {
                return new Command((value) =>
                {
                    // The command parameter may be a DateTime or anything Convert.ToDateTime
                    // accepts. Strings are parsed with the current culture.
                    ClinicDate = Convert.ToDateTime(value);
                    GetProfessionalInformationAsync();
                });
            }
        }
        public ICommand TapMaps
        {
            get
            {
                return new Command(() =>
                {
                    // The country is fixed to "BR" for both name and code. Only Street is sent,
                    // without the number or complement.
                    CrossExternalMaps.Current.NavigateTo(Professional.Name, Professional.Location.Street, Professional.Location.CityName, Professional.Location.StateIdAlternative,
                        Professional.Location.Zipcode, "BR", "BR");
                });
            }
        }

        public ICommand TapSecondIcon
        {
            get
            {
                return new Command(async () =>
                {
                    await CrossShare.Current.Share(new ShareMessage
                    {
                        Text = "Agende consultas, exames e acompanhe pelo o aplicativo.",
                        Title = "Conheça o MySaúde",
                        Url = "http://invite.example/app"
                    },
                   new ShareOptions
                   {
                       ChooserTitle = "Convidar um amigo via..."
                   });
                });
            }
        }

        public ICommand TapGoNextDay
        {
            get
            {
                return new Command(() =>
                {
                    // There is no upper bound on stepping forward.
                    ClinicDate = ClinicDate.AddDays(1);

                    GetProfessionalInformationAsync();
                });
            }
        }
        public ICommand TapGoBackDay
        {
            get
            {
                return new Command(() =>
                {
                    // Compares dates only, so stepping back stops at today and never shows a past
                    // day.
                    if (ClinicDate.Date > DateTime.Now.Date)
                    {
                        ClinicDate = ClinicDate.AddDays(-1);

                        GetProfessionalInformationAsync();
                    }

                });
            }
        }

        /// <summary>
        /// The command parameter must be a ScheduleDuration, or the cast throws. ClinicDate is
        /// passed as the chosen day.
        /// </summary>
        public ICommand TapAtHour
        {
            get
            {
               return new Command(async (value) =>
                {
                    var scheduleDuration = (ScheduleDuration)value;

                    NavigationParameters parameters = new NavigationParameters();

                    parameters.Add("SelectedDate", ClinicDate);

                    // A Payment with Id 0 and no Uuid counts as unchosen. It then defaults to the
                    // first operator's first agreement, or to the operator itself when it has
                    // none. This needs at least one health operator. The default is written into
                    // the shared _schedule, so it persists after returning from checkout.
                    if (_schedule.Payment.Id == 0 && string.IsNullOrEmpty(_schedule.Payment.Uuid))
                    {
                        if (_schedule.Professional.HealthOperators.FirstOrDefault().AgreementHealth.Any())
                        {
                            _schedule.Payment.Uuid = _schedule.Professional.HealthOperators.FirstOrDefault().AgreementHealth.FirstOrDefault().Uuid;
                            _schedule.Payment.Text = _schedule.Professional.HealthOperators.FirstOrDefault().AgreementHealth.FirstOrDefault().FullName;
                        }
                        else
                        {
                            _schedule.Payment.Uuid = _schedule.Professional.HealthOperators.FirstOrDefault().Uuid;
                            _schedule.Payment.Text = _schedule.Professional.HealthOperators.FirstOrDefault().Name;
                        }
                    }

                    parameters.Add("Schedule", _schedule);
                    parameters.Add("ScheduleDuration", scheduleDuration);

                    await _navigationService.NavigateAsync("CheckoutPage", parameters);
                });
            }
        }

        /// <summary>
        /// The three tab commands each leave exactly one tab visible.
        /// </summary>
        public ICommand TapTab1
        {
            get
            {
                return new Command((value) =>
                {
                    Tab1IsVisible = true;
                    Tab2IsVisible = false;
                    Tab3IsVisible = false;
                });
            }
        }

        public ICommand TapTab2
        {
            get
            {
                return new Command((value) =>
                {
                    Tab1IsVisible = false;
                    Tab2IsVisible = true;
                    Tab3IsVisible = false;
                });
            }
        }

        public ICommand TapTab3
        {
            get
            {
                return new Command((value) =>
                {
                    Tab1IsVisible = false;
                    Tab2IsVisible = false;
                    Tab3IsVisible = true;
                });
            }
        }

        public ICommand TapShowPrice
        {
            get
            {
                return new Command(async (value) =>
                {
                    try
                    {
                        // isShowPrice is TapShowPrice's own, so once the reveal has run, the
                        // command does nothing for the life of this view model. It is
                        // cleared after any call that returns, even when Error is set. If the call
                        // throws, it stays true and the user can tap again.
                        if (isShowPrice)
                        {
                            UserDialogs.Instance.ShowLoading("");

                            var result = await UserServices.ShowPrice(UuidServiceCalendar, DalvaRioApplication.AccessTokenToLogin);

                            if (result.Error == null)
                            {
                                // The server call only gates the reveal. The text shown is the
                                // ClinicFullPriceTemp prepared by LoadData or passed in
                                // navigation, and it stays as "VER VALOR" when Error is set.
                                ClinicFullPrice = ClinicFullPriceTemp;
                            }
                            isShowPrice = false;
                        }
                    }
                    catch (Exception e)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig()
                        {
                            Title = "Alerta",
                            Message = e.Message
                        });
                    }
                    finally
                    {
                        // Runs even when isShowPrice was already false and no loading dialog was shown.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
        public ICommand TapShowPhone
        {
            get
            {
                return new Command(async (value) =>
                {
                    try
                    {
                        if (isShow)
                        {
                            UserDialogs.Instance.ShowLoading("");

                            var result = await UserServices.ShowPhone(UuidServiceCalendar, DalvaRioApplication.AccessTokenToLogin);

                            if (result.Error == null)
                            {
                                // Only contacts of type "FONECOMERCIAL" are listed, each masked
                                // and joined with commas. With none, "Indisponível" is shown, and
                                // it has no trailing comma to trim.
                                var phoneComercial = Professional.Contacts.Where(arg => arg.Type == "FONECOMERCIAL").ToList();

                                if (phoneComercial.Count == 0)
                                {
                                    ClinicPhone = "Indisponível";
                                }
                                else
                                {
                                    ClinicPhone = "";
                                }

                                foreach (var item in phoneComercial)
                                {
                                    ClinicPhone += MaskHelper.MobilePhoneMask2(item.Value) + ",";
                                }

                                if (ClinicPhone.LastOrDefault().Equals(','))
                                {
                                    ClinicPhone = ClinicPhone.Remove(ClinicPhone.Length - 1);
                                }
                            }

                            isShow = false;
                        }

                    } catch (Exception e)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig()
                        {
                            Title = "Alerta",
                            Message = e.Message
                        });
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }

                });
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the price until revealed. It raises no change notification, so binding to it
        /// directly would not update.
        /// </summary>
        public string ClinicFullPriceTemp { get; set; }

        public DateTime ClinicDate
        {
            get
            {
                return _clinicDate;
            }
            set
            {
                SetProperty(ref _clinicDate, value);
            }
        }

        public bool HasSchedules
        {
            get
            {
                return _hasSchedules;
            }
            set
            {
                SetProperty(ref _hasSchedules, value);
            }
        }

        public bool Tab1IsVisible
        {
            get
            {
                return _tab1IsVisible;
            }
            set
            {
                SetProperty(ref _tab1IsVisible, value);
            }
        }
        public bool Tab2IsVisible
        {
            get
            {
                return _tab2IsVisible;
            }
            set
            {
                SetProperty(ref _tab2IsVisible, value);
            }
        }
        public bool AvaliationsIsVisible
        {
            get
            {
                return _avaliationsIsVisible;
            }
            set
            {
                SetProperty(ref _avaliationsIsVisible, value);
            }
        }
        public bool Tab3IsVisible
        {
            get
            {
                return _tab3IsVisible;
            }
            set
            {
                SetProperty(ref _tab3IsVisible, value);
            }
        }
        public string ClinicName
        {
            get
            {
                return _clinicName;
            }
            set
            {
                SetProperty(ref _clinicName, value);
            }
        }
        public string ClinicAddress
        {
            get
            {
                return _clinicAddress;
            }
            set
            {
                SetProperty(ref _clinicAddress, value);
            }
        }
        public float RatingAvg
        {
            get
            {
                return _ratingAvg;
            }
            set
            {
                SetProperty(ref _ratingAvg, value);
            }
        }
        public string TextRatingNumber
        {
            get
            {
                return _textRatingNumber;
            }
            set
            {
                SetProperty(ref _textRatingNumber, value);
            }
        }
        public string SpecialtyOrExam
        {
            get
            {
                return _specialtyOrExam;
            }
            set
            {
                SetProperty(ref _specialtyOrExam, value);
            }
        }
        public string ClinicCity
        {
            get
            {
                return _clinicCity;
            }
            set
            {
                SetProperty(ref _clinicCity, value);
            }
        }
        public string ClinicType
        {
            get
            {
                return _clinicType;
            }
            set
            {
                SetProperty(ref _clinicType, value);
            }
        }
        public string ClinicCareStart
        {
            get
            {
                return _clinicCareStart;
            }
            set
            {
                SetProperty(ref _clinicCareStart, value);
            }
        }
        public string ProfessionalDocument
        {
            get
            {
                return _professionalDocument;
            }
            set
            {
                SetProperty(ref _professionalDocument, value);
            }
        }
        public string ClinicImage
        {
            get
            {
                return _clinicImage;
            }
            set
            {
                SetProperty(ref _clinicImage, value);
            }
        }
        public string ClinicOperators
        {
            get
            {
                return _clinicOperators;
            }
            set
            {
                SetProperty(ref _clinicOperators, value);
            }
        }
        public string ProfessionalType
        {
            get
            {
                return _professionalType;
            }
            set
            {
                SetProperty(ref _professionalType, value);
            }
        }
        public string ClinicDalvaRioPrice
        {
            get
            {
                return _clinicDalvaRioPrice;
            }
            set
            {
                SetProperty(ref _clinicDalvaRioPrice, value);
            }
        }
        public string ClinicFullPrice
        {
            get
            {
                return _clinicFullPrice;
            }
            set
            {
                SetProperty(ref _clinicFullPrice, value);
            }
        }

        public string ClinicPhone
        {
            get
            {
                return _clinicPhone;
            }
            set
            {
                SetProperty(ref _clinicPhone, value);
            }
        }

        public string DateSelected
        {
            get
            {
                return _dateSelected;
            }
            set
            {
                SetProperty(ref _dateSelected, value);
            }
        }
        public bool ClinicImageIsVisible
        {
            get
            {
                return _clinicImageIsVisible;
            }
            set
            {
                SetProperty(ref _clinicImageIsVisible, value);
            }
        }
        public bool ProfessionalImageIsVisible
        {
            get
            {
                return _professionalImageIsVisible;
            }
            set
            {
                SetProperty(ref _professionalImageIsVisible, value);
            }
        }
        public bool ShowPhoneIsVisible
        {
            get
            {
                return _showPhoneIsVisible;
            }
            set
            {
                SetProperty(ref _showPhoneIsVisible,value);
            }
        }
        public bool ScheduleTimeGridIsVisible
        {
            get
            {
                return _scheduleTimeGridIsVisible;
            }
            set
            {
                SetProperty(ref _scheduleTimeGridIsVisible, value);
            }
        }
        public bool ShowPriceIsVisible
        {
            get
            {
                return _showPriceIsVisible;
            }
            set
            {
                SetProperty(ref _showPriceIsVisible, value);
            }
        }
        public bool AgreementIsVisible
        {
            get
            {
                return _agreementIsVisible;
            }
            set
            {
                SetProperty(ref _agreementIsVisible, value);
            }
        }

        #region Properties Header
        
        public bool FirstIconIsEnable
        {
            get { return _firstIconIsEnable; }

            set { SetProperty(ref _firstIconIsEnable, value); }
        }
        public bool SecondIconIsEnable
        {
            get { return _secondIconIsEnable; }

            set { SetProperty(ref _secondIconIsEnable, value); }
        }
        public TimeSpan ImageCacheDuration
        {
            get { return _imageCacheDuration; }

            set { SetProperty(ref _imageCacheDuration, value); }
        }

        

        public ImageSource SecondIcon
        {
            get { return _secondIcon; }

            set { SetProperty(ref _secondIcon,value); }
        }

        public Color NavigationBarColor
        {
            get
            {
                return _navigationBarColor;
            }

            set { SetProperty(ref _navigationBarColor, value); }
        }
        public Color ChevronBackColor
        {
            get
            {
                return _chevronBackColor;
            }

            set { SetProperty(ref _chevronBackColor, value); }
        }
        public Color TitleColor
        {
            get
            {
                return _titleColor;
            }

            set { SetProperty(ref _titleColor, value); }
        }
        public Color SecondIconColor
        {
            get
            {
                return _secondIconColor;
            }

            set { SetProperty(ref _secondIconColor, value); }
        }

        public bool FirstIconIsVisible
        {
            get
            {
                return _firstIconIsVisible;
            }

            set { SetProperty(ref _firstIconIsVisible, value); }
        }

        public bool SecondIconIsVisible
        {
            get
            {
                return _secondIconIsVisible;
            }

            set { SetProperty(ref _secondIconIsVisible, value); }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            set { SetProperty(ref _title, value); }
        }

        #endregion
        public string UuidServiceCalendar { get; set; }

        #endregion
    }
}
