/*
 * Shows, one day at a time, the professionals that have schedule slots, each in its own row view
 * model. OnNavigatedTo stores the search, exam, payment mode and schedule handed in by the
 * previous page, then starts a fetch. The day commands shift ClinicDate and fetch again. Each
 * successful fetch rebuilds Professionals in place. Tapping an hour forwards the stored values,
 * the date and the tapped slot to the checkout page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ClinicListPageViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        Exam _selectedExam;
        PaymentMode _paymentMode;
        string _selectedSearch;
        Clinic clinic;
        public Action AddTime;
        public System.Collections.ObjectModel.ObservableCollection<ScheduleDuration> ScheduleList;
        ProfessionalInfo _professional;
        Schedule _schedule { get; set; }
        Prism.Navigation.INavigationService _navigationService;
        Prism.Events.IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts at the current moment, including the time of day. Only the date part reaches the
        /// request, through the yyyy-MM-dd format.
        /// </summary>
        private DateTime _clinicDate = DateTime.Now;
        public DateTime ClinicDate
        {
            get { return _clinicDate; }
            set { SetProperty(ref _clinicDate, value); }
        }

        public ClinicListPageViewModel(Prism.Navigation.INavigationService navigationService, Prism.Events.IEventAggregator eventAggregator = null)
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            // Created once here, then cleared and refilled in place by each fetch, so a view bound
            // to it sees the changes without the property being replaced.
            this.Professionals = new ObservableCollection<ClinicListItemViewModel>();
        }

        public ObservableCollection<ClinicListItemViewModel> Professionals { get; set; }

        async Task GetProfessionalInformationAsync()
        {
            try
            {
                // The overlay is hidden in the finally block, so it closes on success, on an error
                // reply and on any exception.
                UserDialogs.Instance.ShowLoading("", null);

                // Start and end are the same yyyy-MM-dd string, so the search covers only
                // ClinicDate's day. Moving ClinicDate by one day moves both bounds together.
                var request = new SearchScheduleRequest { Description = string.Empty, DateStart = ClinicDate.ToString("yyyy-MM-dd"), DateEnd = ClinicDate.ToString("yyyy-MM-dd"), OnlyWithSchedule = 1 };
                
                var response = await UserServices.GetSearchSchedule(request);

                // Each professional of the day becomes a row with its slots; the first is the one
                // TapAtHour hands on. An error reply leaves the rows as they were.
                if (response.Error == null && response.Response.Items != null)
                {
                    Professional = response.Response.Items.FirstOrDefault();
                    Professionals.Clear();
                    foreach (var professionalInfo in response.Response.Items)
                        Professionals.Add(new ClinicListItemViewModel(_navigationService, _eventAggregator) { ProfessionalInfo = professionalInfo, ServiceCalendars = professionalInfo.ServiceCalendars, Schedule = _schedule });
                }
            }
            catch (WebException) { }
            catch (HttpRequestException) { }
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
                UserDialogs.Instance.HideLoading();
            }
        }

        public ProfessionalInfo Professional
        {
            get { return _professional; }
            set { SetProperty(ref _professional, value); }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            _schedule = new Schedule();
            // Resetting first means a visit without a Schedule parameter starts from a new
            // Schedule instead of keeping the one from an earlier visit.
            if (parameters.ContainsKey("SelectedSearch"))
            {
                _selectedSearch = parameters["SelectedSearch"].ToString();
            }
            if (parameters.ContainsKey("ExamSelected"))
            {
                _selectedExam = parameters["ExamSelected"] as Exam;
            }
            if (parameters.ContainsKey("PaymentModeSelected"))
            {
                _paymentMode = parameters["PaymentModeSelected"] as PaymentMode;
            }
            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = parameters["Schedule"] as Schedule;
            }

            // Not awaited, so OnNavigatedTo returns while the fetch runs. Its exceptions are
            // handled inside the fetch.
            GetProfessionalInformationAsync();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public System.Windows.Input.ICommand TapGoNextDay
        {
            get
            {
                // A new Command is built on each read of the property. Each run moves the date by
                // one day and refetches without awaiting.
                return new Xamarin.Forms.Command(() =>
                {
                    this.ClinicDate = this.ClinicDate.AddDays(1);
                    GetProfessionalInformationAsync();
                });
            }
        }

        public System.Windows.Input.ICommand TapGoBackDay
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    this.ClinicDate = this.ClinicDate.AddDays(-1);
                    GetProfessionalInformationAsync();
                });
            }
        }

        public System.Windows.Input.ICommand TapAtHour
        {
            get
            {
                return new Xamarin.Forms.Command(value =>
                {
                    // The command parameter must be a ScheduleDuration; any other type throws
                    // InvalidCastException here.
                    var scheduleDuration = (ScheduleDuration)value;

                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("SelectedDate", ClinicDate);
                    navigationParams.Add("ProfessionalInfo", Professional);
                    navigationParams.Add("SelectedSearch", _selectedSearch);
                    navigationParams.Add("PaymentModeSelected", _paymentMode);
                    navigationParams.Add("ExamSelected", _selectedExam);
                    navigationParams.Add("Schedule", _schedule);
                    navigationParams.Add("ScheduleDuration", scheduleDuration);
                    // Four of the seven keys are the ones OnNavigatedTo reads, so the values this
                    // page received are handed on under the same names. The navigation task is not
                    // awaited.
                    _navigationService.NavigateAsync("CheckoutPage", navigationParams);
                });
            }
        }
    }
}
