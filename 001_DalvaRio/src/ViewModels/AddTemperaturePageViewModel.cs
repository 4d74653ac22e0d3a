/*
 * Backs a form for recording body temperature typed as text, together with a picked date. The add
 * command changes a dot to the current culture's decimal separator, parses the text, and accepts
 * only values strictly between 20 and 50. It saves the value rounded to two places in the local
 * database. On success it adds a one-point score, creates or increments the user's running total,
 * and navigates back with the page configuration and the date.
 */
namespace DalvaRio.ViewModels {
    using Acr.UserDialogs;
    using DalvaRio.Models;
    using DalvaRio.Service.APIRequest;
    using DalvaRio.Service.AsyncOff.Models;
    using DalvaRio.Service.Infra;
    using DalvaRio.Utils;
    using Newtonsoft.Json;
    using Prism.Navigation;
    using System;
    using System.Windows.Input;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class AddTemperaturePageViewModel : BaseNavigationViewModel, INavigationAware {
        public ChartPageConfiguration PageConfiguration;
        /// <summary>
        /// Short date of the construction time in the current culture. It does not follow
        /// SelectedDate.
        /// </summary>
        private string _todayDateText = DateTime.Now.ToShortDateString();
        private string _title = "Gráfico";
        /// <summary>
        /// Raw entry text. If it is still null when the add command runs, Contains throws and the
        /// catch only hides the loading dialog.
        /// </summary>
        private string _temperatureValue;
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;
        private Color _navigationBarColor = Color.Transparent;
        private INavigationService _navigationService;

        public string TodayDateText {
            get => _todayDateText;
            set => SetProperty(ref _todayDateText, value);
        }

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string TemperatureValue {
            get => _temperatureValue;
            set => SetProperty(ref _temperatureValue, value);
        }

        public DateTime SelectedDate {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DateTime MaxDate {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        public Color NavigationBarColor {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public AddTemperaturePageViewModel(INavigationService navigationService)
            : base(navigationService) {
            _navigationService = navigationService;
        }

        public void LoadPageCaracteristics() {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Novo Registro de Temperatura";
        }

        public override ICommand TapBack {
            get { return new Command(async () => { await _navigationService.GoBackAsync(); }); }
        }

        public ICommand TapAddButton {
            get {
                return new Command(async () => {
                    UserDialogs.Instance.ShowLoading("");
                    try {
                        var temperaturaFormatada = TemperatureValue;

                        // Replacing the dot lets input like 36.5 parse under a culture whose
                        // separator is a comma. Under a culture that already uses a dot, the
                        // replacement changes nothing.
                        if(TemperatureValue.Contains(".")) {
                            temperaturaFormatada = TemperatureValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                        }

                        // Both bounds are exclusive: 20 and 50 are rejected, while 20.1 and 49.9
                        // are accepted. Text that does not parse throws and reaches the catch
                        // without an alert.
                        if(Convert.ToDouble(temperaturaFormatada) > 20 && Convert.ToDouble(temperaturaFormatada) < 50) {
                            var deviceInfo = new DeviceInfoRequest() {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };
                            var dateMethods = new DateTimeMethods();
                            // Value is rounded to two places, so 36.456 becomes 36.46. The unit is
                            // fixed, RegisterDate comes from the converted picked date, and
                            // ImputDate is the current time.
                            var temperature = new TemperatureInfo {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                Unit = "°C",
                                RegisterDate = dateMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                ImputDate = DateTime.Now,
                                Value = (float)Math.Round(Convert.ToDouble(temperaturaFormatada), 2),
                                ManualImput = true,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                SyncStatus = false,
                                IsDeleted = false
                            };

                            // A result above 0 counts as a successful insert. The score takes
                            // temperature.Id, so it relies on the save having set the Id on this
                            // object.
                            if(await App.Database.SaveTemperatureInfoAsync(temperature) > 0) {

                                // One point per saved reading, linked back to it through ScoreOf
                                // and ScoreOfId, with the unconverted SelectedDate.
                                var score = new Scoring {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    RegisterDate = SelectedDate,
                                    ScoreOf = "Temperature",
                                    ScoreOfId = temperature.Id,
                                    ScoreValue = 1,
                                    SyncStatus = false
                                };
                                await App.Database.SaveScoreAsync(score);
                                // Creates the running total at 1 the first time, otherwise adds 1
                                // to the stored total and updates it.
                                var analiticalScore = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                                if(analiticalScore == null) {
                                    var novoAnaliticalScoring = new AnaliticalScoring() {
                                        TotalScore = 1,
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    };
                                    await App.Database.SaveAnaliticalScoringAsync(novoAnaliticalScoring);

                                }
                                else {
                                    analiticalScore.TotalScore += 1;
                                    await App.Database.UpdateAnaliticalScoringAsync(analiticalScore);
                                }


                                UserDialogs.Instance.Toast("Temperatura adicionada com sucesso.", TimeSpan.FromSeconds(3));

                                UserDialogs.Instance.HideLoading();
                                var navigationParams = new NavigationParameters();
                                // Returns the configuration and SelectedDate as a current-culture
                                // string.
                                navigationParams.Add("chartPageConfiguration", PageConfiguration);
                                navigationParams.Add("currentDate", SelectedDate.ToString());
                                await _navigationService.GoBackAsync(navigationParams);
                            }
                            else {
                                // A save that returns 0 or less only closes the loading dialog,
                                // with no message.
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        else {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "A temperatura informada é inválida." });
                        }
                    }
                    catch(Exception) {
                        // Any exception, including a parse failure, only hides the loading dialog.
                        // No alert is shown.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Only the configuration is read here, and the title and colour are applied when it is
        /// non-null. SelectedDate keeps its default.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters) {
            if(parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null) {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }
        }
    }
}
