/*
 * Records a physical activity for the date passed in on navigation and keeps the suggestion list
 * for the activity name. TapAddButton saves the activity to the local database. If that save
 * reports a positive result, it also writes a one-point score and raises the user's running total.
 * It then returns to the previous page with the same date. SearchActivitie and
 * InsertValueOfActivitie cooperate through the check flag: once a suggestion is picked, further
 * searches produce no suggestions until a blank value resets it.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ExercisePageViewModel : BaseNavigationViewModel
    {
        INavigationService _navigationService;
        public DateTime _dateReceive { get; set; }
        private string _exerciseType;
        private float _exerciseDuration;
        /// <summary>
        /// True after a suggestion has been chosen; while set, SearchActivitie returns no
        /// suggestions.
        /// </summary>
        bool check = false;

        public ObservableCollection<string> Sugestions { get; set; }
        public ExercisePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            Sugestions = new ObservableCollection<string>();
        }

        public string ExerciseType
        {
            get { return _exerciseType; }
            set
            {
                // Null values are ignored, so ExerciseType keeps its previous text.
                if (value != null)
                {
                    SetProperty(ref _exerciseType, value);
                }
            }
        }

        public float ExerciseDuration
        {
            get { return _exerciseDuration; }
            set
            {
                SetProperty(ref _exerciseDuration, value);
            }
        }

        public ICommand TapCancelButton => new Command(async () =>
        {
            try
            {
                await _navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {

            }
        });

        public ICommand TapAddButton => new Command(async () =>
        {
            UserDialogs.Instance.ShowLoading("");
            try
            {
                if (!string.IsNullOrEmpty(ExerciseType))
                {
                    DateTime tempDate;
                    // Compares the calendar days as formatted strings. When the received date is
                    // today, the record takes the current time of day; for any other day it keeps
                    // the received value unchanged.
                    if (_dateReceive.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == DateTime.Now.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture))
                    {
                        tempDate = DateTime.Now;
                    }
                    else
                        tempDate = _dateReceive;

                    // SyncStatus false marks the record as not yet sent to the server.
                    PhysicalActivitiesInfo physicalActivities = new PhysicalActivitiesInfo()
                    {
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        Activity = ExerciseType,
                        PhysicalActivityRegisterDate = tempDate,
                        ActivityValue = ExerciseDuration,
                        SyncStatus = false
                    };

                    // The score and total are written only when the save returns a count above
                    // zero. The score links to the activity through physicalActivities.Id as read
                    // after the save.
                    if (await App.Database.SavePhysicalActivitiesAsync(physicalActivities) > 0)
                    {
                        Scoring scoringPhysicalActivitie = new Scoring()
                        {
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                            RegisterDate = tempDate,
                            ScoreOf = "PhysicalActivity",
                            ScoreOfId = physicalActivities.Id,
                            ScoreValue = 1,
                            SyncStatus = false

                        };

                        await App.Database.SaveScoreAsync(scoringPhysicalActivitie);

                        var TotalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                        // With no running total stored yet, one is created at 1; otherwise the
                        // stored total grows by one, so 4 becomes 5.
                        if (TotalScoring == null)
                        {
                            AnaliticalScoring analiticalScoring = new AnaliticalScoring()
                            {
                                PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                TotalScore = 1,
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            };
                            await App.Database.SaveAnaliticalScoringAsync(analiticalScoring);
                        }
                        else
                        {
                            TotalScoring.TotalScore = TotalScoring.TotalScore + 1;
                            await App.Database.UpdateAnaliticalScoringAsync(TotalScoring);
                        }
                        UserDialogs.Instance.Toast("Exercício adicionado com Sucesso.", TimeSpan.FromSeconds(3));
                    }

                    // Reached whether or not the save succeeded; the date is sent back to the
                    // previous page.
                    UserDialogs.Instance.HideLoading();
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("dateReceive", _dateReceive);
                    await _navigationService.GoBackAsync(parameters);
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "O campo tipo de exercício deve ser preenchido." });
                }
            }
            catch (Exception ex)
            {
                // Any exception only hides the loading dialog, and the page stays open with its
                // entered values.
                UserDialogs.Instance.HideLoading();
            }

        });

        /// <summary>
        /// Matches accent-stripped typed text as a substring of each listed activity, then orders
        /// the matches so those starting with the text come first. OrderByDescending on a bool puts
        /// true before false and keeps the list order within each group.
        /// </summary>
        public void SearchActivitie()
        {
            StringFunctions stringFunctions = new StringFunctions();
            ActivitiesList activitiesList = new ActivitiesList();
            
            Sugestions.Clear();

            var exercise = ExerciseType;

            List<string> activitiesFound = new List<string>();

            if (!check == true)
            {
                foreach (var item in activitiesList.ListOfActivities())
                {
                    if (item.Contains(stringFunctions.RemoveAccents(exercise)))
                    {
                        activitiesFound.Add(item);
                    }
                }

                foreach (var item in activitiesFound.OrderByDescending(x => x.StartsWith(stringFunctions.RemoveAccents(this.ExerciseType), StringComparison.CurrentCulture)))
                {
                    Sugestions.Add(item);
                }
            }
        }

        /// <summary>
        /// A non-blank string becomes the exercise type, hides the suggestions and sets check. A
        /// null or blank item clears the suggestions and resets check, so typing searches again.
        /// The item must be a string or null for the casts.
        /// </summary>
        public void InsertValueOfActivitie(Object item)
        {
            if (!string.IsNullOrEmpty((string)item) && !string.IsNullOrWhiteSpace((string)item))
            {
                string _name = (string)item;
                ExerciseType = _name;
                Sugestions.Clear();
                check = true;
            }
            else
            {
                Sugestions.Clear();
                check = false;
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Expects the caller to pass a DateTime under dateReceive; the cast unboxes it
            // directly.
            _dateReceive = (DateTime)parameters["dateReceive"];
        }
    }
}
