/*
 * Lets the user record a physical activity with a type, a duration and a date, stores it in the
 * local database and credits the user one scoring point for it. OnNavigatedTo receives a
 * ChartPageConfiguration that colours the bar and is handed back when the page closes.
 * SearchActivitie fills Sugestions with ActivitiesList names that match ExerciseType.
 * InsertValueOfActivitie copies a picked name into ExerciseType and sets the check flag, which
 * blocks further suggestions until the next add. TapAddButton validates the fields, saves the
 * activity, adds a Scoring row, updates the per-user AnaliticalScoring total, then navigates back
 * with the configuration and the chosen date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    public class AddExercisePageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Set in OnNavigatedTo from the navigation parameter and sent back unchanged in the
        /// go-back parameters. It stays null when no configuration arrived.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;


        /// <summary>
        /// True after a suggestion is picked in InsertValueOfActivitie; while it is set,
        /// SearchActivitie clears the list and adds nothing. InsertValueOfActivitie resets it on an
        /// empty pick, and TapAddButton resets it at the end of every run.
        /// </summary>
        private bool check = false;
        private INavigationService _navigationService;

        public AddExercisePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            Sugestions = new ObservableCollection<string>();
        }

        /// <summary>
        /// The stored image is looked up by the fixed prefix plus the logged-in user's Uuid.
        /// FromStream takes a factory, so the bytes are fetched and a new MemoryStream built
        /// whenever the image source opens its stream, not during this call.
        /// </summary>
        public void LoadPerfilImage()
        {
            Images images = new Images();
            UserImage = ImageSource.FromStream(() => new System.IO.MemoryStream(images.GetByteArrayImageByName("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid)));
        }
        private string _exerciseType;
        public string ExerciseType
        {
            get => _exerciseType;
            set => SetProperty(ref _exerciseType, value);
        }

        private bool _thereAreSuggestions;
        public bool ThereAreSuggestions
        {
            get => _thereAreSuggestions;
            set => SetProperty(ref _thereAreSuggestions, value);
        }

        public ObservableCollection<string> Sugestions { get; set; }

        private string _title = "Adicionar Exercício";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private float _exerciseDuration;
        public float ExerciseDuration
        {
            get => _exerciseDuration;
            set => SetProperty(ref _exerciseDuration, value);
        }

        /// <summary>
        /// SelectedDate and MaxDate both start at the moment the view model is constructed, and
        /// nothing in this class moves MaxDate afterwards.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        private DateTime _maxDate = DateTime.Now;
        public DateTime MaxDate
        {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }


        private Color _navigationBarColor = Color.Transparent;
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        /// <summary>
        /// Goes back without parameters, unlike the add path, which returns the configuration and
        /// the date.
        /// </summary>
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
        /// Does the same as TapBack, but any exception raised by navigation is caught and ignored.
        /// </summary>
        public ICommand TapCancelButton
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await _navigationService.GoBackAsync();
                    }
                    catch (Exception)
                    {
                    }

                });
            }
        }

        /// <summary>
        /// Each read builds a new Command. Validation runs in this order: the activity type must be
        /// non-empty, then the duration must be at least 5. Each failure hides the loader before
        /// its alert. Any exception is caught and only hides the loader.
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
                        if (!string.IsNullOrEmpty(ExerciseType))
                        {
                            // Durations below 5 are rejected, so 4.5 shows the invalid-duration
                            // alert while 5 is saved.
                            if (ExerciseDuration >= 5)
                            {
                                var deviceInfoRequest = new DeviceInfoRequest
                                {
                                    Font = Device.RuntimePlatform,
                                    Manufacturer = DeviceInfo.Manufacturer,
                                    Model = DeviceInfo.Model,
                                    Name = DeviceInfo.Name
                                };

                                DateTimeMethods dateTimeMethods = new DateTimeMethods();
                                // PhysicalActivityRegisterDate is SelectedDate passed through
                                // ConvertDateTimePickerToDateTimeWithHour, while ImputDate is the
                                // current time. The duration is stored as ActivityValue, and the
                                // device details are stored as a JSON string.
                                var physicalActivities = new PhysicalActivitiesInfo
                                {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    Activity = ExerciseType,
                                    PhysicalActivityRegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                    ImputDate = DateTime.Now,
                                    ActivityValue = ExerciseDuration,
                                    ManualImput = true,
                                    DeviceInfo = JsonConvert.SerializeObject(deviceInfoRequest),
                                    SyncStatus = false,
                                };
                                // Scoring runs only when the save result is nonzero. ScoreOfId
                                // reads physicalActivities.Id after the save, so it takes whatever
                                // Id the save left on the object.
                                if (await App.Database.SavePhysicalActivitiesAsync(physicalActivities) > 0)
                                {
                                    // RegisterDate here is SelectedDate as picked, without the
                                    // conversion applied to the activity's own date. ScoreOf names
                                    // the kind of entry that earned the point.
                                    var scoring = new Scoring
                                    {
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                        RegisterDate = SelectedDate,
                                        ScoreOf = "PhysicalActivity",
                                        ScoreOfId = physicalActivities.Id,
                                        ScoreValue = 1,
                                        SyncStatus = false
                                    };
                                    await App.Database.SaveScoreAsync(scoring);

                                    // A single AnaliticalScoring per user holds the running total.
                                    // The first scored entry creates it with 1, and each later one
                                    // adds 1, so a total of 7 becomes 8.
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
                                    UserDialogs.Instance.Toast("Exercício adicionado com Sucesso.", TimeSpan.FromSeconds(3));
                                }

                                // Hiding the loader and going back happen whether or not the save
                                // reported rows; only scoring and the toast depend on it. The
                                // currentDate parameter is SelectedDate.ToString() in the current
                                // culture.
                                UserDialogs.Instance.HideLoading();

                                NavigationParameters navParams = new NavigationParameters();
                                navParams.Add("chartPageConfiguration", PageConfiguration);
                                navParams.Add("currentDate", SelectedDate.ToString());
                                await _navigationService.GoBackAsync(navParams);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig
                                {
                                    Title = "Alerta",
                                    Message = "A duração informada é inválida."
                                });
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Title = "Alerta",
                                Message = "O campo tipo de exercício deve ser preenchido."
                            });
                        }
                    }
                    catch (Exception)
                    {
                        UserDialogs.Instance.HideLoading();
                    }

                    // Runs after the success path, both alerts and the catch, so the next search
                    // can offer suggestions again.
                    check = false;
                });
            }
        }

        /// <summary>
        /// Sugestions is cleared first, so blank input or a set check flag leaves the list empty.
        /// Each activity name and the input both go through RemoveAccents before the test. The test
        /// is the ordinal string Contains, so any case handling comes from what RemoveAccents
        /// returns.
        /// </summary>
        public void SearchActivitie()
        {
            Sugestions.Clear();
            ActivitiesList actList = new ActivitiesList();
            StringFunctions stringFunctions = new StringFunctions();
            List<string> activitiesSugestions = new List<string>();
            if (!string.IsNullOrWhiteSpace(ExerciseType) && !string.IsNullOrEmpty(ExerciseType) && !check)
            {
                foreach(var i in actList.ListOfActivities())
                {
                    if (stringFunctions.RemoveAccents(i).Contains(stringFunctions.RemoveAccents(ExerciseType)))
                    {
                        activitiesSugestions.Add(i);
                    }
                }
                // Sorting on a bool in descending order puts names whose original text starts with
                // the accent-stripped input ahead of the rest. LINQ's OrderBy is stable, so each
                // group keeps its ActivitiesList order.
                foreach (var s in (from s in activitiesSugestions orderby s.StartsWith(stringFunctions.RemoveAccents(ExerciseType), StringComparison.CurrentCulture) descending select s).ToList())
                {
                    Sugestions.Add(s);
                }
            }
            
            // Only set to true here, when at least one name matched; this method never sets it
            // back to false.
            if(activitiesSugestions.Count > 0)
            {

                ThereAreSuggestions = true;
            }
        }

        /// <summary>
        /// item is cast to string, so a non-string item throws InvalidCastException; a null item
        /// casts to null and takes the else branch. A pick is accepted only while ExerciseType
        /// holds non-blank text. When accepted, ExerciseType becomes the picked name, the list is
        /// cleared and check is set.
        /// </summary>
        public void InsertValueOfActivitie(Object item)
        {
            if (!string.IsNullOrEmpty((string)item) && !string.IsNullOrWhiteSpace(ExerciseType))
            {
                string aux = (string)item;
                ExerciseType = aux;
                Sugestions.Clear();
                check = true;

            }
            else
            {
                Sugestions.Clear();
                check = false;
            }
        }

        /// <summary>
        /// Dereferences PageConfiguration, so it must run only after a non-null configuration has
        /// been stored, as OnNavigatedTo ensures. The title is reset to the field's initial text.
        /// </summary>
        public void LoadPageCaracteristics()
        {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Adicionar Exercício";
        }

        /// <summary>
        /// Only a present, non-null chartPageConfiguration is stored and applied; without one the
        /// bar stays transparent and PageConfiguration stays null. Unlike AddGlucosePageViewModel,
        /// no currentDate parameter is read, so SelectedDate keeps its construction time.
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
        }
    }
}
