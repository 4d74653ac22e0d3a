/*
 * Backs one clinic or professional entry in a list. It holds bindable text and flags for the view,
 * plus commands that reveal the phone and the price, publish a next-schedule message, and navigate
 * to the checkout or clinic detail page. The caller fills the properties after construction.
 * UuidServiceCalendar and ProfessionalInfo must be set before the commands that read them are
 * used. Each reveal asks the server through UserServices with the stored access token. It then
 * turns off its own gate after any run that does not throw, so later taps do nothing. Both
 * navigation commands put the current Schedule, with ProfessionalInfo attached, into Prism
 * navigation parameters.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using Prism.Mvvm;
using Prism.Events;
using Prism.Navigation;
using DalvaRio.Helpers;

namespace DalvaRio.Models
{
    public class ClinicListItemViewModel : BindableBase
    {
        #region " Private Variables "
        /// <summary>
        /// Both services come from the constructor. Commands use them for page navigation and for
        /// publishing MessageSentEvent.
        /// </summary>
        private INavigationService _navigationService;
        private IEventAggregator _eventAggregator;
        private Schedule _scheduleClinicTabbedPage;
        private List<ScheduleTime> _serviceCalendars;
        /// <summary>
        /// Used by TapAtShowPhone. Once it runs without an exception, this turns false and the
        /// command does nothing on later taps.
        /// </summary>
        private bool isShow = true;
        /// <summary>
        /// Gate for TapAtShowValue. It turns false once a run finishes without an exception, even
        /// if the server returned an error.
        /// </summary>
        private bool isShowValue = true;
        /// <summary>
        /// Captured when the item is constructed, not when it is shown.
        /// </summary>
        private DateTime _clinicDate = DateTime.Now;
        private string _typeSpecialities;
        private bool _showPhoneIsVisible;
        private bool _avaliationsIsVisible;
        private bool _nextDayScheduleIsVisible;
        private string _nextDaySchedule;
        private string _specialties;
        private string _avaliations;
        private float _ratingAvg;
        private float _ratingAmount;
        private bool _hasScheduleTime;
        private bool _hasNotScheduleTime;
        private string _nextScheduleTimeText;
        private string _clinicName;
        private string _professionalName;
        private string _clinicAddress;
        private string _clinicNeighborhood;
        private string _clinicCity;
        private string _nameAndLicense;
        private string _name;
        private string _clinicCareStart;
        private string _clinicImage;
        private string _clinicDalvaRioPrice;
        private string _clinicDocument;
        private string _showPhoneText;
        private string _showValueText;
        private string _clinicFullPrice;
        private string _uuidServiceCalendar;
        /// <summary>
        /// Both flags start true, so the schedules and the value text are visible until a caller
        /// hides them.
        /// </summary>
        private bool _schedulesIsVisible = true;
        private bool _showValueTextIsVisible = true;
        private bool _clinicImageIsVisible;
        private bool _professionalImageIsVisible;
        private string _clinicOperators;
        private string _uuidServiceProvider;
        private string _profId;
        #endregion

        #region " Public Variables "
        /// <summary>
        /// Replaced by TapAtHour when it gets a schedule, and always replaced by TapAtCard, so its
        /// value depends on the last command run.
        /// </summary>
        public Schedule Schedule { get; set; }
        /// <summary>
        /// Copied into Schedule.Professional before navigation. TapAtShowPhone reads its Contacts
        /// list.
        /// </summary>
        public ProfessionalInfo ProfessionalInfo { get; set; }
        #endregion

        #region " Construct "
        /// <summary>
        /// Sets the starting button labels that the reveal commands later overwrite.
        /// </summary>
        public ClinicListItemViewModel(INavigationService navigationService, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            ShowPhoneText = "VER TELEFONE";
            ShowValueText = "VER VALOR";
        }
        #endregion

        #region " Commands "
        /// <summary>
        /// Every read of this property builds a new Command. The parameter must be a
        /// ScheduleParameter, or the cast throws. Nothing here catches it.
        /// </summary>
        public ICommand TapAtHour
        {
            get
            {
                return new Command((value) =>
                {
                    var parametro = (ScheduleParameter)value;
                    var _theScheduleDuration = parametro.TheScheduleDurationParameter;
                    // When the parameter carries no schedule, the Schedule left by an earlier
                    // command is reused.
                    if (parametro.TheScheduleParameter != null)
                    {
                        Schedule = parametro.TheScheduleParameter;
                    }
                    // ProfessionalInfo is added even when it is null. Only the attach step below
                    // is skipped in that case.
                    NavigationParameters npMap = new NavigationParameters();
                    npMap.Add("ProfessionalInfo", ProfessionalInfo);
                    if (ProfessionalInfo != null)
                    {
                        Schedule.Professional = ProfessionalInfo;
                    }
                    npMap.Add("Schedule", Schedule);
                    // The selected date is the Date of the first service calendar on the
                    // schedule's professional. Convert.ToDateTime parses it.
                    npMap.Add("SelectedDate", Convert.ToDateTime(Schedule.Professional.ServiceCalendars.FirstOrDefault().Date));
                    npMap.Add("ScheduleDuration", _theScheduleDuration);
                    // The navigation task is not awaited, so the command returns as soon as
                    // navigation starts.
                    _navigationService.NavigateAsync("CheckoutPage", npMap);
                });
            }
        }
        /// <summary>
        /// Shows a loading dialog and asks the server to release the phone for UuidServiceCalendar.
        /// On success it builds the label from the professional's commercial-phone contacts. An
        /// exception is shown in an alert, and the loading dialog is hidden in every case.
        /// </summary>
        public ICommand TapAtShowPhone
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
                            // If the professional has no contacts at all, no request is made and
                            // the label keeps its old text. The gate still closes.
                            if (ProfessionalInfo.Contacts.FirstOrDefault() != null)
                            {
                                var result = await DalvaRio.Service.UserServices.ShowPhone(this.UuidServiceCalendar, Service.Infra.DalvaRioApplication.AccessTokenToLogin);
                                if (result.Error == null)
                                {
                                    // Only contacts whose Type is exactly "FONECOMERCIAL" are
                                    // shown. Other types are ignored.
                                    var arg = ProfessionalInfo.Contacts.Where(arg2 => arg2.Type == "FONECOMERCIAL").ToList();
                                    // Não disponível
                                    if (arg.Count == 0)
                                    {
                                        ShowPhoneText = "Indisponível";
                                    }
                                    else
                                    {
                                        // The label is cleared so the loop can append each masked
                                        // number followed by a comma.
                                        ShowPhoneText = "";
                                    }
                                    foreach (var profContacts in arg)
                                    {
                                        ShowPhoneText += MaskHelper.MobilePhoneMask2(profContacts.Value) + ",";
                                    }
                                    // Drops the trailing comma from the loop. For example, two
                                    // numbers "A" and "B" give "A,B," and then "A,B".
                                    // "Indisponível" has no trailing comma, so it is left whole.
                                    if (ShowPhoneText.LastOrDefault().Equals(','))
                                    {
                                        ShowPhoneText = ShowPhoneText.Remove(ShowPhoneText.Length - 1);
                                    }
                                }
                            }
                            // Closes the gate whatever the server answered. Only an exception
                            // above skips this line.
                            isShow = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig() { Title = "Alerta", Message = ex.Message });
                    }
                    finally
                    {
                        // Runs even when the gate was already closed and no loading dialog was
                        // shown.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Publishes the command parameter as a string through the event aggregator, for any
        /// MessageSentEvent subscriber. A non-string parameter makes the cast throw.
        /// </summary>
        public ICommand NextScheduleCommand
        {
            get
            {
                return new Command((value) =>
                {
                    _eventAggregator.GetEvent<MessageSentEvent>().Publish((string)value);
                });
            }
        }

        /// <summary>
        /// Asks the server to release the price for UuidServiceCalendar. If no error comes back,
        /// the button text becomes ClinicFullPrice. The result is not read for a price.
        /// </summary>
        public ICommand TapAtShowValue
        {
            get
            {
                return new Command(async (value) =>
                {
                    try
                    {
                        if (isShowValue)
                        {
                            UserDialogs.Instance.ShowLoading("");
                            var result = await Service.UserServices.ShowPrice(this.UuidServiceCalendar, Service.Infra.DalvaRioApplication.AccessTokenToLogin);
                            if (result.Error == null)
                            {
                                // Shows the price string already stored on this item, not a value
                                // from the response.
                                ShowValueText = ClinicFullPrice;
                            }
                            // Like the phone gate, this closes even when the server returned an
                            // error.
                            isShowValue = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig() { Title = "Alerta", Message = ex.Message });
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Opens ClinicDetailPage with the professional, the price text, both image flags and a
        /// schedule. If building the parameters or navigating throws, the exception is shown in an
        /// alert and the page is not opened.
        /// </summary>
        public ICommand TapAtCard
        {
            get
            {
                return new Command(async (value) =>
                {
                    try
                    {
                    // Starts from a fresh Schedule each tap, so a schedule left by TapAtHour is
                    // not carried over unless the parameter supplies one.
                    Schedule = new Schedule();
                    // Stays null here, so the detail page always receives a null ScheduleDuration
                    // from this command.
                    ScheduleDuration _theScheduleDuration = null;

                    NavigationParameters npClinic = new NavigationParameters();
                    npClinic.Add("Professional", ProfessionalInfo);
                    npClinic.Add("ClinicFullPrice", ClinicFullPrice);
                    npClinic.Add("ProfessionalImageIsVisible", ProfessionalImageIsVisible);
                    npClinic.Add("ClinicImageIsVisible", ClinicImageIsVisible);
                    if (value is Schedule)
                    {
                        Schedule = value as Schedule;
                    }
                    if (ProfessionalInfo != null)
                    {
                        Schedule.Professional = ProfessionalInfo;
                    }
                    npClinic.Add("Schedule", Schedule);
                    // With no professional or an empty calendar list, this line throws. The catch
                    // below turns that into an alert.
                    npClinic.Add("SelectedDate", Convert.ToDateTime(Schedule.Professional.ServiceCalendars.FirstOrDefault().Date));
                    npClinic.Add("ScheduleDuration", _theScheduleDuration);
                    await _navigationService.NavigateAsync("ClinicDetailPage", npClinic);
                    }
                    catch (Exception ex)
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig() { Title = "Alerta", Message = ex.Message });
                    }
                });
            }
        }
        #endregion

        public Schedule ScheduleClinicTabbedPage
        {
            get { return _scheduleClinicTabbedPage; }
            set { SetProperty(ref _scheduleClinicTabbedPage, value); }
        }

        public List<ScheduleTime> ServiceCalendars
        {
            get { return _serviceCalendars; }
            set { SetProperty(ref _serviceCalendars, value); }
        }

        public DateTime ClinicDate
        {
            get { return _clinicDate; }
            set { SetProperty(ref _clinicDate, value); }
        }

        public string TypeSpecialities
        {
            get { return _typeSpecialities; }
            set { SetProperty(ref _typeSpecialities, value); }
        }

        public bool ShowPhoneIsVisible
        {
            get { return _showPhoneIsVisible; }
            set { SetProperty(ref _showPhoneIsVisible, value); }
        }

        public bool AvaliationsIsVisible
        {
            get { return _avaliationsIsVisible; }
            set { SetProperty(ref _avaliationsIsVisible, value); }
        }

        public bool NextDayScheduleIsVisible
        {
            get { return _nextDayScheduleIsVisible; }
            set { SetProperty(ref _nextDayScheduleIsVisible, value); }
        }

        public string NextDaySchedule
        {
            get { return _nextDaySchedule; }
            set { SetProperty(ref _nextDaySchedule, value); }
        }

        public string Specialties
        {
            get { return _specialties; }
            set { SetProperty(ref _specialties, value); }
        }

        public string Avaliations
        {
            get { return _avaliations; }
            set { SetProperty(ref _avaliations, value); }
        }

        public float RatingAvg
        {
            get { return _ratingAvg; }
            set { SetProperty(ref _ratingAvg, value); }
        }

        public float RatingAmount
        {
            get { return _ratingAmount; }
            set { SetProperty(ref _ratingAmount, value); }
        }

        public bool HasScheduleTime
        {
            get { return _hasScheduleTime; }
            set { SetProperty(ref _hasScheduleTime, value); }
        }

        public bool HasNotScheduleTime
        {
            get { return _hasNotScheduleTime; }
            set { SetProperty(ref _hasNotScheduleTime, value); }
        }

        public string NextScheduleTimeText
        {
            get { return _nextScheduleTimeText; }
            set { SetProperty(ref _nextScheduleTimeText, value); }
        }

        public string ClinicName
        {
            get { return _clinicName; }
            set { SetProperty(ref _clinicName, value); }
        }

        public string ProfessionalName
        {
            get { return _professionalName; }
            set { SetProperty(ref _professionalName, value); }
        }

        public string ClinicAddress
        {
            get { return _clinicAddress; }
            set { SetProperty(ref _clinicAddress, value); }
        }

        public string ClinicNeighborhood
        {
            get { return _clinicNeighborhood; }
            set { SetProperty(ref _clinicNeighborhood, value); }
        }

        public string ClinicCity
        {
            get { return _clinicCity; }
            set { SetProperty(ref _clinicCity, value); }
        }

        public string NameAndLicense
        {
            get { return _nameAndLicense; }
            set { SetProperty(ref _nameAndLicense, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string ClinicCareStart
        {
            get { return _clinicCareStart; }
            set { SetProperty(ref _clinicCareStart, value); }
        }

        public string ClinicImage
        {
            get { return _clinicImage; }
            set { SetProperty(ref _clinicImage, value); }
        }

        public string ClinicDalvaRioPrice
        {
            get { return _clinicDalvaRioPrice; }
            set { SetProperty(ref _clinicDalvaRioPrice, value); }
        }

        public string ClinicDocument
        {
            get { return _clinicDocument; }
            set { SetProperty(ref _clinicDocument, value); }
        }

        /// <summary>
        /// Starts as "VER TELEFONE" and is rewritten once by TapAtShowPhone to the phone list or
        /// "Indisponível".
        /// </summary>
        public string ShowPhoneText
        {
            get { return _showPhoneText; }
            set { SetProperty(ref _showPhoneText, value); }
        }

        public string ShowValueText
        {
            get { return _showValueText; }
            set { SetProperty(ref _showValueText, value); }
        }

        /// <summary>
        /// A ready-made string, copied as-is into ShowValueText and passed to the detail page.
        /// </summary>
        public string ClinicFullPrice
        {
            get { return _clinicFullPrice; }
            set { SetProperty(ref _clinicFullPrice, value); }
        }

        /// <summary>
        /// The identifier sent to both the ShowPhone and ShowPrice requests.
        /// </summary>
        public string UuidServiceCalendar
        {
            get { return _uuidServiceCalendar; }
            set { SetProperty(ref _uuidServiceCalendar, value); }
        }

        public bool SchedulesIsVisible
        {
            get { return _schedulesIsVisible; }
            set { SetProperty(ref _schedulesIsVisible, value); }
        }

        public bool ShowValueTextIsVisible
        {
            get { return _showValueTextIsVisible; }
            set { SetProperty(ref _showValueTextIsVisible, value); }
        }

        public bool ClinicImageIsVisible
        {
            get { return _clinicImageIsVisible; }
            set { SetProperty(ref _clinicImageIsVisible, value); }
        }

        public bool ProfessionalImageIsVisible
        {
            get { return _professionalImageIsVisible; }
            set { SetProperty(ref _professionalImageIsVisible, value); }
        }

        public string ClinicOperators
        {
            get { return _clinicOperators; }
            set { SetProperty(ref _clinicOperators, value); }
        }

        public string UuidServiceProvider
        {
            get { return _uuidServiceProvider; }
            set { SetProperty(ref _uuidServiceProvider, value); }
        }

        public string ProfId
        {
            get { return _profId; }
            set { SetProperty(ref _profId, value); }
        }
    }
}
