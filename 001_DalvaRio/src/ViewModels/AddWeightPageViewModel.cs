/*
 * Backs a page that records a body weight, typed as text, for a chosen date. TapAddButton
 * normalizes the decimal point to the current culture and rejects values that are not positive
 * with an alert. Otherwise it saves a WeightInfo row and, when that save reports a positive
 * result, adds a three-point Scoring row and raises or creates the user's AnaliticalScoring total
 * by 3. The chart configuration and date received in OnNavigatedTo are handed back on GoBackAsync,
 * so the caller can refresh the same day.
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
    public class AddWeightPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        /// <summary>
        /// Only carried through: received in OnNavigatedTo and returned after an add. This page's
        /// bar colour does not come from it.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;

        private INavigationService _navigationService;
        /// <summary>
        /// Raw text from the entry. It is only parsed when the add command runs.
        /// </summary>
        private string _weight;
        private string _title;
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;
        private Color _navigationBarColor = Color.Transparent;

        public AddWeightPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public string Weight { get => _weight; set => SetProperty(ref _weight, value); }
        public DateTime SelectedDate{ get => _selectedDate; set => SetProperty(ref _selectedDate, value); }
        public DateTime MaxDate { get => _maxDate; set => SetProperty(ref _maxDate, value); }
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public override System.Windows.Input.ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });

        public System.Windows.Input.ICommand TapCancelButton => new Command(async () =>
        {
            // Navigation errors on cancel are swallowed, so this command never throws into the UI.
            try { await _navigationService.GoBackAsync(); }
            catch (Exception) { }
        });

        public System.Windows.Input.ICommand TapAddButton => new Command(async () =>
        {        
            UserDialogs.Instance.ShowLoading();
            try
            {
                string weight = this.Weight;

                if (this.Weight.Contains("."))
                {
                    weight = this.Weight.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }

                // Zero or negative values skip saving and show the invalid-weight alert instead.
                if (Convert.ToDouble(weight) > 0)
                {
                    DeviceInfoRequest deviceInfo = new DeviceInfoRequest
                    {
                        Font = Device.RuntimePlatform,
                        Manufacturer = DeviceInfo.Manufacturer,
                        Model = DeviceInfo.Model,
                        Name = DeviceInfo.Name
                    };

                    DateTimeMethods dateTime = new DateTimeMethods();

                    // Saved unsynced with SyncStatus false. Value is the parsed number cast to
                    // float, and ImputDate is the time of the tap.
                    WeightInfo weightInfo = new WeightInfo
                    {
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        RegisterDate = dateTime.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                        ImputDate = DateTime.Now,
                        Value = (float)Convert.ToDouble(weight),
                        Unit = "kg",
                        ManualImput = true,
                        DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                        SyncStatus = false,
                        IsDeleted = false
                    };

                    // Scoring only follows a positive save result. Otherwise the page still
                    // closes, but without the toast.
                    if (await App.Database.SaveWeightInfoAsync(weightInfo) > 0)
                    {
                        // Weight is worth 3 points, against 1 for water. ScoreOfId reads
                        // weightInfo.Id after the save.
                        Scoring scoring = new Scoring
                        {
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                            RegisterDate = SelectedDate,
                            ScoreOf = "Weight",
                            ScoreOfId = weightInfo.Id,
                            ScoreValue = 3,
                            SyncStatus = false
                        };

                        await App.Database.SaveScoreAsync(scoring);

                        AnaliticalScoring analyticalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                        // With no running total yet, this is the user's first scored action, so
                        // the total starts at 3; otherwise 3 is added and the row updated.
                        if (analyticalScoring == null)
                        {
                            AnaliticalScoring analyticalScoringSave = new AnaliticalScoring
                            {
                                TotalScore = 3,
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                            };

                            await App.Database.SaveAnaliticalScoringAsync(analyticalScoringSave);
                        }
                        else
                        {
                            analyticalScoring.TotalScore += 3;

                            await App.Database.UpdateAnaliticalScoringAsync(analyticalScoring);
                        }

                        UserDialogs.Instance.Toast("Peso adicionado com Sucesso.", TimeSpan.FromSeconds(3));
                    }

                    // Hidden before navigating back so the overlay does not stay over the previous
                    // page.
                    UserDialogs.Instance.HideLoading();

                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("chartPageConfiguration", PageConfiguration);
                    navigationParams.Add("currentDate", SelectedDate.ToString());

                    await _navigationService.GoBackAsync(navigationParams);
                }
                else
                {
                    // Hidden before the alert is awaited, since the command then waits on the
                    // user's dismissal.
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig()
                    {
                        Title = "Alerta",
                        Message = "O peso informado é inválido."
                    });
                }
            }
            catch (Exception)
            { UserDialogs.Instance.HideLoading(); }
        });

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Colour and title are set on every arrival, even without a configuration. The second
            // call below gives the same values because the colour is fixed.
            LoadPageCaracteristics();

            if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
            {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }

            if (parameters.ContainsKey("currentDate") && parameters.GetValue<string>("currentDate") != null)
            {
                // Replaces the DateTime.Now default with the caller's day, parsed from the text
                // that ToString produced on the sending side.
                this.SelectedDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
            }
        }

        public void LoadPageCaracteristics()
        {
            NavigationBarColor = Color.FromHex("#f1c195");
            Title = "Novo Registro de Peso";
        }
    }
}
