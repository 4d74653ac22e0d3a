/*
 * Lets the user record a blood-glucose reading with a value, a measurement kind and a date, stores
 * it locally and adds one scoring point for it. OnNavigatedTo takes a ChartPageConfiguration,
 * which colours the bar, sets the title and fills Kinds with five labels. It also takes an
 * optional currentDate that presets SelectedDate. TapAddButton validates the value and the kind,
 * maps the kind to a code with GetAtCode, saves a GlucoseInfo row, records a Scoring row and
 * raises the user's AnaliticalScoring total. It then navigates back with the configuration and the
 * date.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace DalvaRio.ViewModels
{
    public class AddGlucosePageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Stored from the navigation parameter and handed back unchanged on the add path. It stays
        /// null when no configuration arrived.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;
        /// <summary>
        /// Shown until LoadPageCaracteristics replaces it with the glucose title once a
        /// configuration arrives.
        /// </summary>
        private string _title = "Gráfico";
        private string _glucoseSelected;
        private string _glucoseValue;
        private Color _navigationBarColor = Color.Transparent;
        /// <summary>
        /// SelectedDate and MaxDate start at construction time; OnNavigatedTo may later overwrite
        /// SelectedDate from currentDate.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;
        private ObservableCollection<string> _kinds;
        private INavigationService _navigationService;

        public AddGlucosePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            Kinds = new ObservableCollection<string>();
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string GlucoseSelected
        {
            get => _glucoseSelected;
            set => SetProperty(ref _glucoseSelected, value);
        }

        public string GlucoseValue
        {
            get => _glucoseValue;
            set => SetProperty(ref _glucoseValue, value);
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public ObservableCollection<string> Kinds
        {
            get => _kinds;
            set => SetProperty(ref _kinds, value);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DateTime MaxDate
        {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        /// <summary>
        /// Requires a non-null PageConfiguration. The labels are appended to Kinds without clearing
        /// it first. They must match the case labels in GetAtCode exactly, because the selected
        /// label is mapped through that switch.
        /// </summary>
        public void LoadPageCaracteristics()
        {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Novo Registro de Glicemia";
            Kinds.Add("JEJUM");
            Kinds.Add("PÓS-REFEIÇÃO");
            Kinds.Add("PRÉ-REFEIÇÃO");
            Kinds.Add("GERAL");
            Kinds.Add("ANTES DE DORMIR");
        }

        /// <summary>
        /// Returns the code string for each of the five labels offered in Kinds, and null for any
        /// other text, including null. The parameter shares its name with the GlucoseSelected
        /// property and hides it inside this method.
        /// </summary>
        public string GetAtCode(string GlucoseSelected)
        {
            string Result = null;
            switch (GlucoseSelected)
            {
                case ("JEJUM"):
                    Result = "at0.92";
                    break;

                case ("PÓS-REFEIÇÃO"):
                    Result = "at0.93";
                    break;

                case ("PRÉ-REFEIÇÃO"):
                    Result = "at0.94";
                    break;

                case ("GERAL"):
                    Result = "at0.95";
                    break;

                case ("ANTES DE DORMIR"):
                    Result = "at0.114";
                    break;
            }

            return Result;
        }
        public override ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }
        /// <summary>
        /// Each read builds a new Command. The value is checked before the kind, and each failing
        /// check hides the loader before showing its alert. Any exception is caught and only hides
        /// the loader.
        /// </summary>
        public ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        if (Convert.ToDouble(GlucoseValue) > 0)
                        {
                            // A kind must be picked; null, empty or whitespace shows the
                            // select-kind alert.
                            if (!string.IsNullOrWhiteSpace(GlucoseSelected))
                            {
                                var deviceInfoRequest = new DeviceInfoRequest
                                {
                                    Font = Device.RuntimePlatform,
                                    Manufacturer = DeviceInfo.Manufacturer,
                                    Model = DeviceInfo.Model,
                                    Name = DeviceInfo.Name
                                };
                                DateTimeMethods dateTimeMethods = new DateTimeMethods();
                                // Unit is fixed to mg/dl. The value is parsed a second time and
                                // narrowed to float, and the code from GetAtCode is stored in
                                // CalorificIntake. RegisterDate uses the converted SelectedDate,
                                // while ImputDate is the current time.
                                var glucose = new GlucoseInfo
                                {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    Unit = "mg/dl",
                                    RegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                    ImputDate = DateTime.Now,
                                    Value = (float)Convert.ToDouble(GlucoseValue),
                                    CalorificIntake = GetAtCode(GlucoseSelected),
                                    DeviceInfo = JsonConvert.SerializeObject(deviceInfoRequest),
                                    SyncStatus = false,
                                    IsDeleted = false,
                                };
                                // Scoring, the toast and going back all happen only when the save
                                // result is nonzero. Otherwise only the loader is hidden and the
                                // page stays open with no message.
                                if (await App.Database.SaveGlucoseInfoAsync(glucose) > 0)
                                {
                                    // RegisterDate is SelectedDate as picked, without the
                                    // conversion used for the reading. ScoreOfId reads glucose.Id
                                    // after the save.
                                    var scoring = new Scoring
                                    {
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                        RegisterDate = SelectedDate,
                                        ScoreOf = "Glucose",
                                        ScoreOfId = glucose.Id,
                                        ScoreValue = 1,
                                        SyncStatus = false
                                    };
                                    await App.Database.SaveScoreAsync(scoring);

                                    // Keeps one running total per user: the first scored entry
                                    // creates it with 1 and later ones add 1, so 7 becomes 8.
                                    var score = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                                    if (score == null)
                                    {
                                        var scoreAnalitico = new AnaliticalScoring
                                        {
                                            TotalScore = 1,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                                        };
                                        await App.Database.SaveAnaliticalScoringAsync(scoreAnalitico);
                                    }
                                    else
                                    {
                                        score.TotalScore += 1;
                                        await App.Database.UpdateAnaliticalScoringAsync(score);
                                    }
                                    UserDialogs.Instance.Toast("Glicemia adicionada com sucesso.", TimeSpan.FromSeconds(3));
                                    UserDialogs.Instance.HideLoading();

                                    // The configuration and the date are passed to GoBackAsync as
                                    // parameters; the date travels as SelectedDate.ToString() in
                                    // the current culture.
                                    NavigationParameters navParams = new NavigationParameters();
                                    navParams.Add("chartPageConfiguration", PageConfiguration);
                                    navParams.Add("currentDate", SelectedDate.ToString());
                                    await _navigationService.GoBackAsync(navParams);

                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig
                                {
                                    Title = "Alerta",
                                    Message = "Selecione o tipo de GLICEMIA."
                                });
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Title = "Alerta",
                                Message = "A quantidade informada é inválida."
                            });
                        }
                    }
                    catch (Exception)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Each parameter is applied only when present and non-null. Without a configuration the
        /// bar stays transparent, Kinds stays empty and the title stays at its initial text.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("chartPageConfiguration"))
            {
                if (parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
                {
                    PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                    LoadPageCaracteristics();
                }
            }
            if (parameters.ContainsKey("currentDate"))
            {
                if (parameters.GetValue<string>("currentDate") != null)
                {
                    // DateTime.Parse uses the current culture and throws on text it cannot read.
                    // Any exception thrown here is not caught in this method.
                    SelectedDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
                }
            }
        }
    }
}
