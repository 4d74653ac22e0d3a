/*
 * Shows one professional's details and time slots for a single day. OnNavigatedTo stores the
 * values passed in and starts a fetch, and the day commands move ClinicDate and fetch again. A
 * fetch with results takes the first professional and links it to the Schedule object. It then
 * copies the details into the bound strings through LoadDataScreen, which finishes by calling the
 * AddTime callback. Tapping an hour passes the stored values, the date, the professional and the
 * slot on to the checkout page.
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
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ClinicPageViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        Prism.Navigation.INavigationService _navigationService;
        Exam _selectedExam;
        PaymentMode _paymentMode;
        string _selectedSearch;
        Clinic clinic;
        /// <summary>
        /// Invoked at the end of every LoadDataScreen run, so it must be assigned before the first
        /// fetch returns results. Invoking a null delegate throws NullReferenceException, which the
        /// fetch's general catch turns into an alert.
        /// </summary>
        public Action AddTime;
        public System.Collections.ObjectModel.ObservableCollection<ScheduleDuration> ScheduleList;
        ProfessionalInfo _professional;
        Schedule _schedule { get; set; }

        /// <summary>
        /// Starts at the current moment, but only the date part reaches the request, through the
        /// yyyy-MM-dd format.
        /// </summary>
        private DateTime _clinicDate = DateTime.Now;
        public DateTime ClinicDate
        {
            get { return _clinicDate; }
            set { SetProperty(ref _clinicDate, value); }
        }

        string _clinicName;
        public string ClinicName
        {
            get { return _clinicName; }
            set { SetProperty(ref _clinicName, value); }
        }

        string _clinicAddress;
        public string ClinicAddress
        {
            get { return _clinicAddress; }
            set { SetProperty(ref _clinicAddress, value); }
        }

        string _clinicCity;
        public string ClinicCity
        {
            get { return _clinicCity; }
            set { SetProperty(ref _clinicCity, value); }
        }

        string _clinicType;
        public string ClinicType
        {
            get { return _clinicType; }
            set { SetProperty(ref _clinicType, value); }
        }

        string _clinicCareStart;
        public string ClinicCareStart
        {
            get { return _clinicCareStart; }
            set { SetProperty(ref _clinicCareStart, value); }
        }

        public ClinicPageViewModel(Prism.Navigation.INavigationService navigationService)
        {
            this.ScheduleList = new ObservableCollection<ScheduleDuration>();
            _navigationService = navigationService;
            // An empty ProfessionalInfo, so bindings to Professional have an object before the
            // first fetch replaces it.
            this.Professional = new ProfessionalInfo();
        }

        async Task GetProfessionalInformationAsync()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("", null);

                // Unlike the list page, this request sends no OnlyWithSchedule value. Both bounds
                // are ClinicDate's day, so the search spans that single day.
                var request = new SearchScheduleRequest { Description = string.Empty, DateStart = ClinicDate.ToString("yyyy-MM-dd"), DateEnd = ClinicDate.ToString("yyyy-MM-dd") };
                var response = await UserServices.GetSearchSchedule(request);

                // An error reply, a null list or an empty list leaves Professional, _schedule and
                // the screen strings as they were. The Count check means FirstOrDefault below
                // always finds an item.
                if (response.Error == null
                    && response.Response.Items != null
                    && response.Response.Items.Count > 0)
                {
                    Professional = response.Response.Items.FirstOrDefault();
                    // TapAtHour passes this same Schedule object to the checkout page, so it
                    // carries the professional shown on screen.
                    _schedule.Professional = Professional;                    
                    LoadDataScreen();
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

        /// <summary>
        /// Only assigns members of the clinic field and never creates it, so the field must already
        /// hold a Clinic when this runs.
        /// </summary>
        public void LoadClinic()
        {
            this.clinic.IDClinic = 14;
            this.clinic.Name = "Clinica Exemplo";
            this.clinic.Address = "Rua Exemplo, 100 2º Andar";
            this.clinic.City = "Cidade Exemplo - SP";
            this.clinic.CareType = "Consulta em Consultório";
            this.clinic.CareStart = "Atende a partir de 14 anos de idade";
            this.clinic.Image = "DefaultClinicImage.png";
            this.clinic.FullPrice = 59.00;
            this.clinic.DalvaRioPrice = 49.00;
            this.clinic.Avaliable10 = true;
            this.clinic.Avaliable11 = true;
            this.clinic.Avaliable12 = true;
            this.clinic.Avaliable13 = true;
        }

        public void LoadDataScreen()
        {
            this.ClinicName = Professional.Name;
            // With street S, number N and complement C the result is "S N - C". The " - "
            // separator stays even when the complement is empty.
            this.ClinicAddress = Professional.Location.Street + " " + Professional.Location.StreetNumber + " - " + Professional.Location.StreetComplement;
            this.ClinicCity = Professional.Location.CityName;
            // The care type and age text are fixed strings, not taken from the professional.
            this.ClinicType = "Consulta em Consultório";
            this.ClinicCareStart = "Atende a partir de 14 anos de idade";
            this.ClinicImage = Professional.PhotoPresentation;
            // The prices are fixed numbers. F2 formats with the current culture, so 57 becomes "R$
            // 57.00" or "R$ 57,00" depending on its decimal separator.
            this.ClinicFullPrice = string.Format("R$ {0:F2}", 57);
            this.ClinicDalvaRioPrice = string.Format("R$ {0:F2}", 37);

            // Runs last, after every bound string is set, so the callback sees the finished screen
            // values.
            AddTime.Invoke();
        }

        string _clinicImage;

        public string ClinicImage
        {
            get { return _clinicImage; }
            set
            {
                SetProperty(ref _clinicImage, value);
            }
        }

        string _clinicDalvaRioPrice;

        public string ClinicDalvaRioPrice
        {
            get { return _clinicDalvaRioPrice; }
            set
            {
                SetProperty(ref _clinicDalvaRioPrice, value);
            }
        }

        string _clinicFullPrice;

        public string ClinicFullPrice
        {
            get { return _clinicFullPrice; }
            set
            {
                SetProperty(ref _clinicFullPrice, value);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Resetting first means a visit without a Schedule parameter starts from a new
            // Schedule instead of keeping an earlier one.
            this._schedule = new Schedule();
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

            // Not awaited, so OnNavigatedTo returns while the fetch runs. Errors are handled
            // inside the fetch.
            GetProfessionalInformationAsync();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public ProfessionalInfo Professional
        {
            get { return _professional; }
            set { SetProperty(ref _professional, value); }
        }

        public System.Windows.Input.ICommand TapGoNextDay
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    // Each run moves the date by one day and refetches without awaiting. The
                    // loading overlay shows until the reply arrives.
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
                    // The command parameter must be a ScheduleDuration; anything else throws
                    // InvalidCastException.
                    var scheduleDuration = (ScheduleDuration)value;

                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("SelectedDate", ClinicDate);
                    navigationParams.Add("ProfessionalInfo", Professional);
                    navigationParams.Add("SelectedSearch", _selectedSearch);
                    navigationParams.Add("PaymentModeSelected", _paymentMode);
                    navigationParams.Add("ExamSelected", _selectedExam);
                    navigationParams.Add("Schedule", _schedule);
                    navigationParams.Add("ScheduleDuration", scheduleDuration);
                    // Professional here is the first item of the last fetch that had results, or
                    // the empty one from the constructor if none has succeeded. The navigation
                    // task is not awaited.
                    _navigationService.NavigateAsync("CheckoutPage", navigationParams);
                });
            }
        }
    }
}
