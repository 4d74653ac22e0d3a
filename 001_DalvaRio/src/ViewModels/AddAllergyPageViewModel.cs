/*
 * Lets the user type an allergy and saves it as a new row in the local database through
 * App.Database. The constructor sets the page title and the navigation bar colour. The view binds
 * AllergyEntry to the text field and runs TapAddButton. That command checks the entry, builds the
 * row with device details and timestamps, and saves it. On success it shows a toast and navigates
 * back.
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
    public class AddAllergyPageViewModel : BaseNavigationViewModel
    {
        private Color _navigationBarColor = Color.Transparent;

        public AddAllergyPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Kept in this class's own field because TapAddButton calls GoBackAsync on it long
            // after the constructor has returned.
            _navigationService = navigationService;
            Title = "Nova Alergia";
            NavigationBarColor = Color.FromHex("#09BCCB");
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _allergyEntry;
        public string AllergyEntry
        {
            get => _allergyEntry;
            set => SetProperty(ref _allergyEntry, value);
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
        /// Each read of this property builds a new Command. The loading indicator is shown first
        /// and hidden on every path: after the save, before the empty-field alert, and in the
        /// catch. The catch swallows any exception, including one from navigation, without a
        /// message.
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
                        // and is saved as the description.
                        if (!string.IsNullOrEmpty(AllergyEntry))
                        {
                            // Device details are serialized to JSON and stored with the row in
                            // DeviceInfo. Font receives the runtime platform name, such as Android
                            // or iOS.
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
                            var allergy = new AllergyTable
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                AllergyDescription = AllergyEntry,
                                RegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                                ImputDate = DateTime.Now,
                                IsDeleted = false,
                                ManualImput = true,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfoRequest),
                                SyncStatus = false,
                            };

                            // The save result is compared with zero. When it is zero there is no
                            // toast and no navigation; only the loading indicator is hidden and
                            // the page stays open.
                            if (await App.Database.SaveAllergyAsync(allergy) > 0)
                            {
                                UserDialogs.Instance.Toast("Alergia cadastrado com Sucesso.", TimeSpan.FromSeconds(3));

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
                                Message = "O campo Alergia deve ser preenchido."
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
    }
}
