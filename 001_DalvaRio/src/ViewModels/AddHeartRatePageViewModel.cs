/*
 * Lets the user record one heart-rate reading by hand and stores it in the local database along
 * with a score entry. The page expects a ChartPageConfiguration through OnNavigatedTo, which sets
 * the bar color and the title. TapAddButton then checks the value and saves a HeartRateInfo. It
 * saves a 1-point Scoring linked to that reading, then creates or increments the user's
 * AnaliticalScoring total. Finally it navigates back, passing the configuration and the chosen
 * date. All new records are written with SyncStatus false.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class AddHeartRatePageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Set only in OnNavigatedTo, when the parameter is present and not null; otherwise it
        /// stays null, and a successful save passes it back as it is.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;
        INavigationService _navigationService;
        /// <summary>
        /// Placeholder title; LoadPageCaracteristics replaces it once a configuration arrives.
        /// </summary>
        string _title = "Gráfico";
        float _heartRateValue;
        Color _navigationBarColor = Color.Transparent;
        /// <summary>
        /// Both dates are taken once, when the view model is built; nothing in this class refreshes
        /// MaxDate later.
        /// </summary>
        DateTime _selectedDate = DateTime.Now;
        DateTime _maxDate = DateTime.Now;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public float HeartRateValue
        {
            get { return _heartRateValue; }
            set { SetProperty(ref _heartRateValue, value); }
        }

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set
            {
                SetProperty(ref _navigationBarColor, value);
            }
        }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                SetProperty(ref _selectedDate, value);
            }
        }

        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { SetProperty(ref _maxDate, value); }
        }

        public AddHeartRatePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Reads PageConfiguration.NavigationColor directly, so it must only run after
        /// PageConfiguration is set; OnNavigatedTo calls it only in that case.
        /// </summary>
        public void LoadPageCaracteristics()
        {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Novo Registro de Batimentos Cardiacos";
        }

        /// <summary>
        /// Every read of this property builds a new Command instance.
        /// </summary>
        public override System.Windows.Input.ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }

        public System.Windows.Input.ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    // The loading dialog is shown before the try, so each branch below hides it on
                    // its own: on success, on an invalid value, on a failed save and on an
                    // exception.
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        // Zero and negative values are rejected with an alert; no upper bound is
                        // checked here.
                        if (HeartRateValue > 0)
                        {
                            // The device description is serialized to a JSON string and stored in
                            // the record's DeviceInfo field.
                            DeviceInfoRequest deviceInfo = new DeviceInfoRequest()
                            {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };

                            DateTimeMethods util = new DateTimeMethods();

                            #region Salvar no DB
                            // RegisterDate is SelectedDate passed through DateTimeMethods, while
                            // ImputDate is the moment of saving; HeartRateType is a fixed code
                            // stored as it is.
                            HeartRateInfo heartRate = new HeartRateInfo
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                Unit = "BPM",
                                RegisterDate = util.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                ImputDate = DateTime.Now,
                                HeartRateType = "at1027",
                                ManualImput = true,
                                Value = HeartRateValue,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                SyncStatus = false,
                                IsDeleted = false
                            };

                            // Only a result greater than zero counts as saved; otherwise the
                            // loading is hidden and the page stays open with no message.
                            if(await App.Database.SaveHeartRateInfoAsync(heartRate) > 0)
                            {
                                // The score reads heartRate.Id after the save and uses the raw
                                // SelectedDate, not the converted one, as its RegisterDate.
                                Scoring mScoring = new Scoring
                                {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    RegisterDate = SelectedDate,
                                    ScoreOf = "HeartRate",
                                    ScoreOfId = heartRate.Id,
                                    ScoreValue = 1,
                                    SyncStatus = false
                                };

                                await App.Database.SaveScoreAsync(mScoring);
                                // Keeps one running total per user: with no row yet a new one
                                // starts at 1, otherwise the total grows by 1, e.g. 10 becomes 11.
                                var result = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                                if (result == null)
                                {
                                    AnaliticalScoring mAnalitical = new AnaliticalScoring
                                    {
                                        TotalScore = 1,
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    };

                                    await App.Database.SaveAnaliticalScoringAsync(mAnalitical);
                                }
                                else
                                {
                                    result.TotalScore = result.TotalScore + 1;
                                    await App.Database.UpdateAnaliticalScoringAsync(result);
                                }

                                UserDialogs.Instance.Toast("Frequencia cardiaca adicionada com sucesso.", TimeSpan.FromSeconds(3));
                                UserDialogs.Instance.HideLoading();

                                // The previous page gets back the same configuration and the date
                                // as text from ToString, so its format follows the current
                                // culture.
                                NavigationParameters parameters = new NavigationParameters();
                                parameters.Add("chartPageConfiguration", PageConfiguration);
                                parameters.Add("currentDate", SelectedDate.ToString());
                                await _navigationService.GoBackAsync(parameters);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                            }
                            #endregion
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Title = "Alerta",
                                Message = "O valor informado é inválido."
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception, from building the record through navigation, only hides
                        // the loading; no message is shown and records already written stay
                        // written.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// The configuration is replaced only when the key exists and its value is not null; any
        /// other arrival keeps the current configuration and title.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
            {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }
        }
    }
}
