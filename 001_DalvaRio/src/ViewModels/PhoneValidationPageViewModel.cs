/*
 * Runs the phone-confirmation step after sign-up. It asks the server to generate a validation
 * code, checks the code the user types, then logs the user in and finishes the patient
 * registration. OnNavigatedTo fills the fields from navigation parameters and starts
 * SendValidationCode right away. TapValidate runs ValidateCode, which calls the static
 * LoginAfterValidation on a correct code; that method logs in, saves login data to preferences and
 * calls CreatePatient, which updates the patient, uploads a picture, creates an EHR and pushes
 * locally stored health data through SendPersonaInfo. Shared state sits in DalvaRioApplication
 * statics and in the static navigation service the static methods use to reach the main page.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using DalvaRio.Views;
using Newtonsoft.Json.Linq;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Prism view model. INavigationAware gives it the OnNavigatedTo hook where all its inputs
    /// arrive; the static methods below hold the login and registration chain.
    /// </summary>
    public class PhoneValidationPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Person taken from the Person navigation parameter. SendValidationCode reads its DDD and
        /// Telephone, and ValidateCode passes it on to LoginAfterValidation, where MapperPatient
        /// reads its fields. It must therefore be set before the code is sent.
        /// </summary>
        public Person _person;
        private string _ownerUuid;
        private UserInfo _userInfo;
        private LoginInfo _loginInfo;
        private ImageSource _userImage = "DefaultImageProfile.png";
        private string _userName;
        private string _userPhone;
        private string _code;
        /// <summary>
        /// Cleared by CommandEditPhone while its login and popup run, then set back afterwards
        /// whatever the outcome.
        /// </summary>
        private bool _editPhoneIsEnable = true;
        /// <summary>
        /// Stays true until the first SendValidationCode call that matches the phone pattern
        /// checked there. After that call, every later call sends a code instead of opening the
        /// popup again.
        /// </summary>
        bool IsFirst = true;
        private Thickness _customTopPadding = new Thickness(30);
        /// <summary>
        /// Static so that the static LoginAfterValidation can navigate. Each constructor call
        /// overwrites it, so it holds the service of the most recently created instance.
        /// </summary>
        private static INavigationService _navigationService;
        /// <summary>
        /// Chooses the identity used for code requests: true uses _loginInfo.Username and false
        /// (the default) uses _userInfo.Username. It is read through .Value, so the IsLoginSocial
        /// parameter must hold a bool when present.
        /// </summary>
        private bool? _loginSocial = false;

        public ImageSource UserImage
        {
            get { return _userImage; }
            set
            {
                if (_userImage != value)
                {
                    _userImage = value;
                    RaisePropertyChanged(nameof(UserImage));
                }
            }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>
        /// Holds the display form built in OnNavigatedTo, for example (21) 91234-5678, not the raw
        /// number.
        /// </summary>
        public string UserPhone
        {
            get { return _userPhone; }
            set
            {
                SetProperty(ref _userPhone, value);
                RaisePropertyChanged(nameof(UserPhone));
            }
        }

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        public bool EditPhoneIsEnable
        {
            get { return _editPhoneIsEnable; }
            set { SetProperty(ref _editPhoneIsEnable, value); }
        }

        public Thickness CustomTopPadding
        {
            get
            {
                return _customTopPadding;
            }

            set
            {
                if (_customTopPadding != value)
                {
                    _customTopPadding = value;
                    RaisePropertyChanged(nameof(CustomTopPadding));
                }

            }
        }

        /// <summary>
        /// Resends through SendValidationCode, so the first-call phone-pattern check applies here
        /// as well.
        /// </summary>
        public ICommand TapResendCode => new Command(async () => await SendValidationCode());

        /// <summary>
        /// ValidateCode checks that a code was typed, asks the server to verify it and, on success,
        /// runs the login and registration chain.
        /// </summary>
        public ICommand TapValidate => new Command(async () => await ValidateCode());

        /// <summary>
        /// Logs in with the sign-up e-mail and password held in _userInfo and stores the token and
        /// logged user. It then refreshes the people data and opens PhoneEntryPopUp. Without a
        /// connection, only the connection alert is shown.
        /// </summary>
        public ICommand CommandEditPhone => new Command(async () =>
        {
            if (InternetInfo.HasInternet())
            {
                // Cleared before the awaited chain and restored at the end of this block, so the
                // flag stays false only while the chain runs.
                EditPhoneIsEnable = false;
                try
                {
                    // PhoneEntry.Save needs the logged-in person, and right after sign-up nobody
                    // is logged in: log in with the e-mail and password this page holds.
                    var tokenInfo = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                    // Needs _userInfo from the UserInfo parameter. If it is missing this line
                    // throws, the catch below absorbs the exception and the popup does not open.
                    var loginResponse = await UserServices.Login(new LoginInfo { Username = _userInfo.Username, Password = _userInfo.Password, Format = "json" }, tokenInfo.Response);
                    UserHelper.UpdateAccessTokenInfo(tokenInfo.Response);
                    UserHelper.UpdateUserLogged(loginResponse.Response.UserInfo);
                    await DalvaRio.Helpers.LoginHelper.CheckAndUpdatePeople(DalvaRioApplication.AccessTokenToLogin);
                    await PopupNavigation.Instance.PushAsync(new PhoneEntryPopUp(), true);
                }
                catch (Exception) { }
                // Reached after success and after a swallowed exception alike, so the flag always
                // comes back true once the try block finishes.
                EditPhoneIsEnable = true;

            }
            else
                InternetInfo.DisplayAlertCheckYourConnection();
        });

        /// <summary>
        /// Prism injects the navigation service; the constructor only stores it in the static field
        /// used by LoginAfterValidation.
        /// </summary>
        public PhoneValidationPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Without internet, only the connection alert appears. Otherwise the method either opens
        /// the phone-entry popup on the first matching call, or fetches a token for code generation
        /// and asks the server to generate a code for _ownerUuid. The result, token error or
        /// exception text is reported in an alert.
        /// </summary>
        public async Task SendValidationCode()
        {
            if (InternetInfo.HasInternet())
            {
                // Matches when the area code contains "99" and the number contains "9999999", for
                // example DDD "99" with Telephone "999999999". Only while IsFirst is true does it
                // open the popup instead of sending a code.
                if (_person.DDD.Contains("99") && _person.Telephone.Contains("9999999") && IsFirst)
                {
                    IsFirst = false;
                    await PopupNavigation.Instance.PushAsync(new PhoneEntryPopUp(), true);
                }
                else
                {
                    try
                    {
                        // Each branch hides the loading dialog before its alert so the alert is
                        // not covered. The finally hides it again, which also runs after the early
                        // returns.
                        UserDialogs.Instance.ShowLoading();
                        // Each step of this flow requests its own token, named for the operation
                        // it performs.
                        var tokenInfo = await APIHelper.GetAccessToken("my-mobile-passport-validationcodegenerate");
                        if (tokenInfo.Error == null)
                        {
                            // Uses the same username choice, _ownerUuid and "UserEntity" owner
                            // type that ValidateCode sends, so generation and check refer to the
                            // same owner. A false result gives the activation-code error alert
                            // rather than an exception.
                            if (await APIHelper.GenerateCodeValidation(new GenerateCodeRequest() { UserName = _loginSocial.Value ? _loginInfo.Username : _userInfo.Username, OwnerUuid = _ownerUuid, OwnerType = "UserEntity" }, tokenInfo.Response))
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig
                                {
                                    Message = "Foi enviado um código via e-mail e sms."
                                });
                                return;
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig
                                {
                                    Message = "Erro ao enviar o código de ativação."
                                });
                                return;
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Message = tokenInfo.Error.Description
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig
                        {
                            Message = ex.Message
                        });
                    }
                    finally
                    {
                        // Runs after every path, including the returns inside the success and
                        // failure branches.
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            else
                InternetInfo.DisplayAlertCheckYourConnection();
        }

        /// <summary>
        /// Follows the same connection check and loading-dialog pattern as SendValidationCode. On a
        /// correct code it hands off to LoginAfterValidation, which reports its own errors.
        /// </summary>
        private async Task ValidateCode()
        {
            if (InternetInfo.HasInternet())
            {
                try
                {
                    UserDialogs.Instance.ShowLoading();
                    // A null or empty Code skips the server entirely and shows the prompt to enter
                    // the activation code.
                    if (ValidateField())
                    {
                        var tokenInfo = await APIHelper.GetAccessToken("my-mobile-passport-validationcodecheck");
                        if (tokenInfo.Error == null)
                        {
                            // gg is the server's verdict on the typed code, requested with the
                            // same owner data used when the code was generated.
                            var gg = await APIHelper.ValidateCode(new ValidateCodeRequest { UserName = _loginSocial.Value ? _loginInfo.Username : _userInfo.Username, CodeValidation = Code, OwnerUuid = _ownerUuid, OwnerType = "UserEntity" }, tokenInfo.Response);
                            // On success, the social LoginInfo is passed only for social logins;
                            // otherwise null goes in and LoginAfterValidation builds credentials
                            // from _userInfo. The loading dialog stays up through that chain, and
                            // the finally below hides it when the chain returns.
                            if (gg)
                                await LoginAfterValidation(_userInfo, _loginSocial.Value ? _loginInfo : null, _person);
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig
                                {
                                    Message = "Código inválido."
                                });
                            }
                        }
                        else
                        {

                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Message = tokenInfo.Error.Description
                            });
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig
                        {
                            Message = "Informe o código de ativação."
                        });
                    }
                }
                catch (Exception ex)
                {
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Message = ex.Message
                    });
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
                InternetInfo.DisplayAlertCheckYourConnection();
        }

        /// <summary>
        /// Static, so it works without this page's instance and navigates through the static
        /// service or a fallback. A LoginInfo passed in is used as is; otherwise one is built from
        /// userInfo's username and password with json format. Every step that fails shows an alert
        /// and stops before navigation.
        /// </summary>
        public static async Task LoginAfterValidation(UserInfo userInfo = null, LoginInfo _loginInfo = null, Person person = null)
        {
            try
            {
                var tokenInfo = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                if (tokenInfo.Error == null)
                {
                    // A supplied LoginInfo replaces this new instance outright, so its social
                    // tokens, SSO ids and picture URL travel on to the preference and picture
                    // steps.
                    var loginInfo = new LoginInfo();
                    if (_loginInfo != null)
                        loginInfo = _loginInfo;
                    else
                    {
                        loginInfo.Username = userInfo.Username;
                        loginInfo.Password = userInfo.Password;
                        loginInfo.Format = "json";
                    }

                    // Both login kinds go through the same Login call with the implicit-flow token
                    // fetched above.
                    var loginResponse = await UserServices.Login(loginInfo, tokenInfo.Response);
                    if (loginResponse.Error == null)
                    {
                        // A response with no error can still lack a User. In that case the
                        // server's Messages text is shown with "message:" and braces removed, so
                        // {message:Invalid} becomes Invalid.
                        if (loginResponse.Response.User != null)
                        {
                            // The token and logged user are stored before anything that reads
                            // DalvaRioApplication.LoginUserInfo, such as the preferences and
                            // CreatePatient below.
                            UserHelper.UpdateAccessTokenInfo(tokenInfo.Response);
                            UserHelper.UpdateUserLogged(loginResponse.Response.UserInfo);

                            // What is stored depends on the login kind. Social logins keep the SSO
                            // access token, refresh token, expiry, id and source; the others keep
                            // username and password. Both also keep the UserUuid read from
                            // DalvaRioApplication.LoginUserInfo.
                            var userPreferences = DependencyService.Get<IUserPreferences>();

                            if (_loginInfo != null)
                            {
                                userPreferences.PutString("AccessToken", loginInfo.ExternalSsoAccessToken);
                                userPreferences.PutString("RefreshToken", loginInfo.RefreshToken);
                                userPreferences.PutString("ExpireIn", loginInfo.ExpireIn);
                                userPreferences.PutString("SsoId", loginInfo.ExternalSsoID);
                                userPreferences.PutString("SsoSource", loginInfo.SsoSource);
                                userPreferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);
                            }
                            else
                            {
                                userPreferences.PutString("UserLogin", loginInfo.Username);
                                userPreferences.PutString("UserPassword", loginInfo.Password);
                                userPreferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);
                            }

                            // The flow continues only when patient, EHR and persona data all
                            // succeed. On false, CreatePatient has already shown its alert and no
                            // navigation happens.
                            if (await CreatePatient(tokenInfo.Response, DalvaRioApplication.LoginUserInfo, person, _loginInfo))
                            {
                                UserHelper.UpdateUserLogged(loginResponse.Response.UserInfo);
                                // The logged user is set again and the people data refreshed, with
                                // false as the second argument, before the score lookup reads
                                // DalvaRioApplication.People.
                                await DalvaRio.Helpers.LoginHelper.CheckAndUpdatePeople(DalvaRioApplication.AccessTokenToLogin, false);

                                // The ValidateAccount score is written once per person. When a
                                // record already exists for the person uuid nothing is added, so
                                // repeating the validation does not stack 100-point entries.
                                var responseList = await App.Database.GetScoreAsyncByScoreOfByPersonUuid("ValidateAccount", DalvaRioApplication.People?.UuidPerson.ToString());

                                if (!responseList.Any())
                                {
                                    // A new entry records 100 points with SyncStatus false,
                                    // together with an analytical total of 100 for the same user
                                    // and person.
                                    var scoreOf = new Scoring()
                                    {
                                        UserUuid = loginResponse.Response.UserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People?.UuidPerson.ToString(),
                                        RegisterDate = DateTime.Now,
                                        ScoreOf = "ValidateAccount",
                                        ScoreValue = 100,
                                        SyncStatus = false
                                    };

                                    var responseAnalytical = new AnaliticalScoring()
                                    {
                                        TotalScore = 100,
                                        UserUuid = loginResponse.Response.UserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People?.UuidPerson.ToString(),
                                    };

                                    await App.Database.SaveScoreAsync(scoreOf);

                                    await App.Database.SaveAnaliticalScoringAsync(responseAnalytical);
                                }

                                // iOS and the other platforms go to different main pages. With no
                                // stored navigation service, the view model of the top page on the
                                // stack is tried instead, and navigation happens only if that is a
                                // TermsOfUseViewModel. Only the iOS branch hides the loading
                                // dialog before navigating.
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    if (_navigationService != null)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await _navigationService.NavigateAsync("/HoldingPage/MainPageIOS");
                                    }
                                    else if ((Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().BindingContext as TermsOfUseViewModel) != null)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().BindingContext as TermsOfUseViewModel)._navigationService.NavigateAsync("/HoldingPage/MainPageIOS");
                                    }
                                }
                                else
                                {
                                    if (_navigationService != null)
                                        await _navigationService.NavigateAsync("/HoldingPage/MainPage");
                                    else if ((Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().BindingContext as TermsOfUseViewModel) != null)
                                        await (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().BindingContext as TermsOfUseViewModel)._navigationService.NavigateAsync("/HoldingPage/MainPage");
                                }
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig
                            {
                                Message = loginResponse.Response.Messages.Replace("message:", "").Replace("{", "").Replace("}", "")
                            });
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig
                        {
                            Message = loginResponse.Error.Description
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the login, preferences, patient, score or navigation steps
                // ends here as an alert carrying its message.
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Message = ex.Message
                });
            }
        }

        /// <summary>
        /// Maps and updates the patient like the first half of CreatePatient, but stops there. It
        /// returns true when the update has no error, and false after the same alert when mapping
        /// or the update fails. No EHR, picture or persona data is sent.
        /// </summary>
        public static async Task<bool> CreatePhoneNumber(AccessTokenInfo token, LoginUserInfo user, Person person)
        {
            var resultPatient = await MapperPatient(user, token, person);
            if (resultPatient != null)
            {
                var createdPatient = await ClinicalServices.UpdatePatient(resultPatient, token, DalvaRioApplication.LoginUserInfo);
                if (createdPatient.Error == null)
                {
                    return true;
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Message = "Não foi possível completar o cadastro do paciente.",
                    });
                    return false;
                }
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Message = "Não foi possível completar o cadastro do paciente.",
                });
                return false;
            }
        }

        /// <summary>
        /// Returns false after an alert when MapperPatient's people lookup fails, when the patient
        /// update fails or when EHR creation fails. The picture upload and the persona sync do not
        /// affect the result.
        /// </summary>
        public static async Task<bool> CreatePatient(AccessTokenInfo token, LoginUserInfo user, Person person, LoginInfo loginInfo)
        {
            var resultPatient = await MapperPatient(user, token, person);
            if (resultPatient != null)
            {
                var createdPatient = await ClinicalServices.UpdatePatient(resultPatient, token, DalvaRioApplication.LoginUserInfo);
                if (createdPatient.Error == null)
                {
                    // The subject namespace from the update is kept globally and is also what
                    // CreateEHR receives below.
                    DalvaRioApplication.SubjectNamespace = createdPatient.Response.SubjectNamespace;

                    byte[] imageBytes = null;

                    // Social logins with a picture URL download it, and a failed download is
                    // ignored, leaving imageBytes null. Otherwise the Person's image goes through
                    // ImageToByte, which also returns null when it cannot read it. A null result
                    // skips the upload, so registration goes on without a picture.
                    if (loginInfo != null && !string.IsNullOrEmpty(loginInfo.Picture))
                    {
                        try
                        {
                            using (var client = new HttpClient())
                            {
                                imageBytes = await client.GetByteArrayAsync(loginInfo.Picture);
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                    }
                    else
                        imageBytes = await ImageToByte(person.UserImage);

                    if (imageBytes != null)
                        await UserServices.UpdateImage(imageBytes, "UserProfile.jpg", token);
                    var createdEHR = new EHRResponse();
                    // In debug builds the EHR call is timed: a SyncDataToAnalize row with
                    // environment, device, network kind and start time is inserted before the call
                    // and updated with the end time after it. Network is Wifi when a Wi-Fi profile
                    // exists, 3G/4G for cellular only, and empty otherwise.
                    if (DalvaRioConfiguration.IsDebug)
                    {
                        string network = string.Empty;
                        var profiles = Connectivity.ConnectionProfiles;
                        if (profiles.Contains(ConnectionProfile.WiFi))
                        {
                            network = "Wifi";
                        }
                        else if (profiles.Contains(ConnectionProfile.Cellular))
                        {
                            network = "3G/4G";
                        }
                        var analize = new SyncDataToAnalize()
                        {
                            Ambiente = DalvaRioConfiguration.Environment,
                            Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                            QualProcesso = "CreatedEhr",
                            Rede = network,
                            InicioProcesso = DateTime.Now

                        };
                        await App.Database.InsertObjectAsync(analize);
                        createdEHR = await ClinicalServices.CreateEHR(resultPatient.UserIdentities.PersonId, createdPatient.Response.SubjectNamespace, token);
                        analize.TerminoProcesso = DateTime.Now;
                        await App.Database.UpdateObjectAsync(analize);
                    }
                    else
                        createdEHR = await ClinicalServices.CreateEHR(resultPatient.UserIdentities.PersonId, createdPatient.Response.SubjectNamespace, token);

                    // The created EHR is stored globally, and its Id is the parent for every
                    // folder SendPersonaInfo creates.
                    if (createdEHR.Error == null)
                    {
                        DalvaRioApplication.EHRInfo = new EHR();
                        DalvaRioApplication.EHRInfo = createdEHR.Response;

                        // Debug builds time SendPersonaInfo the same way and pass the row in, so
                        // the ethnicity and social-name steps can attach their item entries to it.
                        if (DalvaRioConfiguration.IsDebug)
                        {
                            string network = string.Empty;
                            var profiles = Connectivity.ConnectionProfiles;
                            if (profiles.Contains(ConnectionProfile.WiFi))
                            {
                                network = "Wifi";
                            }
                            else if (profiles.Contains(ConnectionProfile.Cellular))
                            {
                                network = "3G/4G";
                            }
                            var analize = new SyncDataToAnalize()
                            {
                                Ambiente = DalvaRioConfiguration.Environment,
                                Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                QualProcesso = "SendPersonaInfo",
                                Rede = network,
                                InicioProcesso = DateTime.Now
                            };
                            await App.Database.InsertObjectAsync(analize);
                            await SendPersonaInfo(token, createdEHR.Response, user, resultPatient.UserIdentities.PersonId, analize);
                            analize.TerminoProcesso = DateTime.Now;
                            await App.Database.UpdateSyncDataToAnalizes(analize);

                        }
                        else
                            await SendPersonaInfo(token, createdEHR.Response, user, resultPatient.UserIdentities.PersonId);

                        // Returned once SendPersonaInfo finishes. Its sections inside try blocks
                        // may fail without changing this result, because their catches swallow the
                        // errors.
                        return true;
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(new AlertConfig
                        {
                            Message = createdEHR.Error.Description,
                        });

                        return false;
                    }

                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Message = "Não foi possível completar o cadastro do paciente.",
                    });
                    return false;
                }
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Message = "Não foi possível completar o cadastro do paciente.",
                });
                return false;
            }
        }

        /// <summary>
        /// Pushes the user's locally stored data in a fixed order: health histories, blood type,
        /// height, weight, ethnicity, social name. Each of these sections runs in its own try with
        /// an empty catch, so one failing does not stop the next. The first four need the people
        /// group lookup to have no error, and its Uuid becomes the subject namespace or domain of
        /// each request.
        /// </summary>
        public static async Task SendPersonaInfo(AccessTokenInfo token, EHR response, LoginUserInfo user, string personUuid, DalvaRio.Service.AsyncOff.Models.SyncDataToAnalize syncDataToAnalize = null)
        {
            // All local reads and the people group request run before any upload and outside the
            // try blocks, so an exception here reaches the caller.
            var personHeigth = await App.Database.GetFirstOrDefaultHeigthTableByUserUuidAsync(user.Uuid);
            var personBloodType = await App.Database.GetFirstOrDefaultBloodTypeAsync(user.Uuid);
            var personWeigth = await App.Database.GetFirstOrDefaultWeightInfoByUserUuidAsync(user.Uuid);
            var personEthnicity = await App.Database.GetFirstOrDefaultEthnicityTableByUserUuidAsync(user.Uuid);
            var personHealthHistorys = await App.Database.GetListOfHealthHistoryAsync(user.Uuid);
            var personSocialName = await App.Database.GetFirstOrDefaultSocialTableByUserUuidAsync(user.Uuid);
            var peopleGroupRequest = await UserServices.GetPeopleGroupByDocument(user.DomainUsed, token);


            try
            {
                if (personHealthHistorys.Any())
                {
                    string folderHealthHistory = null;
                    // Each record kind gets a folder under the EHR id, and its folderId is read
                    // from the JSON body. If creation fails the folder id stays null, and
                    // AssociateFolder is still called with that null.
                    var createFolderHealthHistory = await ClinicalServices.CreateFolder(response.Id, "TXA-1319");
                    if (createFolderHealthHistory.IsSuccessStatusCode)
                    {
                        var content = await createFolderHealthHistory.Content.ReadAsStringAsync();
                        JObject contentJson = JObject.Parse(content);
                        folderHealthHistory = (string)contentJson.SelectToken("folderId");
                    }

                    var dateTimeMethods = new DateTimeMethods();
                    // Records go in list order. The first server error ends the loop, so later
                    // records keep their unsynced state. A sent record gets the server id, send
                    // time and SyncStatus true before it is added to the folder.
                    foreach (var healthHistory in personHealthHistorys)
                    {
                        // When the people group lookup failed, every record is skipped one by one
                        // rather than the loop ending.
                        if (peopleGroupRequest.Error == null)
                        {
                            var healthHistoryRequest = await ClinicalServices.DailyHealthHealthHistory(new HealthHistoryRequest()
                            {
                                SubjectId = personUuid,
                                SubjectNamespace = peopleGroupRequest.Response.Uuid.ToString(),
                                Type = "PERSON",
                                Party_Self = "true",
                                Definitive = "true",
                                EFormatTypeComposition = "JSON_FLAT",
                                Value = healthHistory.DiseaseDescription,
                                RegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, false)
                            }, dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, false),
                           dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, true), new AccessTokenInfo
                           {
                               AccessTokenKey = token.AccessTokenKey
                           }, response);

                            if (healthHistoryRequest.Error == null)
                            {
                                healthHistory.ObjectUuid = healthHistoryRequest.Response.Id;
                                healthHistory.SendDate = DateTime.Now;
                                healthHistory.SyncStatus = true;
                                await App.Database.UpdateHealthHistoryAsync(healthHistory);

                                await ClinicalServices.AssociateFolder(folderHealthHistory, healthHistoryRequest.Response.Id);
                            }
                            else
                                break;
                        }
                    }
                    folderHealthHistory = null;
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                if (personBloodType != null)
                {
                    var dateTimeMethods = new DateTimeMethods();
                    string folderHealthHistory = null;
                    var createFolder = await ClinicalServices.CreateFolder(response.Id, "TXA-0922");
                    if (createFolder.IsSuccessStatusCode)
                    {
                        var content = await createFolder.Content.ReadAsStringAsync();
                        JObject contentJson = JObject.Parse(content);
                        folderHealthHistory = (string)contentJson.SelectToken("folderId");
                    }

                    if (peopleGroupRequest.Error == null)
                    {
                        // The stored blood string is split at its last character: the part before
                        // it is the blood type and the last character the rhesus. For example
                        // "AB+" gives BloodType "AB" and RhesusType "+". An empty string makes
                        // Remove throw, and this section's catch absorbs it.
                        var bloodData = new BloodMatchRequest()
                        {
                            UuidPerson = personUuid,
                            UuidDomain = peopleGroupRequest.Response.Uuid.ToString(),
                            RefType = "PERSON",
                            LifeCycle = "true",
                            JsonFormat = "JSON_FLAT",
                            PartySelf = "true",
                            BloodType = personBloodType.Blood.Remove(personBloodType.Blood.Count() - 1),
                            RhesusType = personBloodType.Blood.LastOrDefault().ToString(),
                            EventTime = dateTimeMethods.ConvertDateTimeToISOStringFormat(personBloodType.RegisterDate, false),
                        };
                        var bloodRequest = await ClinicalServices.CreateBloodMatch(bloodData, dateTimeMethods.ConvertDateTimeToISOStringFormat(personBloodType.RegisterDate, false), dateTimeMethods.ConvertDateTimeToISOStringFormat(personBloodType.RegisterDate, true), new AccessTokenInfo
                        {
                            AccessTokenKey = token.AccessTokenKey
                        }, response);

                        // Only one blood record is sent. On success it keeps the composition uid
                        // as its object id and is marked synced before it is added to its folder.
                        if (bloodRequest.Error == null)
                        {
                            personBloodType.ObjectUuid = bloodRequest.Response.CompositionUid;
                            personBloodType.SendDate = DateTime.Now;
                            personBloodType.SyncStatus = true;
                            await App.Database.UpdateBloodTypeAsync(personBloodType);

                            await ClinicalServices.AssociateFolder(folderHealthHistory, bloodRequest.Response.CompositionUid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            // The composition folder is created once and cached in
            // DalvaRioApplication.FolderComposition, then shared by the height and weight uploads.
            // This block sits outside any try, so its exceptions go to the caller. If creation
            // fails the cache stays null and is retried on the next call.
            if (DalvaRioApplication.FolderComposition == null)
            {
                var createFolderComposition = await ClinicalServices.CreateFolder(response.Id, "TXA-0803");
                if (createFolderComposition.IsSuccessStatusCode)
                {
                    var compositionContent = await createFolderComposition.Content.ReadAsStringAsync();
                    JObject folderCompositionJson = JObject.Parse(compositionContent);
                    DalvaRioApplication.FolderComposition = (string)folderCompositionJson.SelectToken("folderId");
                }
            }

            // Height is sent with its stored value, unit, date and device through DailyHealth. On
            // success the record takes the returned id, send time and SyncStatus true, then joins
            // the composition folder.
            try
            {
                if (personHeigth != null)
                {
                    var dateTimeMethods = new DateTimeMethods();
                    if (peopleGroupRequest.Error == null)
                    {
                        var personDailyHealthRequest = new PersonDailyHealthRequest()
                        {
                            UuidPerson = personUuid,
                            UuidDomain = peopleGroupRequest.Response.Uuid.ToString(),
                            RefType = "PERSON",
                            LifeCycle = "true",
                            JsonFormat = "JSON_FLAT",
                            PartySelf = "true",
                            HeightValue = personHeigth.Value,
                            HeightUnit = personHeigth.Unit,
                            HeightRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(personHeigth.RegisterDate, false),
                            ManualInputDevice = personHeigth.DeviceInfo,
                        };
                        var healthHistoryRequest = await ClinicalServices.DailyHealth(personDailyHealthRequest, dateTimeMethods.ConvertDateTimeToISOStringFormat(personHeigth.RegisterDate, false), dateTimeMethods.ConvertDateTimeToISOStringFormat(personHeigth.RegisterDate, true), new AccessTokenInfo
                        {
                            AccessTokenKey = token.AccessTokenKey
                        }, response);

                        if (healthHistoryRequest.Error == null)
                        {
                            personHeigth.ObjectUuid = healthHistoryRequest.Response.Id;
                            personHeigth.SendDate = DateTime.Now;
                            personHeigth.SyncStatus = true;
                            await App.Database.UpdateHeigthAsync(personHeigth);

                            await ClinicalServices.AssociateFolder(DalvaRioApplication.FolderComposition, healthHistoryRequest.Response.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }


            // Weight follows the same path as height, except that its Value is turned into a
            // string and it fills the weight fields of the request.
            try
            {
                if (personWeigth != null)
                {
                    var dateTimeMethods = new DateTimeMethods();
                    if (peopleGroupRequest.Error == null)
                    {
                        var personDailyHealthRequest = new PersonDailyHealthRequest()
                        {
                            UuidPerson = personUuid,
                            UuidDomain = peopleGroupRequest.Response.Uuid.ToString(),
                            RefType = "PERSON",
                            LifeCycle = "true",
                            JsonFormat = "JSON_FLAT",
                            PartySelf = "true",
                            WeightValue = personWeigth.Value.ToString(),
                            WeightUnit = personWeigth.Unit,
                            WeightRegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(personWeigth.RegisterDate, false),
                            ManualInputDevice = personWeigth.DeviceInfo
                        };
                        var healthHistoryRequest = await ClinicalServices.DailyHealth(personDailyHealthRequest, dateTimeMethods.ConvertDateTimeToISOStringFormat(personWeigth.RegisterDate, false), dateTimeMethods.ConvertDateTimeToISOStringFormat(personWeigth.RegisterDate, true), new AccessTokenInfo
                        {
                            AccessTokenKey = token.AccessTokenKey
                        }, response);

                        if (healthHistoryRequest.Error == null)
                        {
                            personWeigth.ObjectUuid = healthHistoryRequest.Response.Id;
                            personWeigth.SendDate = DateTime.Now;
                            personWeigth.SyncStatus = true;
                            await App.Database.UpdateWeightInfoAsync(personWeigth);

                            await ClinicalServices.AssociateFolder(DalvaRioApplication.FolderComposition, healthHistoryRequest.Response.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                if (personEthnicity != null)
                {
                    //Branca 01, Preta 02, Parda 03, Amarela 04 e Indígena 05

                    string value = "";
                    // Any value outside the five listed names, including null, maps to "99".
                    switch (personEthnicity.Value)
                    {
                        case "Branca":
                            {
                                value = "01";
                                break;
                            }

                        case "Preta":
                            {
                                value = "02";
                                break;
                            }

                        case "Parda":
                            {
                                value = "03";
                                break;
                            }

                        case "Amarela":
                            {
                                value = "04";
                                break;
                            }

                        case "Indigena":
                            {
                                value = "05";
                                break;
                            }

                        default:
                            value = "99";
                            break;
                    }

                    // The ethnicity result is not checked. Debug builds with a timing row only
                    // record an item entry, using the shared
                    // DalvaRioApplication.SyncDataToAnalizeItemsList object re-pointed at that row
                    // before insertion.
                    var personEthnicityRequest = await ClinicalServices.UpdateEthnicity(value, user.DomainUsed, personUuid, token, user);


                    if (DalvaRioConfiguration.IsDebug)
                    {
                        if (syncDataToAnalize != null)
                        {
                            DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                            await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                if (personSocialName != null)
                {
                    // The social name is sent only when a local record exists, and just like the
                    // ethnicity step, its result is not checked.
                    var socialNameRequest = await ClinicalServices.UpdateSocialName(personSocialName.SocialName, user.DomainUsed, personUuid, token, user);

                    if (DalvaRioConfiguration.IsDebug)
                    {
                        if (syncDataToAnalize != null)
                        {
                            DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                            await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only a StreamImageSource can be read. Any other ImageSource makes the cast throw, and
        /// that returns null like any other failure. iOS copies the stream asynchronously; other
        /// platforms copy it synchronously.
        /// </summary>
        public static async Task<byte[]> ImageToByte(ImageSource userImage)
        {
            try
            {
                System.IO.Stream stream = await ((StreamImageSource)userImage).Stream(new CancellationToken(false));
                byte[] bytesImg = null;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    bytesImg = await DalvaRio.Service.Helpers.StreamHelper.StreamToByteAsync(stream);
                }
                else
                {
                    bytesImg = DalvaRio.Service.Helpers.StreamHelper.StreamToByte(stream);
                }

                return bytesImg;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the URL's bytes with a short-lived HttpClient. Network failures and non-success
        /// statuses surface as exceptions from GetByteArrayAsync to the caller.
        /// </summary>
        public static async Task<byte[]> Download(string url)
        {
            using (var client = new HttpClient())
            {
                return await client.GetByteArrayAsync(url);
            }
        }

        /// <summary>
        /// Builds a Patient from the Person and the login user, but only when the people request
        /// returns no error; otherwise it returns null, which CreatePatient and CreatePhoneNumber
        /// turn into an alert. The request's response is used only for this check.
        /// </summary>
        public static async Task<Patient> MapperPatient(LoginUserInfo user, AccessTokenInfo token, Person person)
        {
            var peopleRequest = await UserServices.GetPeople(token);
            if (peopleRequest.Error == null)
            {
                string sex;
                // Sex codes: null or empty gives at0313, "M" or "Male" gives at0310, and any other
                // value, such as "F", gives at0311.
                if (string.IsNullOrEmpty(person.Sex))
                    sex = "at0313";
                else if (person.Sex == "M" || person.Sex == "Male")
                    sex = "at0310";
                else
                    sex = "at0311";

                // BirthDay is written as yyyy-MM-dd, for example 1990-03-07. The provider name,
                // value and text all carry the user's DomainUsed, and PersonId comes from the
                // login user, not from the Person.
                var patient = new Patient()
                {
                    FullName = person.Name,
                    SocialName = person.SocialName,
                    Idenifiers = new Identifier
                    {
                        CPF = person.CPF
                    },
                    BirthDay = person.BirthDay.ToString("yyyy-MM-dd"),
                    InfoCode = sex,
                    Status = "Unknown",
                    StatusCode = "ac007",
                    Contacts = new Contact
                    {
                        Telephone1 = person.Telephone,
                        Email = person.Email
                    },
                    HealthProviderIdenti = new Domain()
                    {
                        Name = user.DomainUsed,
                        Value = user.DomainUsed,
                        ValueText = user.DomainUsed,
                    },
                    UserIdentities = new UserIdentities
                    {
                        PersonId = user.UuidPerson
                    }
                };

                return patient;
            }

            return null;
        }

        /// <summary>
        /// Only null or empty fails, so a code of spaces is still sent to the server.
        /// </summary>
        private bool ValidateField()
        {
            if (String.IsNullOrEmpty(Code)) return false;
            return true;
        }

        /// <summary>
        /// Nothing happens when leaving the page or before arrival; all setup is done in
        /// OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Each value is read only when its key is present, so a later navigation without a key
        /// keeps the value stored from an earlier one.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(nameof(Person)))
            {
                _person = parameters[nameof(Person)] as Person;
                UserImage = _person.UserImage;
                UserName = _person.Name;
                // Telephone needs at least nine characters: the first five and the next four are
                // split around a hyphen. For example, DDD 21 with 912345678 gives (21) 91234-5678,
                // and shorter numbers make Substring throw.
                UserPhone = "(" + _person.DDD + ") " + _person.Telephone.Substring(0, 5) + "-" + _person.Telephone.Substring(5, 4);
            }

            if (parameters.ContainsKey("OwnerUuid"))
            {
                _ownerUuid = parameters["OwnerUuid"] as string;
            }

            if (parameters.ContainsKey(nameof(UserInfo)))
            {
                _userInfo = parameters[nameof(UserInfo)] as UserInfo;
            }

            if (parameters.ContainsKey("IsLoginSocial"))
            {
                _loginSocial = parameters["IsLoginSocial"] as bool?;
            }

            if (parameters.ContainsKey(nameof(LoginInfo)))
            {
                // Looked up by the literal "LoginInfo", which is the same text nameof(LoginInfo)
                // checks.
                _loginInfo = parameters["LoginInfo"] as LoginInfo;
            }

            // Starts the code request as soon as the page is shown. The task is not awaited, so
            // OnNavigatedTo returns while the request runs. _person must already be set by this or
            // an earlier navigation.
            SendValidationCode();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
