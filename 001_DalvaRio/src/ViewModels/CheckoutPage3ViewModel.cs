/*
 * Shows a message received through navigation and, when OK is tapped, awards points before
 * returning to the root page. The OK command first saves a single score row worth 5 for
 * "scheduling", stored with SyncStatus false. It then adds the same 5 to the user's running total
 * in the local database. Only after both writes does it navigate back to the root.
 */
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Prism.Navigation;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class CheckoutPage3ViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        private string _message;
        private INavigationService _navigationService;

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public ICommand OkCommand
        {
            get
            {
                // A new Command is built on every read of the property, so each binding gets its
                // own instance.
                return new Command(async () =>
                {
                    Scoring scoring = new Scoring();
                    scoring.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                    // Both uuids come from static login state, so if LoginUserInfo or People is
                    // null these lines throw before anything is saved.
                    scoring.PersonUuid = DalvaRioApplication.People.UuidPerson.ToString();
                    scoring.RegisterDate = System.DateTime.Now;
                    scoring.ScoreOf = "scheduling";
                    scoring.ScoreValue = 5;
                    scoring.SyncStatus = false;

                    await App.Database.SaveScoreAsync(scoring);

                    var analiticalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                    // With no total yet for this user, a new one starts at 5; otherwise the stored
                    // total grows by 5, for example 15 becomes 20, so each confirmation adds the
                    // same amount to both tables.
                    if (analiticalScoring == null)
                    {
                        AnaliticalScoring newAnaliticalScoring = new AnaliticalScoring();
                        newAnaliticalScoring.TotalScore = 5;
                        newAnaliticalScoring.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                        newAnaliticalScoring.PersonUuid = DalvaRioApplication.People.UuidPerson.ToString();

                        await App.Database.SaveAnaliticalScoringAsync(newAnaliticalScoring);
                    }
                    else
                    {
                        analiticalScoring.TotalScore = analiticalScoring.TotalScore + 5;
                        await App.Database.UpdateAnaliticalScoringAsync(analiticalScoring);
                    }

                    await  _navigationService.GoBackToRootAsync();
                });
            }
        }

        public CheckoutPage3ViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }



        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // When the parameter is absent, Message keeps its previous value, null on first
            // display; a present value is converted with ToString.
            if(parameters.ContainsKey("Message"))
            {
                Message = parameters["Message"].ToString();
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            
        }



    }
}
