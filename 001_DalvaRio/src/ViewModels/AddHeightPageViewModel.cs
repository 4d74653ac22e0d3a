/*
 * Lets the user record one height value by hand and stores it in the local database along with a
 * score entry. The bar color and title are fixed in the constructor through LoadData, and no
 * navigation parameters are read. TapAddButton saves a HeightTable record in cm and adds a 3-point
 * Scoring linked to it. It then creates or increments the user's AnaliticalScoring total and
 * navigates back without parameters. TapCancelButton and TapBack only navigate back.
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
    public class AddHeightPageViewModel : BaseNavigationViewModel
    {
        INavigationService _navigationService;

        /// <summary>
        /// Height is kept as the text the user typed and stored unconverted in the record's Value.
        /// </summary>
        string _height, _title;
        DateTime _selectedDate = DateTime.Now;
        DateTime _maxDate = DateTime.Now;
        Color _navigationBarColor = Color.Transparent;

        public AddHeightPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // Runs at construction, so the fixed color and title are in place before the page
            // binds to them.
            LoadData();
        }

        public void LoadData()
        {
            NavigationBarColor = Color.FromHex("#5b3564");
            Title = "Novo Registro de Altura";
        }

        public string Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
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

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set
            {
                SetProperty(ref _navigationBarColor, value);
            }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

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

        public System.Windows.Input.ICommand TapCancelButton
        {
            get
            {
                return new Command(async () =>
                {
                    // Navigation errors on cancel are caught and ignored; TapBack has no such
                    // guard.
                    try
                    {
                        await _navigationService.GoBackAsync();
                    }
                    catch (Exception) { }
                });
            }
        }

        public System.Windows.Input.ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    // The only check is for null or empty text, so any non-empty input, spaces or
                    // non-numeric text included, goes through; empty input does nothing, with no
                    // alert and no loading dialog.
                    if (!string.IsNullOrEmpty(Height))
                    {
                        UserDialogs.Instance.ShowLoading();

                        try
                        {
                            DeviceInfoRequest deviceInfo = new DeviceInfoRequest()
                            {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };

                            DateTimeMethods methods = new DateTimeMethods();

                            #region salvar no banco

                            // RegisterDate is SelectedDate converted through DateTimeMethods; the
                            // Unit is always "cm" whatever was typed.
                            HeightTable height = new HeightTable
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                RegisterDate = methods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                ImputDate = DateTime.Now,
                                Value = Height,
                                Unit = "cm",
                                ManualImput = true,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                SyncStatus = false,
                                IsDeleted = false
                            };

                            // Scoring and the total are updated only when the save returns a value
                            // greater than zero.
                            if (await App.Database.SaveHeigthAsync(height) > 0)
                            {
                                // A height is worth 3 points; ScoreOfId is read from height.Id
                                // after the save, and RegisterDate uses the unconverted
                                // SelectedDate.
                                Scoring mScoring = new Scoring
                                {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    RegisterDate = SelectedDate,
                                    ScoreOf = "Height",
                                    ScoreOfId = height.Id,
                                    ScoreValue = 3,
                                    SyncStatus = false
                                };
                                await App.Database.SaveScoreAsync(mScoring);

                                // With no total row yet a new one starts at 3, otherwise the total
                                // grows by 3, e.g. 7 becomes 10.
                                var result = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                                if (result == null)
                                {
                                    AnaliticalScoring mAnalitical = new AnaliticalScoring
                                    {
                                        TotalScore = 3,
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                    };

                                    await App.Database.SaveAnaliticalScoringAsync(mAnalitical);
                                }
                                else
                                {
                                    result.TotalScore = result.TotalScore + 3;
                                    await App.Database.UpdateAnaliticalScoringAsync(result);
                                }

                                UserDialogs.Instance.Toast("Altura adicionada com Sucesso.", TimeSpan.FromSeconds(2));
                            }
                            #endregion

                            // The loading is hidden and the page goes back whether or not the save
                            // returned more than zero; only the toast depends on success.
                            UserDialogs.Instance.HideLoading();
                            await _navigationService.GoBackAsync();
                        }
                        catch (Exception)
                        {
                            // An exception hides the loading and leaves the user on this page with
                            // no message.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                });
            }
        }
    }
}
