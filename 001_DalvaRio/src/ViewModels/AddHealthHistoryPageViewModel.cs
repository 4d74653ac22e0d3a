/*
 * Lets the user type a health-history entry and saves it as a new row in the local database
 * through App.Database. The constructor sets the title and calls LoadData for the bar colour. The
 * view binds HealthHistoryEntry and triggers TapAddButton. That command validates the text, builds
 * the row with device details and timestamps, and saves it. On success it shows a toast and
 * returns to the previous page.
 */
using System;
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
    public class AddHealthHistoryPageViewModel : BaseNavigationViewModel
    {
        private Color _navigationBarColor = Color.Transparent;
        public AddHealthHistoryPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Stored in this class's own field because TapAddButton calls GoBackAsync on it after
            // construction.
            _navigationService = navigationService;
            Title = "Novo Antecedente";
            // LoadData only sets the navigation bar colour and reads no navigation parameters, so
            // it can run from the constructor.
            LoadData();
        }

        public void LoadData()
        {
            NavigationBarColor = Color.FromHex("#09BCCB");
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _healthHistoryEntry;
        public string HealthHistoryEntry
        {
            get => _healthHistoryEntry;
            set => SetProperty(ref _healthHistoryEntry, value);
        }

        public Color NavigationBarColor
        {
            get
            {
                return _navigationBarColor;
            }
            set
            {
                SetProperty(ref _navigationBarColor, value);
            }
        }

        private INavigationService _navigationService;

        /// <summary>
        /// Each read builds a new Command. The loading indicator is shown first and hidden on every
        /// path: after the save, before the empty-field alert, and in the catch.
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
                        // Only a null or empty entry is rejected; text made only of spaces passes
                        // and is saved as DiseaseDescription.
                        if (!string.IsNullOrEmpty(HealthHistoryEntry))
                        {
                            // Device details are serialized to JSON and kept in DeviceInfo, with
                            // Font receiving the runtime platform name such as Android or iOS.
                            var deviceInfoRequest = new DeviceInfoRequest
                            {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };
                            DateTimeMethods dateTimeMethods = new DateTimeMethods();
                            // RegisterDate is the current time passed through
                            // ConvertDateTimePickerToDateTimeWithHour, while ImputDate keeps
                            // DateTime.Now unchanged. ManualImput is true and SyncStatus false for
                            // every row made here.
                            var healthHistoryTable = new HealthHistoryTable
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                DiseaseDescription = HealthHistoryEntry,
                                RegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                                ImputDate = DateTime.Now,
                                IsDeleted = false,
                                ManualImput = true,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfoRequest),
                                SyncStatus = false,
                            };
                            // When the save result is zero there is no toast and no navigation;
                            // the loader is hidden and the page stays open with no message.
                            if(await App.Database.SaveHealthHistoryAsync(healthHistoryTable) > 0)
                            {
                                UserDialogs.Instance.Toast("Antecedente cadastrado com Sucesso.", TimeSpan.FromSeconds(3));

                                await _navigationService.GoBackAsync();
                            }
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Title = "Alerta",
                                Message = "O campo Antecedente deve ser preenchido."
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the save, the toast or navigation ends here. It is
                        // swallowed, and only the loading indicator is hidden.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
    }
}
