/*
 * Lets the user edit an existing emergency contact that arrives through navigation, showing its
 * values in bindable properties and sending changes to the server and the local database.
 * OnNavigatedTo stores the received PersonToNotifyTable and fills the properties through
 * ManagePersonData. The save command checks connectivity and ValidateFields, then logs a timing
 * record, maps the chosen sex label to codes, builds a request, copies the edits into the stored
 * record, updates the server and then the local row. It navigates back only when every step
 * finished without throwing. Cancel and back just pop the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Services;
using DalvaRio.Service;
using Acr.UserDialogs;
using Xamarin.Essentials;
using DalvaRio.Service.Infra;
using Plugin.Share.Abstractions;
using Plugin.Share;
using Prism.Navigation;
using Prism.Mvvm;
using DLToolkit.Forms.Controls;
using Rg.Plugins.Popup.Extensions;
using DalvaRio.Utils;

namespace DalvaRio.ViewModels
{
    public class EditPersonEmergencyViewModel : BindableBase, INavigationAware
    {
        private string _title = "Editar Contato";

        private Color _navigationBarColor = Color.FromHex("#1b9ac8");

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        private Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }

        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        private string _personEmergencyName;
        public string PersonEmergencyName
        {
            get { return _personEmergencyName; }
            set { SetProperty(ref _personEmergencyName, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// Picker options; these exact labels are compared in the save command and set by
        /// ManagePersonData, so renaming one breaks the mapping in both places.
        /// </summary>
        private ObservableCollection<string> _sexs;
        public ObservableCollection<string> Sexs
        {
            get { return _sexs; }
            set { SetProperty(ref _sexs, value); }
        }

        private DateTime _personEmergencyBirthDayDate;
        public DateTime PersonEmergencyBirthDayDate
        {
            get { return _personEmergencyBirthDayDate; }
            set { SetProperty(ref _personEmergencyBirthDayDate, value); }
        }
        private string _personEmergencyBirthDay;
        public string PersonEmergencyBirthDay
        {
            get { return _personEmergencyBirthDay; }
            set { SetProperty(ref _personEmergencyBirthDay, value); }
        }

        private string _personEmergencyTelephone;
        public string PersonEmergencyTelephone
        {
            get { return _personEmergencyTelephone; }
            set { SetProperty(ref _personEmergencyTelephone, value); }
        }

        private string _personEmergencyEmail;
        public string PersonEmergencyEmail
        {
            get { return _personEmergencyEmail; }
            set { SetProperty(ref _personEmergencyEmail, value); }
        }

        private string _personEmergencySexSelected;
        public string PersonEmergencySexSelected
        {
            get { return _personEmergencySexSelected; }
            set { SetProperty(ref _personEmergencySexSelected, value); }
        }

        /// <summary>
        /// Record received under the "PersonEmergency" navigation key; it supplies the
        /// UuidtRelatedPerson used for the server update and is written back to the local database
        /// after a save.
        /// </summary>
        private PersonToNotifyTable _personEmergency;

        private INavigationService _navigationService;

        public EditPersonEmergencyViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Sexs = new ObservableCollection<string> { "Masculino", "Feminino" };
        }

        /// <summary>
        /// The getter builds a new Command on every read, so no state is kept between taps.
        /// </summary>
        public ICommand TapSaveButton
        {
            get
            {
                return new Command(async () =>
                {
                    // Connectivity is checked before validation; offline, only the connection
                    // alert is shown and no fields are validated.
                    if (InternetInfo.HasInternet())
                    {
                        if (ValidateFields())
                        {
                            var saved = false;
                            try
                            {
                                #region SyncAnalize
                                // Shown inside the try so that the finally block always hides it,
                                // whether the save succeeds or throws.
                                UserDialogs.Instance.ShowLoading();
                                var netWork = string.Empty;
                                // WiFi is checked first, so a device with both profiles is logged
                                // as "Wifi"; with neither, the network label stays empty.
                                var curState = Connectivity.ConnectionProfiles;
                                if (curState.Contains(ConnectionProfile.WiFi))
                                {
                                    netWork = "Wifi";
                                }
                                else if (curState.Contains(ConnectionProfile.Cellular))
                                {
                                    netWork = "3G/4G";
                                }
                                // Timing record for this save; only its start time is set here,
                                // and it is inserted before the server call.
                                var syncDataToAnalize = new SyncDataToAnalize()
                                {
                                    Ambiente = DalvaRioConfiguration.Environment,
                                    Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                    QualProcesso = "EditPersonEmergency",
                                    Rede = netWork,
                                    InicioProcesso = DateTime.Now
                                };
                                #endregion
                                await App.Database.InsertObjectAsync(syncDataToAnalize);
                                #region ManageSex
                                var sex = "";
                                var gender = "";
                                // ValidateFields has already rejected a null or empty selection,
                                // so Equals is never called on null here.
                                if (PersonEmergencySexSelected.Equals("Feminino"))
                                {
                                    sex = "at0311";
                                    gender = "F";
                                }
                                else if (PersonEmergencySexSelected.Equals("Masculino"))
                                {
                                    sex = "at0310";
                                    gender = "M";
                                }
                                else
                                {
                                    sex = "at0313";
                                    gender = "O";
                                }
                                #endregion
                                #region ManageRequest
                                // Birthday is sent as DateTime.ToShortDateString, so its format
                                // follows the current culture; phone and email are embedded in a
                                // JSON-shaped string under two keys, and the provider organisation
                                // uses DomainUsed for both name and domain.
                                var person = new PersonToNotifyRequest
                                {
                                    PersonToNotifyName = PersonEmergencyName,
                                    PersonToNotifyBirthday = PersonEmergencyBirthDayDate.ToShortDateString(),
                                    PersonToNotifySex = sex,
                                    PersonToNotifyCivilState = "Unknown",
                                    PersonToNotifyCivilStateCode = "ac007",
                                    PersonToNotifyPhoneAndEmail = "{\"at0022\":\"" + PersonEmergencyTelephone + "\", \"at0024\": \"" + PersonEmergencyEmail + "\" }",
                                    PersonToNotifyHealthcareProviderOrganisation = "{ \"name\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\", \"domain\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\" }"
                                };
                                // Edits are copied into the stored record before the server call,
                                // but it reaches the local database only at the final update,
                                // after the server call returns.
                                _personEmergency.RelatedPersonName = PersonEmergencyName;
                                _personEmergency.RelatedPersonBirthDate = PersonEmergencyBirthDayDate;
                                _personEmergency.Email = PersonEmergencyEmail;
                                _personEmergency.Phone = PersonEmergencyTelephone;
                                _personEmergency.RelatedPersonGender = gender;
                                #endregion
                                // The server update is addressed by the related person's
                                // UuidtRelatedPerson, not by the local row.
                                await ClinicalServices.UpdatePersonEmergency(_personEmergency.UuidtRelatedPerson, person, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                                #region SyncAnalizeFinalize
                                // End time and item list are recorded only in debug configuration;
                                // otherwise the inserted timing record keeps only its start time.
                                if (DalvaRioConfiguration.IsDebug)
                                {
                                    if (syncDataToAnalize != null)
                                    {
                                        syncDataToAnalize.TerminoProcesso = DateTime.Now;
                                        await App.Database.UpdateSyncDataToAnalizes(syncDataToAnalize);
                                        // Links the shared item list to this timing record through
                                        // its Id before the list is stored.
                                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                                    }
                                }
                                #endregion
                                // Runs last, so the local row changes only after the server call
                                // and the timing steps have completed without an exception.
                                await App.Database.UpdatePersonToNotifyTableAsync(_personEmergency);
                                saved = true;
                            }
                            catch (Exception)
                            {
                                // Any failure, from the server or the database, gives this same
                                // toast and leaves the page open so the user can try again.
                                UserDialogs.Instance.Toast("Não foi possível salvar o contato.");
                            }
                            finally
                            {
                                // Runs whether the update succeeded or threw; the page closes
                                // only when the save completed.
                                UserDialogs.Instance.HideLoading();
                                if (saved)
                                {
                                    await _navigationService.GoBackAsync();
                                }
                            }
                        }
                    }
                    else
                    {
                        InternetInfo.DisplayAlertCheckYourConnection();
                    }
                });
            }
        }
        /// <summary>
        /// Leaves without saving; the bound properties are written into the record only by the save
        /// command, so nothing edited here is kept.
        /// </summary>
        public ICommand TapCancelButton
        {
            get
            {
                return new Command(() =>
                {
                    _navigationService.GoBackAsync();
                });
            }
        }

        public ICommand TapBack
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
        /// Copies the stored record into the bound properties. A gender other than "F" or "M"
        /// leaves the sex selection unchanged (null on a fresh page), so ValidateFields will ask
        /// the user to choose one.
        /// </summary>
        public void ManagePersonData()
        {
            PersonEmergencyName = _personEmergency.RelatedPersonName;
            PersonEmergencyBirthDayDate = _personEmergency.RelatedPersonBirthDate;
            PersonEmergencyEmail = _personEmergency.Email;
            PersonEmergencyTelephone = _personEmergency.Phone;

            if (_personEmergency.RelatedPersonGender == "F")
            {
                PersonEmergencySexSelected = "Feminino";
            }
            else if (_personEmergency.RelatedPersonGender == "M")
            {
                PersonEmergencySexSelected = "Masculino";
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one toast appears per tap.
        /// Sex is rejected when null or empty; name and telephone when equal to the empty string.
        /// </summary>
        public bool ValidateFields()
        {
            if (string.IsNullOrEmpty(PersonEmergencySexSelected))
            {
                UserDialogs.Instance.Toast("O campo sexo é obrigatório.");
                return false;
            }
            if (PersonEmergencyName == string.Empty)
            {
                UserDialogs.Instance.Toast("O campo nome é obrigatório.");
                return false;
            }
            if (PersonEmergencyTelephone == string.Empty)
            {
                UserDialogs.Instance.Toast("O campo telefone é obrigatório.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A missing key or a null value leaves the record and every field as they were.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("PersonEmergency"))
            {
                var parameter = parameters.GetValue<PersonToNotifyTable>("PersonEmergency");
                if (parameter != null)
                {
                    _personEmergency = parameter;
                    ManagePersonData();
                }
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
    }
}
