/*
 * Backs a form for recording sleep: the user rates sleep quality by tapping one of five stars,
 * sets a start time and picks a date. Each star command sets SleepQuality to its own code and
 * reassigns all five star images, so stars up to the tapped one turn yellow and the rest turn
 * grey. The add command requires a quality and stores the entry in the local database. On success
 * it adds a one-point score, creates or increments the user's running total, and navigates back
 * with the page configuration and the date.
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

    public class AddSleepPageViewModel : BaseNavigationViewModel, INavigationAware {
        /// <summary>
        /// Assigned in OnNavigatedTo when a non-null configuration arrives, and handed back after a
        /// successful save. It stays null otherwise.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;
        /// <summary>
        /// Shown until LoadPageCaracteristics replaces it once a configuration arrives.
        /// </summary>
        private string _title = "Gráfico";
        /// <summary>
        /// Starts at 8 hours. The add command saves its TotalHours as the entry's Value.
        /// </summary>
        private TimeSpan _startSleep = new TimeSpan(8, 0, 0);
        private TimeSpan _endSleep;
        private Color _navigationBarColor = Color.Transparent;
        private INavigationService _navigationService;
        /// <summary>
        /// Stays null until a star is tapped, and the add command refuses to save while it is null
        /// or empty.
        /// </summary>
        private string _sleepQuality;
        /// <summary>
        /// All star images start as the grey name. The star commands switch each one between the
        /// grey and yellow names.
        /// </summary>
        private string _starOne = "GreyStar";
        private string _starTwo = "GreyStar";
        private string _starThree = "GreyStar";
        private string _starFour = "GreyStar";
        private string _starFive = "GreyStar";
        /// <summary>
        /// Stays at the construction time unless the bound picker changes it, because OnNavigatedTo
        /// here does not read a date.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public TimeSpan StartSleep {
            get => _startSleep;
            set => SetProperty(ref _startSleep, value);
        }

        public TimeSpan EndSleep {
            get => _endSleep;
            set => SetProperty(ref _endSleep, value);
        }

        public Color NavigationBarColor {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public string SleepQuality {
            get => _sleepQuality;
            set => SetProperty(ref _sleepQuality, value);
        }

        public string StarOne {
            get => _starOne;
            set => SetProperty(ref _starOne, value);
        }

        public string StarTwo {
            get => _starTwo;
            set => SetProperty(ref _starTwo, value);
        }

        public string StarThree {
            get => _starThree;
            set => SetProperty(ref _starThree, value);
        }

        public string StarFour {
            get => _starFour;
            set => SetProperty(ref _starFour, value);
        }

        public string StarFive {
            get => _starFive;
            set => SetProperty(ref _starFive, value);
        }

        public DateTime SelectedDate {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DateTime MaxDate {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        public AddSleepPageViewModel(INavigationService navigationService)
            : base(navigationService) {
            _navigationService = navigationService;
        }

        public void LoadPageCaracteristics() {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Novo Registro de Sono";
        }

        public override ICommand TapBack {
            get { return new Command(async () => { await _navigationService.GoBackAsync(); }); }
        }


        /// <summary>
        /// Sets the one-star quality code and colours only the first star yellow. Every star
        /// command assigns all five images, so tapping a lower star after a higher one turns the
        /// extra stars grey again. For example, tapping three after five leaves stars four and five
        /// grey.
        /// </summary>
        public ICommand TapStarOne {
            get { return new Command(() => {
                SleepQuality = "at0018";
                StarOne = "YellowStar";
                StarTwo = "GreyStar";
                StarThree = "GreyStar";
                StarFour = "GreyStar";
                StarFive = "GreyStar";
            }); }
        }

        /// <summary>
        /// Sets the two-star code and turns stars one and two yellow.
        /// </summary>
        public ICommand TapStarTwo {
            get { return new Command(() => {
                SleepQuality = "at0019";
                StarOne = "YellowStar";
                StarTwo = "YellowStar";
                StarThree = "GreyStar";
                StarFour = "GreyStar";
                StarFive = "GreyStar";
            }); }
        }

        /// <summary>
        /// Sets the three-star code and turns stars one to three yellow.
        /// </summary>
        public ICommand TapStarThree {
            get { return new Command(() => {
                SleepQuality = "at0020";
                StarOne = "YellowStar";
                StarTwo = "YellowStar";
                StarThree = "YellowStar";
                StarFour = "GreyStar";
                StarFive = "GreyStar";
             }); 
            }
        }

        /// <summary>
        /// Sets the four-star code and turns stars one to four yellow.
        /// </summary>
        public ICommand TapStarFour {
            get { return new Command(() => {
                SleepQuality = "at0021";
                StarOne = "YellowStar";
                StarTwo = "YellowStar";
                StarThree = "YellowStar";
                StarFour = "YellowStar";
                StarFive = "GreyStar";
            });
            }
        }

        /// <summary>
        /// Sets the five-star code and turns all five stars yellow.
        /// </summary>
        public ICommand TapStarFive {
            get { return new Command(() => {
                SleepQuality = "at0022";
                StarOne = "YellowStar";
                StarTwo = "YellowStar";
                StarThree = "YellowStar";
                StarFour = "YellowStar";
                StarFive = "YellowStar";
            }); }
        }


        public ICommand TapAddButton {
            get {
                return new Command(async () => {
                    // Every branch below, and the catch, hides this loading dialog.
                    UserDialogs.Instance.ShowLoading("");
                     try {
                        // Only the quality is checked, because the start time and the date always
                        // hold a value.
                        if(!string.IsNullOrEmpty(SleepQuality)) {



                            var deviceInfo = new DeviceInfoRequest() {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };
                            var dateMethods = new DateTimeMethods();

                            // Value is StartSleep in hours rounded to two places. For example,
                            // 7:20 gives 7.3333, which is stored as 7.33. RegisterDate comes from
                            // the converted picked date, and ImputDate is the current time.
                            var sleep = new DalvaRio.Service.AsyncOff.Models.SleepInfo {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                Unit = "h",
                                RegisterDate = dateMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                ImputDate = DateTime.Now,
                                SleepQuality = SleepQuality,
                                ManualImput = true,
                                Value = (float) Math.Round(StartSleep.TotalHours, 2),
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                SyncStatus = false,
                                IsDeleted = false
                            };

                            // A result above 0 counts as a successful insert. The score takes
                            // sleep.Id, so it relies on the save having set the Id on this object.
                            if(await App.Database.SaveSleepInfoAsync(sleep) > 0) {

                                // One point per saved entry, linked back to it through ScoreOf and
                                // ScoreOfId. Its RegisterDate is the unconverted SelectedDate.
                                var score = new Scoring {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    RegisterDate = SelectedDate,
                                    ScoreOf = "Sleep",
                                    ScoreOfId = sleep.Id,
                                    ScoreValue = 1,
                                    SyncStatus = false
                                };
                                await App.Database.SaveScoreAsync(score);
                                // Creates the running total at 1 the first time, otherwise adds 1
                                // to the stored total and updates it.
                                var analiticalScore = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                                if (analiticalScore == null) {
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

                                UserDialogs.Instance.Toast("Novo registro de sono adicionado com sucesso.", TimeSpan.FromSeconds(3));

                                UserDialogs.Instance.HideLoading();
                                var navigationParams = new NavigationParameters();
                                // Returns the configuration and SelectedDate as a current-culture
                                // string under the same keys the pressure form reads.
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
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "Por favor, informe a qualidade do sono" });
                        }
                    }
                    catch(Exception) {
                        // Any exception only hides the loading dialog. The user sees no alert and
                        // stays on the page.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Only the configuration is read here, and the title and colour are applied only when it
        /// is non-null. A passed currentDate is ignored.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters) {
            if(parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null) {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }
        }
    }
}
