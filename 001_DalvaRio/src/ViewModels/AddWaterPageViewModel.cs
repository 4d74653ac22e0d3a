/*
 * Backs a page where the user picks a number of servings and a date, then records that much water
 * locally. QuantityInt counts servings, and its setter recomputes QuantityFloat as servings times
 * _quantitySelected, so the plus and minus commands drive the amount shown. TapAddButton saves a
 * LiquidInfo row; only when that save reports a positive result does it add a one-point Scoring
 * row and raise or create the user's AnaliticalScoring total. The chart configuration and date
 * taken in OnNavigatedTo are handed back on GoBackAsync, so the calling page can refresh for the
 * same day.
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
    public class AddWaterPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        /// <summary>
        /// Received in OnNavigatedTo and passed back unchanged under the same key after an add.
        /// LoadPageCaracteristics reads its NavigationColor, so it must be set before that call.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;

        private string _mlQuantityText;
        private string _title;
        /// <summary>
        /// Amount per serving that QuantityInt multiplies. It starts at 250 to match the initial
        /// QuantityFloat for one serving.
        /// </summary>
        public float _quantitySelected = 250;
        private int _quantityInt = 1;
        private float _quantityFloat = 250;
        private INavigationService _navigationService;
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;
        private Color _navigationBarColor = Color.Transparent;

        public AddWaterPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public int QuantityInt
        {
            get => _quantityInt; set
            {
                SetProperty(ref _quantityInt, value);
                // Recomputed on every set. For example, 3 servings × 250 gives a QuantityFloat of
                // 750, which is the Value that TapAddButton saves.
                this.QuantityFloat = this.QuantityInt * _quantitySelected;
            }
        }

        public float QuantityFloat
        {
            get => _quantityFloat; set
            {
                SetProperty(ref _quantityFloat, value);
            }
        }

        public string MLQuantityText
        {
            get => _mlQuantityText; set
            {
                SetProperty(ref _mlQuantityText, value);
            }
        }

        public DateTime SelectedDate
        {
            get => _selectedDate; set
            {
                SetProperty(ref _selectedDate, value);
            }
        }

        public DateTime MaxDate
        {
            get => _maxDate; set
            {
                SetProperty(ref _maxDate, value);
            }
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public void SetQuantity()
        {
            // Makes the current total the new per-serving amount. With QuantityFloat at 750, a
            // later QuantityInt of 2 then yields 1500.
            _quantitySelected = this.QuantityFloat;
        }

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
            // Any exception from the device, database or navigation calls lands in the catch
            // below. The catch only hides the overlay and leaves the page open with no message.
            try
            {
                // Device details are serialized to JSON and stored on the record's DeviceInfo
                // field.
                DeviceInfoRequest deviceInfo = new DeviceInfoRequest
                {
                    Font = Device.RuntimePlatform,
                    Manufacturer = DeviceInfo.Manufacturer,
                    Model = DeviceInfo.Model,
                    Name = DeviceInfo.Name
                };

                DateTimeMethods dateTime = new DateTimeMethods();

                // Saved with SyncStatus false and ImputDate set to the moment of the tap.
                // RegisterDate comes from the user's picked date after
                // ConvertDateTimePickerToDateTimeWithHour.
                LiquidInfo liquid = new LiquidInfo
                {
                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                    LiquidType = "Água",
                    Unit = "L",
                    RegisterDate = dateTime.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                    ImputDate = DateTime.Now,
                    Value = this.QuantityFloat,
                    DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                    ManualImput = true,
                    SyncStatus = false,
                    IsDeleted = false
                };

                // Scoring runs only when the save returns a positive value. Otherwise no toast
                // appears, but the page still closes with the parameters.
                if (await App.Database.SaveLiquidAsync(liquid) > 0)
                {
                    // Water is worth 1 point. ScoreOfId reads liquid.Id after the save to link the
                    // point to that row, and RegisterDate here is SelectedDate without the hour
                    // conversion.
                    Scoring scoring = new Scoring
                    {
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                        RegisterDate = SelectedDate,
                        ScoreOf = "Liquid",
                        ScoreOfId = liquid.Id,
                        ScoreValue = 1,
                        SyncStatus = false
                    };

                    await App.Database.SaveScoreAsync(scoring);

                    AnaliticalScoring analyticalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                    // With no running total yet, this is the user's first scored action, so the
                    // total starts at 1; otherwise 1 is added to the stored row.
                    if (analyticalScoring == null)
                    {
                        AnaliticalScoring analyticalScoringSave = new AnaliticalScoring
                        {        
                            TotalScore = 1,
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                        };

                        await App.Database.SaveAnaliticalScoringAsync(analyticalScoringSave);
                    }
                    else
                    {
                        analyticalScoring.TotalScore += 1;

                        await App.Database.UpdateAnaliticalScoringAsync(analyticalScoring);
                    }

                    UserDialogs.Instance.Toast("Água adicionada com Sucesso.", TimeSpan.FromSeconds(3));
                }

                // Hidden before navigating back so the overlay does not stay over the previous
                // page.
                UserDialogs.Instance.HideLoading();

                var navigationParams = new NavigationParameters();
                navigationParams.Add("chartPageConfiguration", PageConfiguration);
                // The date travels as text in the current culture's default format, matching the
                // DateTime.Parse read in OnNavigatedTo.
                navigationParams.Add("currentDate", SelectedDate.ToString());

                await _navigationService.GoBackAsync(navigationParams);
            }
            catch (Exception)
            { UserDialogs.Instance.HideLoading(); }
        });

        public System.Windows.Input.ICommand TapPlusButton => new Command(() =>
        {
            QuantityInt += 1;
        });

        public System.Windows.Input.ICommand TapLessButton => new Command(() =>
        {
            // Keeps at least one serving: at 2 the count drops to 1, and at 1 nothing changes.
            if(QuantityInt >= 2)
            { QuantityInt -= 1; }
        });

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Both checks matter: a key that is present but null is ignored, so the earlier
            // configuration and bar colour stay.
            if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
            {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }

            if (parameters.ContainsKey("currentDate") && parameters.GetValue<string>("currentDate") != null)
            {
                // Replaces the DateTime.Now default, so the entry is filed under the day the
                // caller was showing.
                this.SelectedDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
            }
        }

        public void LoadPageCaracteristics()
        {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Adicionar Consumo de Água";
        }
    }
}
