/*
 * Drives the terms-of-use screen. It shows the terms text, lets the user tick an acceptance box,
 * and on confirm sends the acceptance to the user service before moving on. OnNavigatedTo fills
 * the person, owner, user, login and flag fields from the incoming navigation parameters, and
 * TapConfirm later reads them to choose one of three paths. Depending on the JustAgreement and
 * LoginSocial flags, confirming either continues to phone validation, finishes a social login, or
 * saves credentials and opens the main page. CheckBoxStatus flips the two checkbox visibility
 * flags, and TapConfirm treats SelectedIsVisible as acceptance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Prism.Navigation;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace DalvaRio.ViewModels
{
    public class TermsOfUseViewModel : Models.BaseNavigationViewModel
    {
        public List<string> Diseases { get; set; }

        private Models.Person _person;
        private UserInfo _userInfo;
        private LoginInfo _loginInfo;
        /// <summary>
        /// Nullable because OnNavigatedTo assigns it with an as bool? cast, which yields null when
        /// the parameter is not a bool. TapConfirm treats null the same as false, so such a value
        /// leads to the first confirm path.
        /// </summary>
        private bool? _justAgreement = false;
        /// <summary>
        /// Also read through as bool?. Only the value true selects the social-login handling, so
        /// null and false behave alike.
        /// </summary>
        private bool? _loginSocial = false;

        /// <summary>
        /// The same navigation service handed to the base class. Every navigation in TapConfirm
        /// goes through it.
        /// </summary>
        public INavigationService _navigationService;
        /// <summary>
        /// Set only from the OwnerUuid parameter, and only forwarded to PhoneValidationPage in the
        /// first confirm path.
        /// </summary>
        private string _ownerUuid;

        private string _termsOfUse;
        public string TermsOfUse
        {
            get => _termsOfUse;
            set => SetProperty(ref _termsOfUse, value);
        }

        public TermsOfUseViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The terms text is taken once, at construction, from the static description. Nothing
            // in this class changes it later.
            TermsOfUse = TermsOfUseDescription.Description;
            _navigationService = navigationService;
            Diseases = new List<string>();
        }

        /// <summary>
        /// Starts true so the box first appears unticked, and the terms count as not accepted until
        /// the user taps it.
        /// </summary>
        private bool _unselectedIsVisible = true;
        public bool UnselectedIsVisible
        {
            get => _unselectedIsVisible;
            set => SetProperty(ref _unselectedIsVisible, value);
        }

        private bool _selectedIsVisible;
        public bool SelectedIsVisible
        {
            get => _selectedIsVisible;
            set => SetProperty(ref _selectedIsVisible, value);
        }

        /// <summary>
        /// Runs only when there is an internet connection. Acceptance is sent with a freshly
        /// obtained token, and only a 201 Created response counts as success. For example, a 200 OK
        /// passes IsSuccessStatusCode but still ends in the error toast. Each path shows a loading
        /// dialog and hides it in each of its outcomes.
        /// </summary>
        public ICommand TapConfirm => new Command(async () =>
        {
            if (InternetInfo.HasInternet())
            {
                // First path: the flow is not a plain re-agreement, because JustAgreement is null
                // or false.
                if (SelectedIsVisible && (_justAgreement == null || _justAgreement == false))
                {
                    UserDialogs.Instance.ShowLoading("");
                    var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                    // In this path the user id comes from the stored "UserUuid" preference. The
                    // other two paths use DalvaRioApplication.LoginUserInfo.Uuid.
                    var response = await UserServices.AcceptTermsOfUse(DependencyService.Get<IUserPreferences>().GetString("UserUuid"), accessToken.Response.AccessTokenKey);
                    // The response body is read and the text discarded. Only the status code
                    // decides the outcome.
                    await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.Created)
                    {
                        // For a social login, the stored user, login and person go to the static
                        // login routine of the phone validation view model instead of opening a
                        // new page.
                        if (_loginSocial == true)
                        {
                           await PhoneValidationPageViewModel.LoginAfterValidation(_userInfo, _loginInfo, _person);
                           UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                           try
                           {
                              // Sign-up without social login continues to phone validation with
                              // all four values received in OnNavigatedTo. Any of them is null if
                              // the previous page did not send it.
                              NavigationParameters navigationParameters = new NavigationParameters();
                              navigationParameters.Add("Person", _person);
                              navigationParameters.Add("OwnerUuid", _ownerUuid);
                              navigationParameters.Add("UserInfo", _userInfo);
                              navigationParameters.Add("LoginInfo", _loginInfo);
                              await _navigationService.NavigateAsync("PhoneValidationPage", navigationParameters);
                           }
                           catch (Exception e)
                           {
                              // A navigation failure shows its message in an alert. The finally
                              // block hides the loader in both outcomes.
                              await UserDialogs.Instance.AlertAsync(new AlertConfig()
                              {
                                 Message = e.Message,
                                 Title = "Erro"

                              });
                           }
                           finally
                           {
                              UserDialogs.Instance.HideLoading();
                           }
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Ocorreu algum erro, por favor tente novamente", TimeSpan.FromSeconds(2));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else if (SelectedIsVisible && _justAgreement == true && _loginSocial == true)
                {
                    UserDialogs.Instance.ShowLoading("");
                    var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                    var response = await UserServices.AcceptTermsOfUse(DalvaRioApplication.LoginUserInfo.Uuid, accessToken.Response.AccessTokenKey);
                    await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.Created)
                    {
                        IUserPreferences userPreferences = DependencyService.Get<IUserPreferences>();
                        // _loginInfo must have been supplied through OnNavigatedTo, since its
                        // fields are read here without a check.
                        userPreferences.PutString("AccessToken", _loginInfo.ExternalSsoAccessToken);
                        userPreferences.PutString("RefreshToken", _loginInfo.RefreshToken);
                        userPreferences.PutString("ExpireIn", _loginInfo.ExpireIn);
                        userPreferences.PutString("SsoId", _loginInfo.ExternalSsoID);
                        userPreferences.PutString("SsoSource", _loginInfo.SsoSource);
                        userPreferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);

                        // Looks up existing ValidateAccount scores for the current person. That
                        // lookup decides whether the records below are created.
                        var score = await App.Database.GetScoreAsyncByScoreOfByPersonUuid("ValidateAccount", DalvaRioApplication.People?.UuidPerson.ToString());

                        // The ValidateAccount score and its analytical total are created only when
                        // none exists for this person, so confirming again adds no duplicate.
                        // PersonUuid is null when DalvaRioApplication.People is null.
                        if (!score.Any())
                        {
                            // The new score is marked with SyncStatus false. Both the score and
                            // the analytical total start at 100.
                            var newValidateAccount = new Scoring
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                PersonUuid = DalvaRioApplication.People?.UuidPerson.ToString(),
                                RegisterDate = DateTime.Now,
                                ScoreOf = "ValidateAccount",
                                ScoreValue = 100,
                                SyncStatus = false
                            };
                            
                            var newAnaliticalScoring = new AnaliticalScoring
                            {
                                TotalScore = 100,
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                PersonUuid = DalvaRioApplication.People?.UuidPerson.ToString()
                            };

                            await App.Database.SaveScoreAsync(newValidateAccount);
                            await App.Database.SaveAnaliticalScoringAsync(newAnaliticalScoring);
                        }

                        // A navigation path with a leading slash starts a new navigation stack.
                        // iOS gets its own main page.
                        if (Device.RuntimePlatform == Device.iOS)
                            await _navigationService.NavigateAsync("/HoldingPage/MainPageIOS");
                        else
                            await _navigationService.NavigateAsync("/HoldingPage/MainPage");

                        UserDialogs.Instance.HideLoading();

                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Ocorreu algum erro, por favor tente novamente", TimeSpan.FromSeconds(2));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else if (SelectedIsVisible && _justAgreement == true && _loginSocial != true)
                {
                    UserDialogs.Instance.ShowLoading("");
                    var accessToken = await APIHelper.GetAccessToken("my-mobile-passport-implicit");
                    var response = await UserServices.AcceptTermsOfUse(DalvaRioApplication.LoginUserInfo.Uuid, accessToken.Response.AccessTokenKey);
                    await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.Created)
                    {
                        if (DalvaRioApplication.LoginUserInfo.ActivationDate != null)
                        {
                            IUserPreferences userPreferences = DependencyService.Get<IUserPreferences>();
                            userPreferences.PutString("UserLogin", _loginInfo.Username);
                            userPreferences.PutString("UserPassword", _loginInfo.Password);
                            userPreferences.PutString("UserUuid", DalvaRioApplication.LoginUserInfo.Uuid);
                            if (Device.RuntimePlatform == Device.iOS)
                                await _navigationService.NavigateAsync("/HoldingPage/MainPageIOS");
                            else
                                await _navigationService.NavigateAsync("/HoldingPage/MainPage");

                             UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            // Uses the access token kept on the application object from login, not
                            // the one just obtained for the acceptance call.
                            PeopleResponse peopleResponse = await UserServices.GetPeople(DalvaRioApplication.AccessTokenToLogin);
                            // A person without a mobile number of at least four characters gets
                            // the error toast below, as phone validation needs the number.
                            if (peopleResponse.Error == null && peopleResponse.Response.CelularPessoal?.Length >= 4)
                            {
                                // The fallback of 18 years before now remains only when reading
                                // BirthDay throws. Any such exception is swallowed.
                                var birthDay = DateTime.Now.AddYears(-18);
                                try
                                {
                                    birthDay = peopleResponse.Response.BirthDay.GetValueOrDefault();
                                }
                                catch (Exception)
                                {
                                }

                                // UserImage is empty when there is no profile image. Otherwise it
                                // is the image URI with the login access token appended: an
                                // AbsoluteUri U and key K give U?accessTokenKey=K.
                                NavigationParameters navigationParameters = new NavigationParameters();
                                // DDD takes characters 2 and 3 of CelularPessoal and Telephone
                                // takes everything from index 4. For example, "xxAABBBBBBBBB"
                                // gives DDD "AA" and Telephone "BBBBBBBBB".
                                navigationParameters.Add("Person", new Models.Person
                                {
                                    DDD = peopleResponse.Response.CelularPessoal.Substring(2, 2),
                                    Telephone = peopleResponse.Response.CelularPessoal.Substring(4),
                                    BirthDay = birthDay,
                                    Name = peopleResponse.Response.Name,
                                    Sex = peopleResponse.Response.Gender,
                                    Ethnicity = peopleResponse.Response.Ethnicity,
                                    SocialName = peopleResponse.Response.NameSocial,
                                    UserImage = (peopleResponse.Response.ImageProfile == null) ? string.Empty : peopleResponse.Response.ImageProfile.AbsoluteUri +
                                        "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey
                                });
                                // Only the username and password are passed on, copied from
                                // _loginInfo, which must be set here.
                                navigationParameters.Add("UserInfo", new UserInfo
                                {
                                    Username = _loginInfo.Username,
                                    Password = _loginInfo.Password
                                });
                                // OwnerUuid comes from the fetched person record rather than from
                                // the _ownerUuid field.
                                navigationParameters.Add("OwnerUuid",
                                    peopleResponse.Response.Uuid.ToString());
                                await _navigationService.NavigateAsync("PhoneValidationPage", navigationParameters);
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("Ocorreu algum erro, por favor tente novamente", TimeSpan.FromSeconds(2));
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Ocorreu algum erro, por favor tente novamente", TimeSpan.FromSeconds(2));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                    UserDialogs.Instance.Toast("É necessário aceitar os termos para prosseguir.", TimeSpan.FromSeconds(2));
            }
            else
                InternetInfo.DisplayAlertCheckYourConnection();
        });

        /// <summary>
        /// Flips both flags together. Starting from true and false, they stay opposite as long as
        /// only this command sets them.
        /// </summary>
        public ICommand CheckBoxStatus => new Command(() =>
        {
            if (UnselectedIsVisible)
            {
                UnselectedIsVisible = false;
                SelectedIsVisible = true;
            }
            else
            {
                UnselectedIsVisible = true;
                SelectedIsVisible = false;
            }
        });

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Hands the social-login flag to the next page under the key IsLoginSocial, while
            // OnNavigatedTo reads the incoming flag under LoginSocial.
            parameters.Add("IsLoginSocial", _loginSocial);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // nameof yields the plain key strings Person and UserInfo, which match the literal
            // lookups. Each field is overwritten only when its key is present, so a missing key
            // keeps the earlier value or the default. The as casts leave null when a value has
            // another type.
            if (parameters.ContainsKey(nameof(Models.Person)))
            {
                _person = parameters["Person"] as Models.Person;
            }

            if (parameters.ContainsKey("OwnerUuid"))
            {
                _ownerUuid = parameters["OwnerUuid"] as string;
            }

            if (parameters.ContainsKey(nameof(UserInfo)))
            {
                _userInfo = parameters["UserInfo"] as UserInfo;
            }

            if (parameters.ContainsKey("LoginSocial"))
            {
                _loginSocial = parameters["LoginSocial"] as bool?;
            }

            if (parameters.ContainsKey("LoginInfo"))
            {
                _loginInfo = parameters["LoginInfo"] as LoginInfo;
            }

            if (parameters.ContainsKey("JustAgreement"))
            {
                _justAgreement = parameters["JustAgreement"] as bool?;
            }
        }
    }
}
