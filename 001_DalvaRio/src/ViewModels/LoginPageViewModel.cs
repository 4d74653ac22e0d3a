/*
 * Drives the login screen: email and password sign-in, Google and Facebook sign-in, and the links
 * to registration and password recovery. Every login path follows the same chain: get an app
 * access token from APIHelper, log in through UserServices, and then branch on whether the server
 * knows the user. A known user is stored through UserHelper, a patient record is created through
 * LoginHelper, and VerifyValidation picks the next page from the terms-of-use and activation
 * state. An unknown social user is sent to PersonalDataRegisterPage with a prefilled Person. Each
 * path shows a loading dialog on start, and catch or finally blocks hide it so it is not left on
 * screen.
 */
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Views;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// View model bound to the login page; Prism calls the INavigationAware members on navigation,
    /// and the bound properties raise change notifications through BindableBase.SetProperty.
    /// </summary>
    public class LoginPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Injected through the constructor and used for every page change; absolute paths starting
        /// with "/HoldingPage/" reset the navigation stack, while bare page names push onto it.
        /// </summary>
        public INavigationService _navigationService;

        /// <summary>
        /// Holds the Person built for an unknown social user, so it can be handed to the
        /// registration page.
        /// </summary>
        Person _person;
        string _username;
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        /// <summary>
        /// Star-sized row height; 0* takes no share of the remaining space, while ButtonSpace's 1*
        /// takes all of it.
        /// </summary>
        GridLength _blankSpace = new GridLength(0, GridUnitType.Star);
        public GridLength BlankSpace
        {
            get { return _blankSpace; }
            set
            {
                // SetProperty only notifies when the value changes, so the extra
                // RaisePropertyChanged call makes bindings refresh even when the same value is
                // assigned again.
                SetProperty(ref _blankSpace, value);
                RaisePropertyChanged("BlankSpace");
            }
        }

        GridLength _buttonSpace = new GridLength(1, GridUnitType.Star);
        public GridLength ButtonSpace
        {
            get { return _buttonSpace; }
            set
            {
                // Same double notification as BlankSpace, so bindings refresh even when an equal
                // GridLength is set.
                SetProperty(ref _buttonSpace, value);
                RaisePropertyChanged("ButtonSpace");
            }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            // Read untrimmed by ValidateFields and by the stored preferences, and trimmed when
            // sent in a LoginInfo.
            set { SetProperty(ref _password, value); }
        }

        bool _isValidEmail;
        public bool IsValidEmail
        {
            get { return _isValidEmail; }
            set { SetProperty(ref _isValidEmail, value); }
        }

        /// <summary>
        /// Starts true so the password entry begins masked; TapShowPass flips it.
        /// </summary>
        bool _isPassword = true;
        public bool IsPassword
        {
            get { return _isPassword; }
            set { SetProperty(ref _isPassword, value); }
        }

        /// <summary>
        /// The starting icon must be the same glyph that TapShowPass sets when IsPassword is true,
        /// so the icon matches the masking state from the first render.
        /// </summary>
        ImageSource _showPass = new FontImageSource() { Glyph = "\uE8F4", FontFamily = DalvaRioApplication.FontGoogleMaterial, Color = Color.DarkGray };
        public ImageSource ShowPass
        {
            get { return _showPass; }
            set { SetProperty(ref _showPass, value); }
        }

        /// <summary>
        /// Prism's container supplies the navigation service; this class has no other dependencies,
        /// and it reaches the other services through static helpers and DependencyService.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Makes a per-call random suffix for the generated social-login password, so two
        /// registrations with the same provider id and email still get different passwords.
        /// </summary>
        private static string RandomSecret()
        {
            // 32 bytes from the cryptographic generator encode to a 44-character Base64 string: 11
            // four-character groups, with one padding character.
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Login Google
        /// </summary>
        public ICommand TapGoogleLogin { get => new Command(() =>
            {
                // Resolves the platform-specific Google implementation at tap time; each read of
                // TapGoogleLogin builds a new Command.
                IGoogleManager googleManager = DependencyService.Get<IGoogleManager>();
                // The callback receives the provider user, or null, plus a second value that only
                // decides whether an error alert is shown when user is null.
                googleManager.Login(async (user, value) =>
                {
                    // The provider session is closed as soon as the callback fires, before any of
                    // the data in user is processed.
                    googleManager.Logout();

                    try
                    {
                        if (user != null)
                        {
                            // Dialog calls are posted to the main thread because this callback is
                            // invoked by the platform manager on an unspecified thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UserDialogs.Instance.ShowLoading("");
                            });

                            // An app-level token is needed before UserServices.Login can be
                            // called; if it has an error, this branch does nothing more and only
                            // the finally block hides the loading dialog.
                            var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                            if (accessToken.Error == null)
                            {
                                // The username is the provider prefix plus the provider id, so for
                                // SsoId "123" the server sees "google_123"; the token, expiry and
                                // picture are passed along so the server can link the account.
                                LoginInfo loginInfo = new LoginInfo
                                {
                                    SsoSource = "google",
                                    Username = "google_" + user.SsoId,
                                    ExternalSsoID = user.SsoId,
                                    ExternalSsoAccessToken = user.AccessToken,
                                    RefreshToken = user.RefreshToken,
                                    Picture = user.Picture.ToString(),
                                    ExpireIn = user.ExpireTime.ToString(),
                                    Format = "json"
                                };

                                var userLogged = await UserServices.Login(loginInfo, accessToken.Response);
                                if (userLogged.Error == null)
                                {
                                    // A null User in a successful response means the server has no
                                    // account for this provider id, which leads to the
                                    // registration branch below.
                                    if (userLogged.Response.User != null)
                                    {
                                        // The user and token are stored before CreatePatient and
                                        // VerifyValidation run, since both go on to use
                                        // DalvaRioApplication.LoginUserInfo.
                                        UserHelper.UpdateUserLogged(userLogged.Response.UserInfo);
                                        UserHelper.UpdateAccessTokenInfo(accessToken.Response);

                                        //Inicio da verificacao para debug do tempo que toma essa lentidao
                                        if (DalvaRioConfiguration.IsDebug)
                                        {
                                            // Wi-Fi is checked first, so a device with both Wi-Fi
                                            // and cellular is recorded as "Wifi"; with neither,
                                            // Rede stays empty.
                                            var network = string.Empty;
                                            var profiles = Connectivity.ConnectionProfiles;
                                            if (profiles.Contains(ConnectionProfile.WiFi))
                                                network = "Wifi";
                                            else if (profiles.Contains(ConnectionProfile.Cellular))
                                                network = "3G/4G";

                                            // Dispositivo joins platform, manufacturer and model
                                            // with underscores, for example
                                            // "Android_<manufacturer>_<model>".
                                            var analize = new SyncDataToAnalize()
                                            {
                                                Ambiente = DalvaRioConfiguration.Environment,
                                                Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                                QualProcesso = "CreatePatient",
                                                Rede = network,
                                                InicioProcesso = DateTime.Now
                                            };

                                            // The row is inserted with only its start time before
                                            // the patient step, then updated with the end time
                                            // afterwards, so the stored pair brackets the
                                            // CreatePatient call.
                                            await App.Database.InsertObjectAsync(analize);

                                            await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo, analize);

                                            analize.TerminoProcesso = DateTime.Now;

                                            await App.Database.UpdateSyncDataToAnalizes(analize);
                                        }
                                        else
                                        {
                                            // Same patient creation as the debug branch, but
                                            // without the timing record.
                                            await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo);
                                        }
                                        //Fim da verificacao para debug

                                        await VerifyValidation(loginInfo);
                                    }
                                    else
                                    {
                                        // Prefills the registration form from the provider
                                        // profile; the birthday defaults to exactly 18 years
                                        // before now, because the provider data used here has no
                                        // birth date.
                                        Person person = new Person();
                                        person.Email = user.Email;
                                        person.Name = user.Name;
                                        person.UserImage = await APIHelper.GetSocialNetworkImageAsync(user.Picture);
                                        person.BirthDay = DateTime.Now.AddYears(-18);

                                        _person = person;

                                        UserInfo userInfo = new UserInfo
                                        {
                                            Password = user.SsoId + user.Email + user.SsoId + Md5Helper.Encode(RandomSecret())
                                        };

                                        // PersonalDataRegisterPage receives the prefilled person,
                                        // the generated credentials, the social flag and the
                                        // original LoginInfo so it can finish the account and log
                                        // in with the provider.
                                        NavigationParameters navigationParameters = new NavigationParameters();
                                        navigationParameters.Add("Person", _person);
                                        navigationParameters.Add("UserInfo", userInfo);
                                        navigationParameters.Add("IsLoginSocial", true);
                                        navigationParameters.Add("LoginInfo", loginInfo);

                                        await _navigationService.NavigateAsync("PersonalDataRegisterPage", navigationParameters);
                                    }
                                }
                                else
                                {
                                    // The server rejected the login; its own error description is
                                    // shown to the user.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = userLogged.Error.Description }).ConfigureAwait(true);
                                    });
                                }
                            }
                        }
                        else
                        {
                            // With a null user, an alert is shown only when value is non-null;
                            // otherwise the callback ends without a message.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (value != null)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Erro ao efetuar login com o Google" }).ConfigureAwait(true);
                                }
                            });
                        }
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        // Network-level failures get a fixed Google login message instead of the
                        // exception text.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Erro ao efetuar login com o Google" }).ConfigureAwait(true);
                        });
                    }
                    catch (Exception e)
                    {
                        // Any other failure, including errors thrown from VerifyValidation's
                        // callers or from navigation, shows the raw exception message.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = e.Message }).ConfigureAwait(true);
                        });
                    }
                    finally
                    {
                        // Runs on every exit, so the loading dialog is hidden even on paths that
                        // did not hide it themselves.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UserDialogs.Instance.HideLoading();
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Login Facebook
        /// </summary>
        public ICommand TapFacebookLogin { get => new Command(() =>
            {
                // Facebook counterpart of TapGoogleLogin; the steps are the same except where
                // noted below.
                IFacebookManager facebookManager = DependencyService.Get<IFacebookManager>();
                facebookManager.Login(async (user, value) =>
                {
                    // As with Google, the provider session is closed before the returned user is
                    // processed.
                    facebookManager.Logout();

                    try
                    {
                        if (user != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UserDialogs.Instance.ShowLoading("");
                            });

                            var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                            if (accessToken.Error == null)
                            {
                                // Facebook supplies no refresh token or expiry here, so those
                                // LoginInfo fields stay unset and VerifyValidation later stores
                                // them as null preferences.
                                LoginInfo loginInfo = new LoginInfo
                                {
                                    SsoSource = "facebook",
                                    Username = "facebook_" + user.Id,
                                    ExternalSsoID = user.Id,
                                    ExternalSsoAccessToken = user.Token,
                                    Picture = user.Picture,
                                    Format = "json"
                                };

                                var userLogged = await UserServices.Login(loginInfo, accessToken.Response);
                                if (userLogged.Error == null)
                                {
                                    if (userLogged.Response.User != null)
                                    {
                                        // Token and user are stored in the opposite order from the
                                        // Google path; both are done before the patient step reads
                                        // LoginUserInfo.
                                        UserHelper.UpdateAccessTokenInfo(accessToken.Response);
                                        UserHelper.UpdateUserLogged(userLogged.Response.UserInfo);

                                        //Inicio da verificacao para debug do tempo que toma essa lentidao
                                        if (DalvaRioConfiguration.IsDebug)
                                        {
                                            var network = string.Empty;
                                            var profiles = Connectivity.ConnectionProfiles;
                                            if (profiles.Contains(ConnectionProfile.WiFi))
                                                network = "Wifi";
                                            else if (profiles.Contains(ConnectionProfile.Cellular))
                                                network = "3G/4G";

                                            var analize = new SyncDataToAnalize()
                                            {
                                                Ambiente = DalvaRioConfiguration.Environment,
                                                Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                                QualProcesso = "CreatePatient",
                                                Rede = network,
                                                InicioProcesso = DateTime.Now
                                            };

                                            await App.Database.InsertObjectAsync(analize);

                                            await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo, analize);

                                            analize.TerminoProcesso = DateTime.Now;

                                            await App.Database.UpdateSyncDataToAnalizes(analize);
                                        }
                                        else
                                        {
                                            await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo);
                                        }
                                        //Fim da verificacao para debug

                                        await VerifyValidation(loginInfo);
                                    }
                                    else
                                    {
                                        var person = new Person();
                                        person.Email = user.Email;
                                        person.Name = user.Name;
                                        // The picture arrives as a string and is wrapped in a Uri;
                                        // a null or malformed value throws and ends in the general
                                        // catch with the exception message.
                                        person.UserImage = await APIHelper.GetSocialNetworkImageAsync(new Uri(user.Picture));
                                        person.BirthDay = DateTime.Now.AddYears(-18);

                                        _person = person;

                                        UserInfo userInfo = new UserInfo
                                        {
                                            Password = user.Id + user.Email + user.Id + Md5Helper.Encode(RandomSecret())
                                        };

                                        NavigationParameters navigationParameters = new NavigationParameters();
                                        navigationParameters.Add("Person", _person);
                                        navigationParameters.Add("UserInfo", userInfo);
                                        navigationParameters.Add("IsLoginSocial", true);
                                        navigationParameters.Add("LoginInfo", loginInfo);

                                        // Android pushes the registration page onto the current
                                        // stack, while other platforms reset it to
                                        // HoldingPage/PersonalDataRegisterPage.
                                        if (Device.RuntimePlatform == "Android")
                                        {
                                            // The loading dialog is hidden directly, not posted to
                                            // the main thread, before navigating.
                                            UserDialogs.Instance.HideLoading();
                                            await _navigationService.NavigateAsync("PersonalDataRegisterPage", navigationParameters);
                                        }
                                        else
                                        {
                                            UserDialogs.Instance.HideLoading();
                                            await _navigationService.NavigateAsync("/HoldingPage/PersonalDataRegisterPage", navigationParameters);
                                        }
                                    }
                                }
                                else
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = userLogged.Error.Description }).ConfigureAwait(true);
                                    });
                                }
                            }
                            else
                            {
                                // Unlike the Google path, a failed app-token request here shows an
                                // explicit Facebook error alert.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Erro ao efetuar login com o Facebook" }).ConfigureAwait(true);
                                });
                            }
                        }
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Erro ao efetuar login com o Facebook" }).ConfigureAwait(true);
                        });
                    }
                    catch (Exception e)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = e.Message }).ConfigureAwait(true);
                        });
                    }
                    finally
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UserDialogs.Instance.HideLoading();
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Tap Esqueceu suas credenciais
        /// </summary>
        public ICommand TapForgotPasswordCommand { get => new Command(async () => 
            {
                // Each read of the property creates a new Command that only delegates to the
                // private method.
                await TapForgotPassword();
            });
        }

        /// <summary>
        /// EnterPressed
        /// </summary>
        public ICommand EnterPressedCommand { get => new Command(async () =>
            {
                await EnterPressed();
            });
        }

        /// <summary>
        /// Tap Criar Cadastro
        /// </summary>
        public ICommand TapCreateRegisterCommand { get => new Command(async () =>
            {
                await TapCreateRegister();
            });
        }
        /// <summary>
        /// Registration starts on the profile-image page; navigation is relative, so back returns
        /// to login.
        /// </summary>
        async Task TapCreateRegister()
        {
            await _navigationService.NavigateAsync(nameof(InitialRegisterProfileImagePage));
        }

        async Task TapForgotPassword()
        {
            // Relative push, so the user can come back to the login page.
            await _navigationService.NavigateAsync(nameof(ForgotPasswordPage));
        }

        /// <summary>
        /// Called while the loading dialog is showing, so each failing check hides it before
        /// showing its alert; returns false on the first failure.
        /// </summary>
        public async Task<bool> ValidateFields()
        {
            // Both-empty is checked first so the user gets one combined message; for Username ""
            // and Password "x", the next check reports only the email.
            if (string.IsNullOrEmpty(Username) && string.IsNullOrEmpty(Password))
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync($"Campos E-mail e Senha Obrigatórios");
                return false;
            }

            if (string.IsNullOrEmpty(Username))
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync($"Campo E-mail Obrigatório");
                return false;
            }

            if (string.IsNullOrEmpty(Password))
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync("Campo Senha Obrigatório");
                return false;
            }

            // Only the trimmed email is checked, so surrounding spaces do not fail validation; a
            // whitespace-only username passes the empty checks and fails here.
            if (!ValidationHelper.EmailIsValid(Username.Trim()))
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync("É necessário informar um e-mail válido para continuar.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides the page after a successful login: terms not yet accepted leads to TermsOfUse,
        /// accepted but not activated leads to PhoneValidationPage, and accepted and activated
        /// leads to the main page. A null loginInfo means the email and password path; a non-null
        /// one means a social login.
        /// </summary>
        public async Task VerifyValidation(LoginInfo loginInfo = null)
        {
            try
            {
                var termResponse = new JObject();
                // The response is disposed as soon as its body has been read into a JObject.
                using (var response = await UserServices.GetTermsOfUseAcceptances(DalvaRioApplication.LoginUserInfo.Uuid))
                {
                    termResponse = JObject.Parse(await response.Content.ReadAsStringAsync());
                }

                // A non-empty "items" array counts as accepted terms; if "items" is missing, the
                // cast yields null and Any throws, which ends in the catch below with the
                // exception message.
                if (((JArray)termResponse.SelectToken("items")).Any())
                {
                    // A set ActivationDate means the account is already validated, so the saved
                    // credentials are kept and the app opens directly.
                    if (DalvaRioApplication.LoginUserInfo.ActivationDate != null)
                    {
                        IUserPreferences preferences = DependencyService.Get<IUserPreferences>();

                        // Social logins save the provider tokens and id so the session can be
                        // restored from them; password logins save the typed login and password
                        // instead.
                        if (loginInfo != null)
                        {
                            preferences.PutString("AccessToken", loginInfo.ExternalSsoAccessToken);
                            preferences.PutString("RefreshToken", loginInfo.RefreshToken);
                            preferences.PutString("ExpireIn", loginInfo.ExpireIn);
                            preferences.PutString("SsoId", loginInfo.ExternalSsoID);
                            preferences.PutString("SsoSource", loginInfo.SsoSource);
                            preferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);                            

                        }
                        else
                        {
                            preferences.PutString("UserLogin", Username);
                            preferences.PutString("UserPassword", Password);
                            preferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);
                        }

                        UserDialogs.Instance.HideLoading();

                        // iOS has its own main page; both targets are absolute, so back cannot
                        // return to login.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await _navigationService.NavigateAsync("/HoldingPage/MainPageIOS");
                        }
                        else
                        {
                            await _navigationService.NavigateAsync("/HoldingPage/MainPage");
                        }
                    }
                    else
                    {
                        // An unactivated account is sent to phone validation with its profile
                        // data; if this call returns an error nothing navigates here, and the
                        // loading dialog stays until a caller's finally hides it.
                        var responsePeople = await UserServices.GetPeople(DalvaRioApplication.AccessTokenToLogin);
                        if (responsePeople.Error == null)
                        {
                            NavigationParameters navigationParameters = new NavigationParameters();

                            // Fallback birthday of 18 years before now, replaced by the server
                            // value when one is present.
                            DateTime birthDay = DateTime.Now.AddYears(-18);
                            try
                            {
                                // Any exception while reading BirthDay is swallowed, so the
                                // fallback date is kept.
                                birthDay = responsePeople.Response.BirthDay ?? birthDay;
                            }
                            catch (Exception)
                            {
                            }

                            // CelularPessoal must have at least 4 characters; for "5521987654321"
                            // the DDD becomes "21" (index 2, length 2) and the telephone becomes
                            // "987654321" (from index 4). A shorter or null value throws and lands
                            // in the catch below.
                            navigationParameters.Add("Person", new Person()
                            {
                                DDD = responsePeople.Response.CelularPessoal.Substring(2, 2),
                                Telephone = responsePeople.Response.CelularPessoal.Substring(4),
                                BirthDay = birthDay,
                                Name = responsePeople.Response.Name,
                                Sex = responsePeople.Response.Gender,
                                Ethnicity = responsePeople.Response.Ethnicity,
                                SocialName = responsePeople.Response.NameSocial,
                                UserImage = (responsePeople.Response.ImageProfile == null) ? string.Empty : $"{responsePeople.Response.ImageProfile.AbsoluteUri}?accessTokenKey={DalvaRioApplication.AccessTokenToLogin.AccessTokenKey}"
                            });

                            // Credentials are passed as typed, untrimmed; on social logins these
                            // are whatever the fields hold.
                            navigationParameters.Add("UserInfo", new UserInfo()
                            {
                                Username = Username,
                                Password = Password
                            });
                            navigationParameters.Add("OwnerUuid", responsePeople.Response.Uuid.ToString());

                            UserDialogs.Instance.HideLoading();

                            await _navigationService.NavigateAsync("/HoldingPage/PhoneValidationPage", navigationParameters);
                        }
                    }
                }
                else
                {
                    // JustAgreement tells TermsOfUse that only the acceptance step is needed, and
                    // LoginInfo lets it log in again after acceptance.
                    NavigationParameters navigationParameters = new NavigationParameters
                    {
                        { "JustAgreement", true }
                    };

                    if (loginInfo != null)
                    {
                        navigationParameters.Add("LoginSocial", true);
                        navigationParameters.Add("LoginInfo", loginInfo);
                    }
                    else
                    {
                        // Password login rebuilds the LoginInfo from the trimmed fields, the same
                        // values that EnterPressed sent to the server.
                        LoginInfo normalLoginInfo = new LoginInfo
                        {
                            Username = Username.Trim(),
                            Password = Password.Trim(),
                            Format = "json"
                        };
                        navigationParameters.Add("LoginInfo", normalLoginInfo);
                    }

                    UserDialogs.Instance.HideLoading();

                    await _navigationService.NavigateAsync("/HoldingPage/TermsOfUse", navigationParameters);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing "items" token or a short phone number, is
                // reported with the raw exception message.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = e.Message }).ConfigureAwait(true);
                });
            }
        }

        /// <summary>
        /// Email and password login, the same chain as the social paths; it also calls
        /// CheckAndUpdatePeople and reports a null User as bad credentials, not as a reason to
        /// register.
        /// </summary>
        async Task EnterPressed()
        {
            try
            {
                // Shown before validation, so ValidateFields must hide it on each failure path.
                UserDialogs.Instance.ShowLoading("");

                if (await ValidateFields())
                {
                    // If the app token has an error, nothing is shown and the finally block only
                    // hides the loading dialog.
                    var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                    if (accessToken.Error == null)
                    {
                        var userLogged = await UserServices.Login(new LoginInfo
                        {
                            Username = Username.Trim(),
                            Password = Password.Trim(),
                            Format = "json"
                        }, accessToken.Response);
                        if (userLogged.Error == null)
                        {
                            if (userLogged.Response.User != null)
                            {
                                // Stores the token and the logged user, then synchronises the
                                // person record with the newly stored access token before the
                                // patient step.
                                UserHelper.UpdateAccessTokenInfo(accessToken.Response);
                                UserHelper.UpdateUserLogged(userLogged.Response.UserInfo);
                                await LoginHelper.CheckAndUpdatePeople(DalvaRioApplication.AccessTokenToLogin);

                                //Inicio da verificacao para debug do tempo que toma essa lentidao
                                if (DalvaRioConfiguration.IsDebug)
                                {
                                    var network = string.Empty;
                                    var profiles = Connectivity.ConnectionProfiles;
                                    if (profiles.Contains(ConnectionProfile.WiFi))
                                        network = "Wifi";
                                    else if (profiles.Contains(ConnectionProfile.Cellular))
                                        network = "3G/4G";

                                    var analize = new SyncDataToAnalize()
                                    {
                                        Ambiente = DalvaRioConfiguration.Environment,
                                        Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                        QualProcesso = "CreatePatient",
                                        Rede = network,
                                        InicioProcesso = DateTime.Now
                                    };

                                    await App.Database.InsertObjectAsync(analize);

                                    await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo, analize);

                                    analize.TerminoProcesso = DateTime.Now;

                                    await App.Database.UpdateSyncDataToAnalizes(analize);
                                }
                                else
                                {
                                    await LoginHelper.CreatePatient(accessToken.Response, DalvaRioApplication.LoginUserInfo);
                                }
                                //Fim da verificacao para debug

                                await VerifyValidation();
                            }
                            else
                            {
                                // With no User, the server's ErrorDescription is shown if present;
                                // otherwise a generic wrong-user-or-password message is shown.
                                if (string.IsNullOrEmpty(userLogged.Response.ErrorDescription))
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Usuário ou senha incorretos" }).ConfigureAwait(true);
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = userLogged.Response.ErrorDescription }).ConfigureAwait(true);
                                }
                            }
                        }
                        else
                        {
                            // A transport or API-level error from Login shows its own description.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = userLogged.Error.Description }).ConfigureAwait(true);
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                // Network failures get a fixed connection message titled "Alerta".
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "Não foi possível efetuar o login. Verifique sua conexão." });
            }
            catch (Exception e)
            {
                // The alert is awaited before the finally block runs, so the loading dialog stays
                // until the user dismisses the message.
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = e.Message });
            }
            finally
            {
                // Runs on every exit, so the loading dialog is always hidden once EnterPressed
                // finishes.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Flips masking and swaps the icon glyph so the icon always reflects the new IsPassword
        /// value; each read of the property creates a new Command.
        /// </summary>
        public ICommand TapShowPass => new Command(() =>
        {
            IsPassword = !IsPassword;
            if (IsPassword)
                ShowPass = new FontImageSource() { Glyph = "\uE8F4", FontFamily = DalvaRioApplication.FontGoogleMaterial, Color = Color.DarkGray };
            else
                ShowPass = new FontImageSource() { Glyph = "\uE8F5", FontFamily = DalvaRioApplication.FontGoogleMaterial, Color = Color.DarkGray };
        });

        /// <summary>
        /// Left empty: the page keeps no state across navigation and reads no parameters.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Left empty: the view model takes no input from the page that opens it.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Left empty, like the other navigation callbacks; only the interface requires it.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
