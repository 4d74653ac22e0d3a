/*
 * Records a manually entered water intake for a date chosen on the previous page. OnNavigatingTo
 * takes that date. TapAddButton stores a liquid record, adds one point in a linked score row and
 * in the user's running total, then returns to the previous page with the same date.
 * TapCancelButton goes back without saving.
 */
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Navigation;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using Acr.UserDialogs;
using DalvaRio.Models;

namespace DalvaRio.ViewModels
{
    public class WaterPageViewModel : BaseNavigationViewModel
    {

        #region Atributos
        private INavigationService _navigationService;
        #endregion

        #region Variáveis

        private float _waterQuantity;
        /// <summary>
        /// Date passed in as "dateReceive"; OnNavigatingTo must set it before the add command runs.
        /// </summary>
        public DateTime _dateReceive { get; set; }

        #endregion

        #region Propriedades

        public float WaterQuantity
        {
            get { return _waterQuantity; }
            set { SetProperty(ref _waterQuantity, value); }
        }
        #endregion

        #region Construtor
        public WaterPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }
        #endregion


        public ICommand TapCancelButton
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Errors from navigating back are ignored.
                        await _navigationService.GoBackAsync();
                    }
                    catch (Exception)
                    {

                    }
                });
            }
        }

        public ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        // When the chosen day is today, the entry is timestamped with the current
                        // time. Any other day keeps the received value, time of day included.
                        var tempDate = _dateReceive.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == DateTime.Now.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) ? DateTime.Now : _dateReceive;
                        var liquid = new LiquidInfo
                        {
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            Unit = "Água",
                            RegisterDate = tempDate,
                            Value = WaterQuantity,
                            ManualImput = true,
                            SyncStatus = false
                        };

                        // A returned id of 0 or less skips scoring and the success toast, but the
                        // page still navigates back below.
                        var returnLiquidId = await App.Database.SaveLiquidAsync(liquid);

                        if (returnLiquidId > 0)
                        {
                            

                            // Each water entry is worth one point. The score row refers to the
                            // liquid row through ScoreOf "Liquid" and the liquid's Id.
                            var scoring = new Scoring
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                RegisterDate = tempDate,
                                ScoreOf = "Liquid",
                                ScoreOfId = liquid.Id,
                                ScoreValue = 1,
                                SyncStatus = false
                            };

                            await App.Database.SaveScoreAsync(scoring);

                            // The per-user total is created with 1 on the user's first scored
                            // entry and incremented by 1 on each later one.
                            var analiticalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                            if (analiticalScoring == null)
                            {
                                var analiScore = new AnaliticalScoring
                                {
                                    TotalScore = 1,
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                                };

                                await App.Database.SaveAnaliticalScoringAsync(analiScore);
                            }
                            else
                            {
                                analiticalScoring.TotalScore += 1;
                                await App.Database.UpdateAnaliticalScoringAsync(analiticalScoring);
                            }


                            UserDialogs.Instance.Toast("Água adicionada com Sucesso.", TimeSpan.FromSeconds(3));
                        }

                        UserDialogs.Instance.HideLoading();

                        // The originally received date is returned, not tempDate, even when the
                        // entry was stamped with the current time.
                        var parameters = new NavigationParameters();
                        parameters.Add("dateReceive", _dateReceive);

                        await _navigationService.GoBackAsync(parameters);
                    }
                    catch (Exception)
                    {
                        // A failure hides the dialog and leaves the page open without a message.
                        // Rows already saved before the failure remain.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        #region Navegação
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // The cast unboxes the "dateReceive" value, so arriving here without a DateTime under
            // that key throws.
            _dateReceive = (DateTime)parameters["dateReceive"];
        }
        #endregion
    }
}
