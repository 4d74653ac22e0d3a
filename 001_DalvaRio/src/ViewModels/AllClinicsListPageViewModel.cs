/*
 * Lists clinics for ClinicDate by querying a remote schedule search and turning each returned
 * professional into a ClinicListItemViewModel. OnNavigatedTo stores the search, exam, payment mode
 * and Schedule passed in, then starts GetProfessionalInformationAsync without awaiting it, so
 * navigation completes while the request runs. All list items share this view model's navigation
 * service and event aggregator, plus one Schedule instance. Web and HTTP failures are silent,
 * other failures show their message, and the loading overlay is hidden in every case.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Utils;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DalvaRio.ViewModels
{
    public class AllClinicsListPageViewModel : BindableBase, INavigationAware
    {
        private Models.Exam _selectedExam;
        private PaymentMode _paymentMode;
        private string _selectedSearch;
        /// <summary>
        /// Reset to a new Schedule on each arrival and replaced by the "Schedule" parameter when
        /// one is passed. A value of another type makes the as-cast yield null.
        /// </summary>
        private Models.Schedule _schedule { get; set; }
        private Clinic clinic;
        private IEventAggregator _eventAggregator;
        public DateTime ClinicDate { get => _clinicDate; set => SetProperty(ref _clinicDate, value); }
        public ObservableCollection<Service.APIObjects.ScheduleDuration> ScheduleList;
        public ObservableCollection<ClinicListItemViewModel> Professionals { get; set; }
        private Service.APIObjects.ProfessionalInfo _professional;
        public Service.APIObjects.ProfessionalInfo Professional { get => _professional; set => SetProperty(ref _professional, value); }
        private DateTime _clinicDate = DateTime.Now;
        private INavigationService _navigationService;

        /// <summary>
        /// The event aggregator is optional and reaches each list item as given, so it may be null
        /// there.
        /// </summary>
        public AllClinicsListPageViewModel(INavigationService navigationService,
                                 IEventAggregator eventAggregator = null)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            this.Professionals = new ObservableCollection<ClinicListItemViewModel>();
        }

        public async Task GetProfessionalInformationAsync()
        {
            try
            {
                if (InternetInfo.HasInternet())
                {
                    UserDialogs.Instance.ShowLoading();

                    // Start and end are the same day, so the search covers only ClinicDate, sent
                    // as yyyy-MM-dd.
                    var searchSchedule = new SearchScheduleRequest()
                    {
                        OnlyWithSchedule = 0,
                        Description = string.Empty,
                        DateStart = this.ClinicDate.ToString("yyyy-MM-dd"),
                        DateEnd = this.ClinicDate.ToString("yyyy-MM-dd"),
                    };

                    ProfessionalResponse response = await UserServices.GetSearchSchedule(searchSchedule);

                    // With an error or no items, the list is left untouched, so results from an
                    // earlier load stay visible.
                    if (response.Error == null)
                    {
                        if (response.Response.Items != null && response.Response.Items.Count > 0)
                        {
                            Professionals.Clear();

                            foreach (var professionalInfo in response.Response.Items)
                            {
                                var professional = new ClinicListItemViewModel(_navigationService, _eventAggregator);
                                professional.ClinicName = professionalInfo.Name;
                                // Null location parts concatenate as empty text. For example,
                                // street "Rua A", number "10" and no complement give "Rua A 10 -
                                // ".
                                professional.ClinicAddress = professionalInfo?.Location?.Street + " " + professionalInfo?.Location?.StreetNumber + " - " + professionalInfo?.Location?.StreetComplement;
                                professional.ClinicCity = professionalInfo.Location?.CityName;
                                professional.NameAndLicense = "Consulta em Consultório";
                                professional.ClinicCareStart = "Atende a partir de 14 anos de idade";
                                professional.ClinicImage = professionalInfo.PhotoPresentation;                                
                                // Both prices are fixed numbers formatted to two decimals in the
                                // current culture, not values from the response.
                                professional.ClinicFullPrice = string.Format("R$ {0:F2}", 57);
                                professional.ClinicDalvaRioPrice = string.Format("R$ {0:F2}", 37);
                                professional.ServiceCalendars = professionalInfo.ServiceCalendars;
                                // The two flags are opposites, both derived from whether the
                                // professional has any service calendars.
                                professional.HasScheduleTime = professionalInfo.ServiceCalendars.Count > 0;
                                professional.HasNotScheduleTime = professionalInfo.ServiceCalendars.Count > 0 ? false : true;
                                // DayOfWeek counts Sunday as 0, so adding 1 maps it onto
                                // DayToString's 1 to 7 range; Saturday (6) becomes 7.
                                professional.NextScheduleTimeText = "Próximo Horário: " + DayToString((int)this.ClinicDate.DayOfWeek + 1) + ", " + this.ClinicDate.ToString("dd/MM/yyyy"); ;
                                professional.ProfessionalInfo = professionalInfo;
                                professional.Schedule = _schedule;

                                Professionals.Add(professional);
                            }
                        }
                    }
                }
                else
                {
                    InternetInfo.DisplayAlertCheckYourConnection();
                }
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException) { }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                {
                    Title = "Alerta",
                    Message = ex.Message
                });
            }
            finally
            {
                // Runs on every path, including offline, where the overlay was never shown.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Numbers outside 1 to 7 return an empty string.
        /// </summary>
        public string DayToString(int number)
        {
            switch (number)
            {
                case 1:
                    return "Domingo";                  
                case 2:
                    return "Segunda";
                case 3:
                    return "Terça";
                case 4:
                    return "Quarta";
                case 5:
                    return "Quinta";
                case 6:
                    return "Sexta";
                case 7:
                    return "Sábado";
                default:
                    return "";
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Starts with a fresh Schedule, so items get a non-null Schedule when no parameter is
            // passed.
            _schedule = new Models.Schedule();

            if (parameters.ContainsKey("SelectedSearch"))
            {
                _selectedSearch = parameters["SelectedSearch"].ToString();
            }

            if (parameters.ContainsKey("ExamSelected"))
            {
                _selectedExam = parameters["ExamSelected"] as Models.Exam;
            }

            if (parameters.ContainsKey("PaymentModeSelected"))
            {
                _paymentMode = parameters["PaymentModeSelected"] as PaymentMode;
            }

            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = parameters["Schedule"] as Models.Schedule;
            }

            // Not awaited; the method handles its own exceptions and hides the overlay itself.
            GetProfessionalInformationAsync();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
