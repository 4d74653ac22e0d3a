/*
 * Keeps the app's signed-in session alive and rebuilds the user's clinical data after sign-in.
 * CheckAccessToken reads stored credentials from IUserPreferences and then renews the current
 * token, runs a full Login, or clears all session state and shows LoginPage when neither a
 * login/password pair nor an SSO id is stored. Login gets an app access token and builds a
 * LoginInfo from the stored username and password or, if no username is stored, from stored social
 * SSO data through LoginSocialAsync. It then signs in and calls CreatePatient. CreatePatient loads
 * person data, updates the patient record and creates the EHR, then fills the local database with
 * blood types and an emergency contact when none are stored for the user. All state is shared
 * through static DalvaRioApplication properties and the preferences store, so ChangePerfilImage
 * and CreatePatient read values that an earlier sign-in must have filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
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
using DalvaRio.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.Helpers
{
    /// <summary>
    /// Holds no state of its own; every method reads and writes DalvaRioApplication statics,
    /// IUserPreferences keys or App.Database.
    /// </summary>
    public static class LoginHelper
    {
        /// <summary>
        /// Chooses between renewal and a full login from the in-memory token. No token in memory
        /// leads to Login. A token with no Expiration is first renewed quietly and then compared.
        /// An expiration in the past leads to Login, and a future one leads to a renewal. Example:
        /// expiration 09:00 checked at 10:00 gives Login; checked at 08:00 it gives
        /// RenewAccessToken. With no connection only CheckInternetHelper.NoConnection is called.
        /// </summary>
        public static async Task CheckAccessToken(INavigationService navigationService, bool showLoading = false)
        {
            try
            {
                // Same global preferences store that Login and LoginSocialAsync read, so the keys
                // cleared below are the ones they depend on.
                IUserPreferences userPreferences = DependencyService.Get<IUserPreferences>(DependencyFetchTarget.GlobalInstance);

                string login = userPreferences.GetString("UserLogin");
                string password = userPreferences.GetString("UserPassword");
                string ssoId = userPreferences.GetString("SsoId");

                // A stored login with an empty password and no SsoId fails this test and falls
                // into the sign-out branch.
                if ((!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password)) || (!string.IsNullOrEmpty(ssoId)))
                {
                    if (DalvaRioApplication.AccessTokenToLogin != null)
                    {
                        if (DalvaRioApplication.AccessTokenToLogin.Expiration == null)
                        {
                            // Renewal runs without a spinner here. If it fails, Expiration stays
                            // null and the comparison below routes to Login.
                            await RenewAccessToken(false);
                        }

                        // GetValueOrDefault turns a still-null Expiration into DateTime.MinValue,
                        // which is always earlier than now, so that case ends in a full Login.
                        if (DateTime.Now > DalvaRioApplication.AccessTokenToLogin.Expiration.GetValueOrDefault())
                        {
                            if (CheckInternetHelper.InternetOk())
                            {
                                await Login(navigationService, showLoading);
                            }
                            else
                            {
                                CheckInternetHelper.NoConnection();
                            }
                        }
                        else
                        {
                            // A token that has not yet expired is still renewed on every check.
                            if (CheckInternetHelper.InternetOk())
                            {
                                await RenewAccessToken(showLoading);
                            }
                            else
                            {
                                CheckInternetHelper.NoConnection();
                            }
                        }
                    }
                    else
                    {
                        // No token is held in memory, so there is nothing to renew and a full
                        // sign-in is needed.
                        if (CheckInternetHelper.InternetOk())
                        {
                            await Login(navigationService, showLoading);
                        }
                        else
                        {
                            CheckInternetHelper.NoConnection();
                        }
                    }
                }
                else
                {
                    // Sign-out branch: clears the in-memory session, nulls every stored credential
                    // and profile key, then replaces MainPage with LoginPage. LoginSocialAsync
                    // clears the same list, so a new key must be added in both places.
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;
                    userPreferences.PutString("UPDATEFCMMSGISACTIVE", null);
                    userPreferences.PutString("AccessToken", null);
                    userPreferences.PutString("RefreshToken", null);
                    userPreferences.PutString("ExpireIn", null);
                    userPreferences.PutString("SsoId", null);
                    userPreferences.PutString("SsoSource", null);
                    userPreferences.PutString("Picture", null);
                    userPreferences.PutString("Email", null);
                    userPreferences.PutString("Name", null);
                    userPreferences.PutString("UserLogin", null);
                    userPreferences.PutString("UserPassword", null);
                    userPreferences.PutString("UserUuid", null);
                    // This flag is stored as a bool, so it is reset to false instead of null.
                    userPreferences.PutBool("StopUpdateHealthHistory", false);
                    Application.Current.MainPage = new LoginPage();
                }

                // Runs after every branch, including sign-out. ChangePerfilImage catches its own
                // exceptions, so a failed image fetch never reaches the alert below.
                if (CheckInternetHelper.InternetOk())
                {
                    await ChangePerfilImage();
                }
            }
            catch (WebException webException) { }
            catch (HttpRequestException httpRequestException) { }
            catch (Exception ex)
            {
                // Network failures (WebException, HttpRequestException) are caught above without
                // any message. Any other exception is shown as an alert, and the spinner is hidden
                // in case one was open.
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = ex.Message });
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Renews DalvaRioApplication.AccessTokenToLogin through APIHelper. Only a response with no
        /// Error is stored via UserHelper.UpdateAccessTokenInfo; on an error the old token stays in
        /// place. The spinner is shown and hidden only when showLoading is true.
        /// </summary>
        private static async Task RenewAccessToken(bool showLoading = false)
        {
            try
            {
                if (showLoading)
                {
                    UserDialogs.Instance.ShowLoading("");
                }
                // The current token is passed in as the one to renew. CheckAccessToken calls this
                // only after checking that the token is not null.
                var accessTokenResponse = await APIHelper.RenewAccessToken(86400, DalvaRioApplication.AccessTokenToLogin);
                if (accessTokenResponse.Error == null)
                {
                    UserHelper.UpdateAccessTokenInfo(accessTokenResponse.Response);
                }
            }
            catch (WebException webException) { }
            catch (HttpRequestException httpRequestException) { }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = ex.Message });
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                if (showLoading)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// Refreshes a Google sign-in whose ExpireTime has passed and returns a LoginInfo carrying
        /// the SSO token. It returns null, after clearing the session, when the refresh cannot be
        /// done. Any other source, or a Google token that is still valid, is passed through
        /// unchanged without a network call.
        /// </summary>
        public static async Task<LoginInfo> LoginSocialAsync(LoginSocial login)
        {
            // Compared against local time, matching how ExpireTime is set below with DateTime.Now.
            if (login.SsoSource == "google" && login.ExpireTime <= System.DateTime.Now)
            {
                if (!string.IsNullOrEmpty(login.RefreshToken))
                {
                    // Standard OAuth 2.0 refresh-token grant, sent as a form-encoded body.
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("client_id", "YOUR_GOOGLE_CLIENT_ID"),
                        new KeyValuePair<string, string>("client_secret", "YOUR_GOOGLE_CLIENT_SECRET"),
                        new KeyValuePair<string, string>("grant_type", "refresh_token"),
                        new KeyValuePair<string, string>("refresh_token", login.RefreshToken)
                    };

                    var content = new FormUrlEncodedContent(values);
                    HttpClient httpClient = new HttpClient();
                    // Posted through Requests.RetryOnFault with a count of 2; the endpoint URL
                    // first goes through DalvaRioConfiguration.ServerUrl.
                    var response = await Requests.RetryOnFault(() => httpClient.PostAsync(DalvaRioConfiguration.ServerUrl("https://www.googleapis.com/oauth2/v4/token"), content), 2);

                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();

                        // Every backslash is removed from the body before parsing.
                        var jsonObject = JObject.Parse(json.Replace("\\", ""));

                        // This LoginInfo carries only the SSO fields; Username and Password stay
                        // unset.
                        var loginInfo = new LoginInfo();                        
                        // expires_in is a number of seconds added to now. Example: 3599 at
                        // 10:00:00 gives an ExpireTime of 10:59:59. The new time and token are
                        // written to the passed LoginSocial only, not to IUserPreferences.
                        login.ExpireTime = System.DateTime.Now.AddSeconds((int)jsonObject.SelectToken("expires_in"));
                        login.AccessToken = (string)jsonObject.SelectToken("access_token");
                        loginInfo.ExternalSsoAccessToken = login.AccessToken;
                        loginInfo.ExternalSsoID = login.SsoId;
                        loginInfo.SsoSource = login.SsoSource;
                        return loginInfo;
                    }   
                }

                // Reached when no refresh token is stored or Google returns a non-success status.
                // The session is wiped here, but no navigation happens; Login shows LoginPage when
                // it gets null.
                DalvaRioApplication.AccessTokenToLogin = null;
                DalvaRioApplication.EHRInfo = null;
                DalvaRioApplication.LoginUserInfo = null;
                DalvaRioApplication.People = null;
                DalvaRioApplication.SubjectNamespace = null;
                IUserPreferences userPreferences =
                    DependencyService.Get<IUserPreferences>(DependencyFetchTarget.GlobalInstance);
                userPreferences.PutString("UPDATEFCMMSGISACTIVE", null);
                userPreferences.PutString("AccessToken", null);
                userPreferences.PutString("RefreshToken", null);
                userPreferences.PutString("ExpireIn", null);
                userPreferences.PutString("SsoId", null);
                userPreferences.PutString("SsoSource", null);
                userPreferences.PutString("Picture", null);
                userPreferences.PutString("Email", null);
                userPreferences.PutString("Name", null);
                userPreferences.PutString("UserLogin", null);
                userPreferences.PutString("UserPassword", null);
                userPreferences.PutString("UserUuid", null);
                userPreferences.PutBool("StopUpdateHealthHistory", false);
                return null;
            }
            else
            {
                // No refresh needed, so the stored access token, SSO id and source are forwarded
                // as they are.
                var loginInfo = new LoginInfo();
                loginInfo.ExternalSsoAccessToken = login.AccessToken;
                loginInfo.ExternalSsoID = login.SsoId;
                loginInfo.SsoSource = login.SsoSource;
                return loginInfo;
            }
        }

        /// <summary>
        /// Gets an app access token, signs the stored user in with it, stores the token and user
        /// info, then builds the patient and EHR data through CreatePatient. If the app token
        /// request returns an Error, nothing else happens and the current page is kept.
        /// </summary>
        public static async Task Login(INavigationService navigationService, bool showLoading = false)
        {
            try
            {
                if (showLoading)
                {
                    UserDialogs.Instance.ShowLoading("");
                }
                // The client name is passed as a literal and not read from configuration.
                var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                if (accessToken.Error == null)
                {
                    IUserPreferences userPreferences = DependencyService.Get<IUserPreferences>(DependencyFetchTarget.GlobalInstance);
                    LoginInfo loginInfo = new LoginInfo();
                    // A stored UserLogin takes precedence over any stored SSO data, matching the
                    // order of the test in CheckAccessToken.
                    if (!string.IsNullOrEmpty(userPreferences.GetString("UserLogin")))
                    {
                        loginInfo.Username = userPreferences.GetString("UserLogin");
                        loginInfo.Password = userPreferences.GetString("UserPassword");
                        loginInfo.Format = "json";

                    }
                    else
                    {
                        LoginSocial login = new LoginSocial();
                        login.SsoId = userPreferences.GetString("SsoId");
                        login.SsoSource = userPreferences.GetString("SsoSource");
                        login.AccessToken = userPreferences.GetString("AccessToken");
                        login.RefreshToken = userPreferences.GetString("RefreshToken");
                        // Convert.ToDateTime returns DateTime.MinValue for a null string, so a
                        // missing ExpireIn counts as expired and triggers a Google refresh.
                        login.ExpireTime = System.Convert.ToDateTime(userPreferences.GetString("ExpireIn"));

                        loginInfo = await LoginSocialAsync(login);
                    }

                    if (loginInfo != null)
                    {
                        // The user's credentials are sent together with the app token obtained
                        // above.
                        var loginResponse = await UserServices.Login(loginInfo, accessToken.Response);
                        if (loginResponse.Error == null)
                        {
                            // When the response carries no User, nothing is stored and the page is
                            // not changed.
                            if (loginResponse.Response.User != null)
                            {
                                // Token and user info are stored before CreatePatient, which reads
                                // DalvaRioApplication.LoginUserInfo and the token for its service
                                // calls.
                                UserHelper.UpdateAccessTokenInfo(accessToken.Response);
                                UserHelper.UpdateUserLogged(loginResponse.Response.UserInfo);

                                // In debug builds the CreatePatient step is timed. The analysis
                                // record is inserted with its start time before the call, because
                                // CreatePatient links item rows to its Id, and it is updated with
                                // the end time afterwards.
                                if (DalvaRioConfiguration.IsDebug)
                                {
                                    var rede = String.Empty;
                                    var networkAccess = Connectivity.ConnectionProfiles;
                                    // WiFi is checked first, so a device with both profiles is
                                    // recorded as "Wifi". With neither profile, the network stays
                                    // an empty string.
                                    if (networkAccess.Contains(ConnectionProfile.WiFi))
                                    {
                                        rede = "Wifi";
                                    }
                                    else if (networkAccess.Contains(ConnectionProfile.Cellular))
                                    {
                                        rede = "3G/4G";
                                    }

                                    var syncAnalize = new SyncDataToAnalize
                                    {
                                        Ambiente = DalvaRioConfiguration.Environment,
                                        Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                        QualProcesso = "CreatePatient",
                                        Rede = rede,
                                        InicioProcesso = System.DateTime.Now
                                    };
                                    await App.Database.InsertObjectAsync(syncAnalize);

                                    await CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo, syncAnalize);
                                    syncAnalize.TerminoProcesso = DateTime.Now;
                                    await App.Database.UpdateSyncDataToAnalizes(syncAnalize);
                                }
                                else
                                {
                                    await CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo);
                                }
                            }
                        }
                        else
                        {
                            // The server rejected the sign-in: the user is sent back to LoginPage,
                            // but stored credentials are left as they are.
                            Application.Current.MainPage = new LoginPage();
                        }
                    }
                    else
                    {
                        // LoginSocialAsync returned null and has already cleared the stored
                        // session.
                        Application.Current.MainPage = new LoginPage();
                    }
                }
            }
            catch (WebException webException) { }
            catch (HttpRequestException httpRequestException) { }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = ex.Message });
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                if (showLoading)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// Downloads the current user's profile image, replaces the local file named
        /// "perfilUsuario" plus the user Uuid, and points DalvaRioApplication.UserPerfilImage at
        /// that file. Any failure leaves the previous UserPerfilImage in place.
        /// </summary>
        public static async Task ChangePerfilImage()
        {
            byte[] imgBytes;
            try
            {
                imgBytes = await APIHelper.GetProfileImageByteArray(DalvaRioApplication.LoginUserInfo.Uuid, DalvaRioApplication.AccessTokenToLogin);
                var images = new Images();
                try
                {
                    // Failure to delete, for example when no earlier file exists, is ignored so
                    // that the save still runs.
                    images.DeleteImage("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid);
                }
                catch (Exception) { }
                try
                {
                    images.SaveDocument("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid, imgBytes);
                    // The lambda reads the file each time the image source opens a stream, not at
                    // this point.
                    DalvaRioApplication.UserPerfilImage = ImageSource.FromStream(() =>
                        new MemoryStream(images.GetByteArrayImageByName("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid)));
                    return;
                }
                catch (Exception) { return; }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads DalvaRioApplication.People only when it is still null. Both requests are sent
        /// before either result is checked. People comes from GetPeople, and birth date, social
        /// name and ethnicity are then overlaid from the person record if that lookup succeeded.
        /// Any exception is swallowed, so People can remain null.
        /// </summary>
        public static async Task CheckAndUpdatePeople(AccessTokenInfo token, bool showLoading = false)
        {
            try
            {
                if (DalvaRioApplication.People == null)
                {
                    var response = await UserServices.GetPeople(token);
                    var pbu = await UserServices.GetPeopleByUuid(DalvaRioApplication.LoginUserInfo.UuidPerson, token); 
                    if (response.Error == null)
                    {
                        DalvaRioApplication.People = response.Response;
                        if (pbu.Error == null)
                        {
                            // DateTime.Parse reads the birth date string using the current
                            // culture.
                            DalvaRioApplication.People.BirthDay = DateTime.Parse(pbu.Response.BirthDate.Value);
                            DalvaRioApplication.People.NameSocial = pbu.Response.NameSocial.Value;
                            DalvaRioApplication.People.Ethnicity = pbu.Response.Ethnicity;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the user's clinical context in order: loads person data into People, updates the
        /// patient record, stores the returned SubjectNamespace, creates the EHR, then fills the
        /// local blood type and emergency contact tables. If GetPeople fails, nothing at all is
        /// done and no spinner is hidden.
        /// </summary>
        public static async Task CreatePatient(AccessTokenInfo token, LoginUserInfo user, SyncDataToAnalize syncDataToAnalize = null)
        {
            var pbu = await UserServices.GetPeopleByUuid(DalvaRioApplication.LoginUserInfo.UuidPerson, token);
            var responsePeople = await UserServices.GetPeople(token);

            if (responsePeople.Error == null)
            {
                DalvaRioApplication.People = responsePeople.Response;

                if (pbu.Error == null)
                {
                    DalvaRioApplication.People.BirthDay = DateTime.Parse(pbu.Response.BirthDate.Value);
                    DalvaRioApplication.People.NameSocial = pbu.Response.NameSocial.Value;
                    DalvaRioApplication.People.Ethnicity = pbu.Response.Ethnicity;
                }
                // Gender is mapped to a code: "M" gives at0310, "F" gives at0311, and "O", "U" or
                // an empty gender give at0313. Because the switch has no default, any other letter
                // such as "X" is sent unchanged as "X".
                string infoCode = "at0313";
                if (!string.IsNullOrEmpty(responsePeople.Response.Gender))
                {
                    // People was assigned from responsePeople.Response just above, so this reads
                    // the same gender that was tested.
                    infoCode = DalvaRioApplication.People.Gender;
                    switch (infoCode)
                    {
                        case "M":
                            infoCode = "at0310";
                            break;
                        case "F":
                            infoCode = "at0311";
                            break;
                        case "O":
                        case "U":
                            infoCode = "at0313";
                            break;
                    }
                }

                MapperPatient(user);

                // BirthDay is written as yyyy-MM-dd; a missing date becomes "0001-01-01" through
                // GetValueOrDefault. SocialName is filled only when the person lookup succeeded.
                var updatePatient = new Patient
                {
                    FullName = user.Name,
                    SocialName = pbu.Error == null ? pbu.Response.NameSocial.Value : null,
                    Idenifiers = new Identifier { CPF = responsePeople.Response.Cpf },
                    InfoCode = infoCode,
                    HealthProviderIdenti = new Domain
                    {
                        Name = user.DomainUsed,
                        Value = user.DomainUsed,
                        ValueText = user.DomainUsed
                    },
                    Status = "Unknown",
                    BirthDay = responsePeople.Response.BirthDay.GetValueOrDefault().ToString("yyyy-MM-dd"),
                    StatusCode = "ac007",
                    UserIdentities = new UserIdentities
                    {
                        PersonId = user.UuidPerson
                    }
                };

                // Its Response supplies the SubjectNamespace needed for the EHR call below.
                var response = await DalvaRio.Service.Services.ClinicalServices.UpdatePatient(updatePatient, token, user);

                // In debug builds the shared SyncDataToAnalizeItemsList object is tagged with the
                // parent analysis record's Id and inserted after each service call.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }

                if (response.Error == null)
                {
                    // Stored globally before the EHR call, and also passed directly as the
                    // namespace for the EHR.
                    DalvaRioApplication.SubjectNamespace = response.Response.SubjectNamespace;
                    var responseEHR = await DalvaRio.Service.Services.ClinicalServices.CreateEHR(DalvaRioApplication.LoginUserInfo.UuidPerson, response.Response.SubjectNamespace, token);

                    if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                    {
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }

                    if (responseEHR.Error == null)
                    {
                        DalvaRioApplication.EHRInfo = new EHR();
                        DalvaRioApplication.EHRInfo = responseEHR.Response;
                        try
                        {
                            // Blood types are fetched from the server only when the local table
                            // has none for this user. All compositions from DateTime.MinValue up
                            // to now are requested in a single page of size 9999. Any failure in
                            // this block is swallowed so that the contact step below still runs.
                            var listOfBloodType = await App.Database.GetListOfBloodTypeByUserUuidAsync(user.Uuid);
                            if (listOfBloodType.Any() == false)
                            {
                                var convertDate = new DateTimeMethods();

                                var responseBloodType = await DalvaRio.Service.Services.ClinicalServices.GetCompositionsByTemplate(new CompositionByTemplateRequest
                                {
                                    EhrId = DalvaRioApplication.EHRInfo.Id,
                                    Namespace = response.Response.SubjectNamespace,
                                    Size = 9999,
                                    StartPeriod = convertDate.ConvertDateTimeToISOStringFormat(DateTime.MinValue),
                                    EndPeriod = convertDate.ConvertDateTimeToISOStringFormat(DateTime.Now, true),
                                    IsPartySelf = 1,
                                    ContentJson = 1,
                                    Page = 0,
                                    Status = "complete"
                                }, token, DalvaRioApplication.LoginUserInfo, "c1edff4a-21e1-4196-83be-a4fe9b37fdc4");

                                if (responseBloodType.Error == null)
                                {
                                    foreach (var bloodType in responseBloodType.Response.Items)
                                    {
                                        // Compositions already stored under the same ObjectUuid
                                        // are skipped.
                                        if (ContainsBloodTypeByObjectUuid(bloodType.CompositionUuid, listOfBloodType) == false)
                                        {
                                            var blood = new BloodType();
                                            var content = JsonConvert.DeserializeObject<BloodMatchRequest>(bloodType.Content);
                                            // The stored blood value joins content.BloodType and
                                            // content.RhesusType with no separator.
                                            blood.Blood = content.BloodType + content.RhesusType;
                                            // ReceiveDate records when the value was downloaded,
                                            // while RegisterDate comes from the composition's own
                                            // event time.
                                            blood.ReceiveDate = DateTime.Now;
                                            blood.UserUuid = user.Uuid;
                                            blood.SyncStatus = true;
                                            blood.ObjectUuid = bloodType.CompositionUuid;
                                            blood.DeviceInfo = bloodType.Composition.ManualInputDevice;
                                            blood.RegisterDate = convertDate.ConvertStringToISODateTimeFormat(content.EventTime);

                                            await App.Database.SaveBloodTypeAsync(blood);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                        }

                        try
                        {
                            // The emergency contact is fetched only when no row exists for this
                            // user. Only the first element of the returned JSON array is used.
                            var listOfPersonToNotifyTable = await App.Database.GetListOfPersonToNotifyTableAsync(user.Uuid);
                            if (listOfPersonToNotifyTable.Any() == false)
                            {
                                var responsePersonToNotify = await ClinicalServices.GetLastPersonToNotify(DalvaRioApplication.LoginUserInfo.UuidPerson,
                                                                                                          "PERSONNOTIFYINEMERGENCY", "json-simple", "0", "1", "id",
                                                                                                          "desc", token.AccessTokenKey);

                                if (responsePersonToNotify.IsSuccessStatusCode)
                                {
                                    var resultString = await responsePersonToNotify.Content.ReadAsStringAsync();

                                    var result = JArray.Parse(resultString);

                                    // Each field is read from the first array element. An empty
                                    // array makes FirstOrDefault null, and the exception ends in
                                    // the outer catch, so no contact is saved.
                                    var personToNotifyTable = new PersonToNotifyTable
                                    {
                                        UuidtRelatedPerson = (string)result.FirstOrDefault().SelectToken("uuidtRelatedPerson"),
                                        RelatedPersonName = (string)result.FirstOrDefault().SelectToken("relatedPersonName"),
                                        RelationshipTypeName = (string)result.FirstOrDefault().SelectToken("relationshipTypeName"),
                                        RelatedPersonGender = (string)result.FirstOrDefault().SelectToken("relatedPersonGender"),
                                        UuidPerson = (string)result.FirstOrDefault().SelectToken("uuidPerson"),
                                        RelatedPersonBirthDate = Convert.ToDateTime((string)result.FirstOrDefault().SelectToken("relatedPersonBirthDate")),
                                        Id = (string)result.FirstOrDefault().SelectToken("id"),
                                        RelatedPersonStatusMarital = (string)result.FirstOrDefault().SelectToken("relatedPersonStatusMarital"),
                                        Uuid = (string)result.FirstOrDefault().SelectToken("uuid"),
                                        IdDomainAlternative = (string)result.FirstOrDefault().SelectToken("idDomainAlternative"),
                                        UuidRelationshipType = (string)result.FirstOrDefault().SelectToken("uuidRelationshipType"),
                                        RelationshipTypeIdAlternative = (string)result.FirstOrDefault().SelectToken("relationshipTypeIdAlternative"),
                                    };

                                    // The row is saved first and updated later with contact
                                    // details. If the contacts request fails, the saved row keeps
                                    // no Email, Phone or UserUuid.
                                    await App.Database.SavePersonToNotifyTableAsync(personToNotifyTable);

                                    var responsePersonContact = await ClinicalServices.GetPersonalContacts((string)result.FirstOrDefault().SelectToken("uuidtRelatedPerson"));
                                    if (responsePersonContact.IsSuccessStatusCode)
                                    {
                                        var resultStringPerson = await responsePersonContact.Content.ReadAsStringAsync();

                                        var resultPerson = JObject.Parse(resultStringPerson);

                                        var resultParsePerson = (JArray)resultPerson.SelectToken("items");

                                        try
                                        {
                                            // Email comes from the item whose
                                            // contactTypeIdAlternative is "EMAILPESSOAL". If there
                                            // is no such item, the null access is caught and Email
                                            // stays unset.
                                            personToNotifyTable.Email =
                                                (string)resultParsePerson.FirstOrDefault(arg => ((string)arg.SelectToken("contactTypeIdAlternative")) == "EMAILPESSOAL").SelectToken("value");
                                        }
                                        catch(Exception ex)
                                        {
                                        }

                                        try
                                        {
                                            // Phone follows the same rule using "CELULARPESSOAL";
                                            // a missing item leaves Phone unset without stopping
                                            // the update.
                                            personToNotifyTable.Phone =
                                                (string)resultParsePerson.FirstOrDefault(arg => ((string)arg.SelectToken("contactTypeIdAlternative")) == "CELULARPESSOAL").SelectToken("value");
                                        }
                                        catch(Exception e)
                                        {
                                        }

                                        personToNotifyTable.UserUuid = user.Uuid;

                                        await App.Database.UpdatePersonToNotifyTableAsync(personToNotifyTable);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else
                    {
                        // EHR creation failed: the spinner is hidden and the service's error
                        // description is shown.
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = responseEHR.Error.Description });
                    }
                }
                else
                {
                    // The patient update failed: the spinner is hidden with no message, and the
                    // EHR and local tables are left untouched.
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// Builds a Patient carrying only the provider domain, used for its name, value and text
        /// alike, and the person id; every other field is left at its default.
        /// </summary>
        public static Patient MapperPatient(LoginUserInfo user)
        {
            var patient = new Patient();
            patient.HealthProviderIdenti = new Domain { Name = user.DomainUsed, Value = user.DomainUsed, ValueText = user.DomainUsed };
            patient.UserIdentities = new UserIdentities { PersonId = user.UuidPerson };
            return patient;
        }

        /// <summary>
        /// Matches with substring Contains rather than equality. Example: a stored "abc-123"
        /// matches "123". An empty objectUuid matches any stored entry, so any non-empty list
        /// returns true.
        /// </summary>
        public static bool ContainsBloodTypeByObjectUuid(string objectUuid, List<BloodType> bloodType)
        {
            if (bloodType.Where(obj => obj.ObjectUuid.Contains(objectUuid)).ToList().Any()) return true;
            return false;
        }
    }
}
