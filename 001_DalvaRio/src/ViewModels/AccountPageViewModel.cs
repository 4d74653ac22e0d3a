/*
 * Backs the profile page: the constructor gets the camera and gallery services and starts
 * LoadProfile, which copies DalvaRioApplication.People and the local blood-type records into the
 * bindable fields. TapEditOrSave switches from viewing to editing and, on the next tap, runs
 * SaveProfileAsync, which maps the fields to a Patient, sends it and, on success, writes the
 * values back into that same People object. _storedBlood carries the blood type seen at load over
 * to the save, where it decides whether a new BloodType record is written. TapEditImage's camera
 * and gallery choices both end in UpdateImage.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The user's profile. It shows the logged-in person and the last blood type stored; "Editar"
    /// opens the fields and "Salvar" sends them with ClinicalServices.UpdatePatientForAccount. Only
    /// after the server accepts them are the session's person and a changed blood type kept.
    /// </summary>
    public class AccountPageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Fetched once here; the camera and gallery services are only used through the
        /// TapEditImage action sheet.
        /// </summary>
        private ICameraService _cameraService;
        private IGalleryImageService _galleryImageService;
        /// <summary>
        /// Newest blood type read by LoadProfile, replaced after a saved change; the save compares
        /// against it, so saving "O+" again when "O+" is stored writes no new record.
        /// </summary>
        private string _storedBlood;

        /// <summary>
        /// LoadProfile is async void and is not awaited, so the constructor returns before the
        /// blood type is read; BloodSelected is filled in later and reaches the page through
        /// binding.
        /// </summary>
        public AccountPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _cameraService = DependencyService.Get<ICameraService>();
            _galleryImageService = DependencyService.Get<IGalleryImageService>();
            LoadProfile();
        }

        #region Bindables
        private bool _editing;
        /// <summary>
        /// Set by the first tap of TapEditOrSave and cleared only after a save the server accepts;
        /// a rejected or failed save leaves the fields open for another try.
        /// </summary>
        public bool Editing
        {
            get => _editing;
            set => SetProperty(ref _editing, value);
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _userSocialName;
        public string UserSocialName
        {
            get => _userSocialName;
            set => SetProperty(ref _userSocialName, value);
        }

        private bool _hasSocialName;
        /// <summary>
        /// Kept true for the whole editing session so the field can be filled in; after a save it
        /// again follows whether a social name exists.
        /// </summary>
        public bool HasSocialName
        {
            get => _hasSocialName;
            set => SetProperty(ref _hasSocialName, value);
        }

        /// <summary>
        /// Starts at the current moment so the date picker has a value before LoadProfile runs or
        /// when the person has no birthday.
        /// </summary>
        private DateTime _userBirthDayDate = DateTime.Now;
        public DateTime UserBirthDayDate
        {
            get => _userBirthDayDate;
            set => SetProperty(ref _userBirthDayDate, value);
        }

        /// <summary>
        /// Holds the number without country or area code; the save sends, for example, local "11"
        /// and "912345678" as "5511912345678".
        /// </summary>
        private string _userTelephone;
        public string UserTelephone
        {
            get => _userTelephone;
            set => SetProperty(ref _userTelephone, value);
        }

        /// <summary>
        /// Mapped to and from the codes "M" and "F"; any other stored code leaves SexSelected null.
        /// </summary>
        public ObservableCollection<string> Sexs { get; } = new ObservableCollection<string> { "Masculino", "Feminino" };

        private string _sexSelected;
        public string SexSelected
        {
            get => _sexSelected;
            set => SetProperty(ref _sexSelected, value);
        }

        // In the order of their codes, as on phone validation: Branca 01 ... Indígena 05 (99: none).
        public ObservableCollection<string> Ethnicitys { get; } = new ObservableCollection<string> { "Branca", "Preta", "Parda", "Amarela", "Indígena" };

        private string _ethnicitySelected;
        public string EthnicitySelected
        {
            get => _ethnicitySelected;
            set => SetProperty(ref _ethnicitySelected, value);
        }

        /// <summary>
        /// BloodSelected is compared with _storedBlood as plain text, so only the exact strings of
        /// this list are written.
        /// </summary>
        public ObservableCollection<string> BloodTypes { get; } = new ObservableCollection<string> { "O+", "O-", "A+", "A-", "AB+", "AB-", "B+", "B-" };

        private string _bloodSelected;
        public string BloodSelected
        {
            get => _bloodSelected;
            set => SetProperty(ref _bloodSelected, value);
        }

        /// <summary>
        /// LoadProfile fills none of the address fields, so they hold only what the user types and
        /// are sent as null otherwise.
        /// </summary>
        private string _userCEP;
        public string UserCEP
        {
            get => _userCEP;
            set => SetProperty(ref _userCEP, value);
        }

        private string _userAddress;
        public string UserAddress
        {
            get => _userAddress;
            set => SetProperty(ref _userAddress, value);
        }

        private string _userAddressNumber;
        public string UserAddressNumber
        {
            get => _userAddressNumber;
            set => SetProperty(ref _userAddressNumber, value);
        }

        private string _userComplement;
        public string UserComplement
        {
            get => _userComplement;
            set => SetProperty(ref _userComplement, value);
        }

        private string _userCity;
        public string UserCity
        {
            get => _userCity;
            set => SetProperty(ref _userCity, value);
        }

        private string _userUf;
        public string UserUf
        {
            get => _userUf;
            set => SetProperty(ref _userUf, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// The first tap opens the fields (the social name too, even when there is none yet); the
        /// second saves them.
        /// </summary>
        public ICommand TapEditOrSave => new Command(async () =>
        {
            // First tap only opens the form; nothing is sent.
            if (!Editing)
            {
                Editing = true;
                // Shows the social-name field even when the person has none, so one can be added.
                HasSocialName = true;
                return;
            }

            // Editing stays true here; SaveProfileAsync clears it only on success.
            await SaveProfileAsync();
        });

        public ICommand TapEditImage => new Command(() =>
        {
            // Cancel runs nothing; each other choice calls a platform service whose callback hands
            // the picture's ImageSource to UpdateImage.
            var config = new ActionSheetConfig();
            config.Title = "Escolha sua imagem";
            config.Add("Tirar uma Foto", () => _cameraService.TakePicture(e => UpdateImage(e.ImageSource)));
            config.Add("Abrir Galeria de Imagens", () => _galleryImageService.SelectImage(e => UpdateImage(e.ImageSource)));
            config.SetCancel("Cancelar");
            UserDialogs.Instance.ActionSheet(config);
        });
        #endregion

        #region Methods
        /// <summary>
        /// Fills the fields from the session's person and the newest blood type stored locally.
        /// </summary>
        public async void LoadProfile()
        {
            // As on the home page, a session without its person shows the login name only.
            try
            {
                // If the session has no person, reading its Name throws and the catch below fills
                // only UserName.
                var people = DalvaRioApplication.People;
                // A person with no name shows the login name instead.
                UserName = string.IsNullOrEmpty(people.Name) ? DalvaRioApplication.LoginUserInfo.Name : people.Name;
                UserSocialName = people.NameSocial;
                HasSocialName = !string.IsNullOrEmpty(people.NameSocial);
                // A missing birthday shows today rather than an empty picker.
                UserBirthDayDate = people.BirthDay ?? DateTime.Now;
                UserTelephone = people.Number;
                SexSelected = people.Gender == "F" ? "Feminino" : people.Gender == "M" ? "Masculino" : null;
                // The stored code is the 1-based list position: "03" parses to 3 and gives
                // Ethnicitys[2], "Parda"; "99", 0 or text that is not a number leaves nothing
                // selected.
                EthnicitySelected = int.TryParse(people.Ethnicity, out var ethnicity) && ethnicity >= 1 && ethnicity <= Ethnicitys.Count ? Ethnicitys[ethnicity - 1] : null;

                // Reads every local blood-type record of the logged-in user.
                var bloodTypes = await App.Database.GetListOfBloodTypeByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                // Keeps the record with the latest RegisterDate; with no records it is null and
                // nothing is selected.
                _storedBlood = bloodTypes.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault()?.Blood;
                BloodSelected = _storedBlood;
            }
            catch (Exception)
            {
                // Any failure above still leaves a name on screen; the null-conditional covers a
                // missing login too.
                UserName = DalvaRioApplication.LoginUserInfo?.Name;
            }
        }

        /// <summary>
        /// The whole record is sent, phone as "55" + area code + number, race as its code. A new
        /// blood type is stored as a new record to be synced, as on the home page.
        /// </summary>
        public async Task SaveProfileAsync()
        {
            // The finally block hides this on every path, including after the alerts.
            UserDialogs.Instance.ShowLoading();
            try
            {
                // Values the form does not edit (CPF, area code, domain, person id) come from this
                // object.
                var people = DalvaRioApplication.People;
                // Ethnicity goes as its two-digit code, e.g. "Preta" at index 1 becomes "02", and
                // no selection becomes "99"; Genre is null when no sex is chosen.
                var patient = new Patient
                {
                    FullName = UserName,
                    SocialName = UserSocialName,
                    Idenifiers = new Identifier
                    {
                        CPF = people.Cpf
                    },
                    BirthDay = UserBirthDayDate.ToString("yyyy-MM-dd"),
                    Status = "Unknown",
                    StatusCode = "ac007",
                    Contacts = new Contact
                    {
                        Telephone2 = $"55{people.Local}{UserTelephone}",
                        Email = DalvaRioApplication.LoginUserInfo.Username
                    },
                    HealthProviderIdenti = new Domain
                    {
                        Name = people.DomainUsed,
                        Value = people.DomainUsed,
                        ValueText = people.DomainUsed
                    },
                    Ethnicity = Ethnicitys.Contains(EthnicitySelected) ? (Ethnicitys.IndexOf(EthnicitySelected) + 1).ToString("00") : "99",
                    Genre = SexSelected == "Feminino" ? "F" : SexSelected == "Masculino" ? "M" : null,
                    CEP = UserCEP,
                    Street = UserAddress,
                    Number = UserAddressNumber,
                    Complement = UserComplement,
                    City = UserCity,
                    UF = UserUf,
                    UserIdentities = new UserIdentities
                    {
                        PersonId = people.UuidPerson.ToString()
                    }
                };

                var response = await ClinicalServices.UpdatePatientForAccount(patient, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                // A null Error means the server accepted the update.
                if (response.Error == null)
                {
                    // Number is stored without the "55" and area code prefixes, in the same form
                    // LoadProfile reads back.
                    people.Name = UserName;
                    people.NameSocial = UserSocialName;
                    people.BirthDay = UserBirthDayDate;
                    people.Number = UserTelephone;
                    people.Ethnicity = patient.Ethnicity;
                    people.Gender = patient.Genre;

                    // A new record is written only for a non-empty choice that differs from the
                    // stored one: stored "O+" and chosen "A-" saves, chosen "O+" skips.
                    if (!string.IsNullOrEmpty(BloodSelected) && BloodSelected != _storedBlood)
                    {
                        // The device description is serialized to JSON and kept on the record.
                        var deviceInfo = new DeviceInfoRequest
                        {
                            Font = Device.RuntimePlatform,
                            Manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer,
                            Model = Xamarin.Essentials.DeviceInfo.Model,
                            Name = Xamarin.Essentials.DeviceInfo.Name
                        };
                        // SyncStatus false leaves the record to the background synchronization;
                        // ManualImput marks it as typed by the user.
                        await App.Database.SaveBloodTypeAsync(new BloodType
                        {
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            Blood = BloodSelected,
                            RegisterDate = new DateTimeMethods().ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                            ImputDate = DateTime.Now,
                            IsDeleted = false,
                            ManualImput = true,
                            DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                            SyncStatus = false
                        });
                        // Without this, a second save in the same session would write the same
                        // blood type again.
                        _storedBlood = BloodSelected;
                    }

                    Editing = false;
                    // Hides the social-name field again if it was left empty.
                    HasSocialName = !string.IsNullOrEmpty(UserSocialName);
                    UserDialogs.Instance.Toast("Perfil atualizado com sucesso.", TimeSpan.FromSeconds(2));
                }
                else
                {
                    // The server's own message is shown, and the form stays open.
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Title = "Alerta",
                        Message = response.Error.Description
                    });
                }
            }
            catch (Exception)
            {
                // Also reached when the session has no person or no login.
                await UserDialogs.Instance.AlertAsync("Houve um erro ao atualizar seu perfil.");
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Shows the new picture and sends it as the profile image; it becomes the session's
        /// image once sent.
        /// </summary>
        private async void UpdateImage(ImageSource imageSource)
        {
            UserImage = imageSource;
            try
            {
                byte[] image;
                // A source that is not a StreamImageSource fails this cast and ends in the alert
                // below.
                using (var stream = await ((StreamImageSource)imageSource).Stream(new System.Threading.CancellationToken()))
                {
                    // The stream is read fully and disposed before the upload starts.
                    image = StreamHelper.StreamToByte(stream);
                }
                // Always uploaded under the name "UserProfile.jpg" with the login access token.
                await UserServices.UpdateImage(image, "UserProfile.jpg", DalvaRioApplication.AccessTokenToLogin);
                DalvaRioApplication.UserPerfilImage = imageSource;
            }
            catch (Exception)
            {
                // UserImage was already set above, so the new picture stays on screen even when
                // this alert shows.
                await UserDialogs.Instance.AlertAsync("Houve um erro ao atualizar sua imagem.");
            }
        }
        #endregion
    }
}
