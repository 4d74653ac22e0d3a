/*
 * Collects an emergency contact's name, sex, birth date, phone and email from bound properties
 * and, on the add command, registers that contact remotely, then stores it in the local database.
 * The add command runs in a fixed order: connectivity check, validateFields, an analytics row
 * insert, CreatePersonToNotify, CreateRelationshipWithPersonToNotify, and then a read-back of the
 * newest relationship and its personal contacts. The read-back result is saved locally before the
 * page navigates back. A loading dialog covers the whole remote sequence, and any thrown exception
 * ends in one generic alert. The cancel and back commands only pop the navigation stack.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using DalvaRio.Service.APIRequest;
using Xamarin.Essentials;
using DalvaRio.Utils;
using DalvaRio.Service.AsyncOff.Models;
using System.Net.Http;

namespace DalvaRio.ViewModels
{
    public class PersonEmergencyAddViewModel : BindableBase, INavigationAware
    {
        // Fields
        private INavigationService _navigationService;

        /// <summary>
        /// Starting colors for the page's navigation bar; the setters go through SetProperty, so
        /// the bound view updates if any of them is reassigned.
        /// </summary>
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;

        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }

        private ObservableCollection<string> _sexs;

        private string _personEmergencyName = "";
        /// <summary>
        /// This is the birth date actually sent; it is formatted with ToShortDateString, so the
        /// text follows the device's current culture.
        /// </summary>
        private DateTime _personEmergencyBirthDayDate = DateTime.Today;
        private string _personEmergencyBirthDay;
        private string _personEmergencyTelephone = "";
        private string _personEmergencyEmail = "";

        public ObservableCollection<PersonToNotifyTable> PersonEmergencyList;

        private string _personEmergencySexSelected;

        /// <summary>
        /// Fills Sexs with the two labels that the switch in TapAddButton maps to request codes.
        /// </summary>
        public PersonEmergencyAddViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Sexs = new ObservableCollection<string>
            {
                "Masculino",
                "Feminino",
            };
        }

        public string PersonEmergencyName
        {
            get => _personEmergencyName;
            set => SetProperty(ref _personEmergencyName, value);
        }

        public ObservableCollection<string> Sexs
        {
            get => _sexs;
            set => SetProperty(ref _sexs, value);
        }

        public DateTime PersonEmergencyBirthDayDate
        {
            get => _personEmergencyBirthDayDate;
            set => SetProperty(ref _personEmergencyBirthDayDate, value);
        }

        public string PersonEmergencyBirthDay
        {
            get => _personEmergencyBirthDay;
            set => SetProperty(ref _personEmergencyBirthDay, value);
        }

        public string PersonEmergencyTelephone
        {
            get => _personEmergencyTelephone;
            set => SetProperty(ref _personEmergencyTelephone, value);
        }

        private string _title = "Novo Contato";

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string PersonEmergencyEmail
        {
            get => _personEmergencyEmail;
            set => SetProperty(ref _personEmergencyEmail, value);
        }

        public string PersonEmergencySexSelected
        {
            get => _personEmergencySexSelected;
            set => SetProperty(ref _personEmergencySexSelected, value);
        }


        /// <summary>
        /// The expression-bodied getter builds a new Command every time the property is read.
        /// </summary>
        public ICommand TapAddButton => new Command(async () =>
        {
            // Connectivity is checked first, so no loading dialog, analytics row or request is
            // created while offline.
            if (!InternetInfo.HasInternet())
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                return;
            }

            // validateFields already shows its own toast, so a failure only needs to return here.
            bool fieldsValid = validateFields();
            if (fieldsValid == false)
            {
                return;
            }
            try
            {
                // Paired with HideLoading in the finally block, so the dialog is closed on early
                // returns and on exceptions too.
                UserDialogs.Instance.ShowLoading("");

                //ANALYTICS
                string connType = string.Empty;
                var profiles = Connectivity.ConnectionProfiles;
                // Wi-Fi wins when both profiles are present; with neither present, connType stays
                // empty.
                if (profiles.Contains(ConnectionProfile.WiFi))
                { connType = "Wifi"; }
                else if (profiles.Contains(ConnectionProfile.Cellular))
                { connType = "3G/4G"; }

                // Analytics row for this process; InicioProcesso marks the start, and
                // TerminoProcesso is filled in later only when IsDebug is set.
                SyncDataToAnalize syncDataToAnalize = new SyncDataToAnalize
                {
                    Ambiente = DalvaRioConfiguration.Environment,
                    Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                    QualProcesso = "PersonEmergencyToNotify",
                    Rede = connType,
                    InicioProcesso = DateTime.Now
                };
                await App.Database.InsertObjectAsync(syncDataToAnalize);


                string sex = string.Empty;

                // Maps the picked label to the code the service expects; a label that matches no
                // case leaves sex as an empty string.
                switch (PersonEmergencySexSelected)
                {
                    case "Masculino":
                        sex = "at0310";
                        break;
                    case "Feminino":
                        sex = "at0311";
                        break;
                    case "Outro":
                        sex = "at0313";
                        break;
                }


                PersonToNotifyRequest request = new PersonToNotifyRequest();
                request.PersonToNotifyName = PersonEmergencyName;
                request.PersonToNotifyBirthday = PersonEmergencyBirthDayDate.ToShortDateString();
                request.PersonToNotifySex = sex;
                request.PersonToNotifyCivilState = "Unknown";
                request.PersonToNotifyCivilStateCode = "ac007";
                // Phone and email are packed into a JSON object string by concatenation. The
                // healthcare provider object uses the login's DomainUsed as both its name and its
                // domain.
                request.PersonToNotifyPhoneAndEmail = "{\"at0022\":\"" + PersonEmergencyTelephone + "\", \"at0024\": \"" + PersonEmergencyEmail + "\" }";
                request.PersonToNotifyHealthcareProviderOrganisation = "{ \"name\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\", \"domain\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\" }";

                var response = await ClinicalServices.CreatePersonToNotify(request);
                // A non-null Error stops the flow before any relationship is created; the finally
                // block still hides the loading dialog.
                if (response.Error != null)
                {
                    await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar criar o contato", "Atenção", "OK");
                    return;
                }

                // Links the logged-in person, taken from DalvaRioApplication.People, to the
                // SubjectId that the create call just returned.
                SaveRelationshipRequest relationshipRequest = new SaveRelationshipRequest();
                relationshipRequest.UuidPerson = DalvaRioApplication.People.UuidPerson.ToString();
                relationshipRequest.UuidRelatedPerson = response.Response.SubjectId;
                relationshipRequest.RelationshipType = "PERSONNOTIFYINEMERGENCY";
                relationshipRequest.IdDomainAlternative =  DalvaRioApplication.LoginUserInfo.DomainUsed;

                var temp = await ClinicalServices.CreateRelationshipWithPersonToNotify(relationshipRequest);

                // This runs before temp is checked, so the analytics end time is recorded even
                // when creating the relationship failed.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {
                    syncDataToAnalize.TerminoProcesso = DateTime.Now;
                    await App.Database.UpdateSyncDataToAnalizes(syncDataToAnalize);
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }

                // A false result ends the command with no alert, and the page stays open.
                if (!temp) return;

                /* Getting person to notify */
                var responsePersonToNotify = await ClinicalServices.GetLastPersonToNotify(DalvaRioApplication.LoginUserInfo.UuidPerson, "PERSONNOTIFYINEMERGENCY", "json-simple", "0", "1", "id", "desc",  DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                // A non-success status skips the local save and the navigation back, and shows no
                // message.
                if (responsePersonToNotify.IsSuccessStatusCode)
                {
                    string dataPersonToNotify = await responsePersonToNotify.Content.ReadAsStringAsync();
                    // Strips the surrounding brackets so that a one-object array parses as a
                    // single object. An empty array leaves an empty string, whose parse throws
                    // into the outer catch and shows the error alert.
                    dataPersonToNotify = dataPersonToNotify.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });

                    JToken result = JToken.Parse(dataPersonToNotify);
                    // Copies the server fields into a local row. Convert.ToDateTime parses the
                    // birth date with the current culture and yields DateTime.MinValue when the
                    // token is missing.
                    PersonToNotifyTable personToNotify = new PersonToNotifyTable
                    {
                        UuidtRelatedPerson = (string)result.SelectToken("uuidtRelatedPerson"),
                        RelatedPersonName = (string)result.SelectToken("relatedPersonName"),
                        RelationshipTypeName = (string)result.SelectToken("relationshipTypeName"),
                        RelatedPersonGender = (string)result.SelectToken("relatedPersonGender"),
                        UuidPerson = (string)result.SelectToken("uuidPerson"),
                        RelatedPersonBirthDate = Convert.ToDateTime((string)result.SelectToken("relatedPersonBirthDate")),
                        Id = (string)result.SelectToken("id"),
                        RelatedPersonStatusMarital = (string)result.SelectToken("relatedPersonStatusMarital"),
                        Uuid = (string)result.SelectToken("uuid"),
                        IdDomainAlternative = (string)result.SelectToken("idDomainAlternative"),
                        UuidRelationshipType = (string)result.SelectToken("uuidRelationshipType"),
                        RelationshipTypeIdAlternative = (string)result.SelectToken("relationshipTypeIdAlternative")
                    };
                    // The row is saved now and updated below once email and phone are known. If
                    // the contacts request fails, the row stays without them and the page does not
                    // navigate back.
                    await App.Database.SavePersonToNotifyTableAsync(personToNotify);

                    /* Getting email and phone details */
                    var responseData = await ClinicalServices.GetPersonalContacts((string)result.SelectToken("uuidtRelatedPerson"));
                    if (responseData.IsSuccessStatusCode)
                    {
                        string data = await responseData.Content.ReadAsStringAsync();
                        JObject dataObj = JObject.Parse(data);
                        // The contacts response wraps its entries in an "items" array, which is
                        // searched below by contactTypeIdAlternative.
                        JArray items = (JArray)dataObj.SelectToken("items");

                        try
                        {
                            // When no entry matches, FirstOrDefault returns null and SelectToken
                            // throws; the empty catch then leaves Email unset. The phone lookup
                            // below works the same way.
                            personToNotify.Email = (string)(items.FirstOrDefault(arg => (string)arg.SelectToken("contactTypeIdAlternative") == "EMAILPESSOAL"))
                                .SelectToken("value");
                        }
                        catch (Exception e)
                        {

                        }
                        try
                        {
                            personToNotify.Phone = (string)(items.FirstOrDefault(arg => (string)arg.SelectToken("contactTypeIdAlternative") == "CELULARPESSOAL"))
                                .SelectToken("value");
                        }
                        catch (Exception e)
                        {

                        }
                        // Reached only on the full success path; the row is tagged with the
                        // logged-in user's Uuid before the final update and the navigation back.
                        personToNotify.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                        await App.Database.UpdatePersonToNotifyTableAsync(personToNotify);
                        await _navigationService.GoBackAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown from the analytics insert through the local updates ends
                // here with the same alert as an API error.
                await UserDialogs.Instance.AlertAsync("Houve um erro ao tentar criar o contato", "Atenção", "OK");

            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        });

        /// <summary>
        /// GoBackAsync is started but not awaited, so the command returns before navigation
        /// finishes; TapBack behaves the same way.
        /// </summary>
        public ICommand TapCancelButton => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });

        public ICommand TapBack => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });

        /// <summary>
        /// Checks sex, then name, then telephone, and toasts only the first failure. Sex uses
        /// IsNullOrEmpty because it starts null. Name and telephone are compared with string.Empty,
        /// so only exactly empty text is rejected there; whitespace passes.
        /// </summary>
        public bool validateFields()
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
        /// None of the navigation callbacks read or write parameters; the page needs no incoming
        /// data.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
