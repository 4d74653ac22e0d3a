/*
 * Drives a registration step where the user lists diseases; moving forward registers the account
 * on the server and stores the collected profile data in the local database. OnNavigatedTo
 * receives the Person, UserInfo, login flag and LoginInfo from the previous page, and the commands
 * fill the person's disease list and pass the same objects on, either back with GoBackAsync or
 * forward to TermsOfUse. The Diseases list is shared by reference with the received Person. Answer
 * entries held outside this class are kept in step through the AddNewAnswer, GetAnswers and
 * UpdateAnswers delegates, which this class only calls. TapGoForward runs AddFirstDesease,
 * GetAnswers and RegisterUser in that order, and RegisterUser calls MapperUser before sending the
 * request.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class DiseasesRegisterPageViewModel : BindableBase, INavigationAware
    {
        #region Prop

        string _diseasesEntryText = "";
        /// <summary>
        /// Text of the entry field; ButtonPlusPessed and AddFirstDesease copy it into Diseases only
        /// while that list is empty.
        /// </summary>
        public string DiseasesEntryText
        {
            get => _diseasesEntryText;
            set => SetProperty(ref _diseasesEntryText, value);
        }

        private bool _isSwitchToggled;

        /// <summary>
        /// Setting this mirrors the value into IsStackVisible, so the switch shows or hides the
        /// stack; the mirror runs even when SetProperty reports no change.
        /// </summary>
        public bool IsSwitchToggled
        {
            get => _isSwitchToggled;
            set
            {
                SetProperty(ref _isSwitchToggled, value);
                if (IsSwitchToggled)
                    IsStackVisible = true;
                else
                    IsStackVisible = false;
            }
        }
        /// <summary>
        /// Set only by OnNavigatedTo from the "Person" parameter; the commands and RegisterUser
        /// dereference it without a check, so that parameter must have arrived first.
        /// </summary>
        private Person _person;
        Thickness _customTopPadding = new Thickness(0);

        /// <summary>
        /// Raises PropertyChanged only when the new thickness differs from the stored one.
        /// </summary>
        public Thickness CustomTopPadding
        {
            get => _customTopPadding;
            set
            {
                if (this._customTopPadding == value)
                    return;

                this._customTopPadding = value;
                this.RaisePropertyChanged(nameof(CustomTopPadding));
            }
        }

        /// <summary>
        /// Filled from the server's UserId after a successful registration and passed on as
        /// "OwnerUuid"; before that it is null.
        /// </summary>
        private string _ownerUuid;
        /// <summary>
        /// These three delegates are set from outside and invoked without a null check, so they
        /// must be assigned before any command runs or OnNavigatedTo receives a Person.
        /// </summary>
        public Action AddNewAnswer { get; set; }
        public Action GetAnswers { get; set; }
        public Action UpdateAnswers { get; set; }
        /// <summary>
        /// Starts as an empty list but is replaced in OnNavigatedTo by the received Person's own
        /// list, so additions made here also change that Person.
        /// </summary>
        public List<string> Diseases { get; set; }

        private UserInfo _userInfo;
        private LoginInfo _loginInfo;
        /// <summary>
        /// Stays false unless the "IsLoginSocial" parameter arrives; a value that isn't a bool
        /// makes it null, and RegisterUser's .Value then throws.
        /// </summary>
        private bool? _loginSocial = false;

        #endregion Prop

        public DiseasesRegisterPageViewModel(INavigationService navigationService)
        {
            this._navigationService = navigationService;
            this.IsStackVisible = false;
            this.Diseases = new List<string>();
        }

        #region TapGesture

        /// <summary>
        /// Only the first entry is copied into Diseases here; later entries go through AddNewAnswer
        /// alone. Example: with Diseases empty and the entry holding "Asthma", the list becomes
        /// ["Asthma"] and AddNewAnswer runs; with one item already present, only AddNewAnswer runs.
        /// Empty text shows a two-second toast instead.
        /// </summary>
        public ICommand ButtonPlusPessed => new Command(() =>
        {
            if (!string.IsNullOrEmpty(DiseasesEntryText))
            {
                if (this.Diseases.Count == 0)
                {
                    this.Diseases.Add(DiseasesEntryText);
                }

                this.AddNewAnswer();
            }
            else
            {
                this.ShowMessage("Por favor, preencher o campo antes de adicionar outro.");
            }
        });

        public ICommand TapGoBack => new Command(() =>
        {
            var parameters = new NavigationParameters();

            // GetAnswers runs before Diseases is assigned to the Person, so any change it makes to
            // the list is included in what is sent back.
            this.GetAnswers();
            // With an empty list, the entry text, when filled in, is added to this view model's
            // list, which _person then shares.
            this._person.Diseases = new List<string>();

            if (this.Diseases.Count == 0)
            {
                this.AddFirstDesease();
                this._person.Diseases = this.Diseases;
            }
            else
            {
                this._person.Diseases = this.Diseases;
            }

            parameters.Add("Person", this._person);
            parameters.Add("OwnerUuid", this._ownerUuid);
            parameters.Add("UserInfo", this._userInfo);
            parameters.Add("LoginInfo", this._loginInfo);


            // The navigation task isn't awaited, so the command returns before the back navigation
            // completes.
            this._navigationService.GoBackAsync(parameters);
        });

        /// <summary>
        /// Keeps text typed without pressing the plus button by adding it as the first item; does
        /// nothing when the list already has items or the text is empty.
        /// </summary>
        public void AddFirstDesease()
        {
            if ((this.Diseases.Count == 0) && (!string.IsNullOrEmpty(DiseasesEntryText)))
            {
                this.Diseases.Add(DiseasesEntryText);
            }
        }

        private INavigationService _navigationService;

        /// <summary>
        /// A connection is checked before anything else. The loading indicator stays up until the
        /// finally block, which hides it whether registration succeeds, returns false or throws.
        /// Because AddFirstDesease runs before RegisterUser, the disease rows saved during
        /// registration include the typed text.
        /// </summary>
        public ICommand TapGoForward => new Command(async () =>
        {
            if (InternetInfo.HasInternet())
            {
                try
                {
                    UserDialogs.Instance.ShowLoading("");

                    this.AddFirstDesease();

                    this.GetAnswers();

                    if (await this.RegisterUser())
                    {
                        // Recorded only after RegisterUser returns true.
                        DependencyService.Get<IUserPreferences>().PutString("RegisterIsComplete", "true");

                        var parameters = new NavigationParameters();
                        this._person.Diseases = new List<string>();
                        this._person.Diseases = this.Diseases;

                        parameters.Add("Person", this._person);
                        parameters.Add("OwnerUuid", this._ownerUuid);
                        parameters.Add("UserInfo", this._userInfo);
                        parameters.Add("LoginSocial", this._loginSocial);
                        parameters.Add("LoginInfo", this._loginInfo);


                        await _navigationService.NavigateAsync("TermsOfUse", parameters);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception from registration or navigation, including a weight parse
                    // error in RegisterUser, is shown as an alert with its message.
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Message = ex.Message,
                        Title = "Erro"
                    });
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }

            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
            }
        });

        /// <summary>
        /// Returns true only when both the token request and the registration succeed. A token
        /// error returns false without any message; a registration error shows its description in
        /// an alert and returns false. On success the new UserId becomes _ownerUuid and the
        /// "UserUuid" preference, and each non-empty profile value is stored locally with
        /// SyncStatus false.
        /// </summary>
        public async Task<bool> RegisterUser()
        {
            var tokenResponse = await APIHelper.GetAccessToken(@"my-mobile-passport-register");

            if (tokenResponse.Error == null)
            {
                this.MapperUser();
                // Runs after MapperUser, so for social logins these values replace the "guardian"
                // source and empty id it set.
                if (this._loginSocial.Value)
                {
                    this._userInfo.SsoId = this._loginInfo.ExternalSsoID;
                    this._userInfo.SsoSource = this._loginInfo.SsoSource;
                    this._userInfo.SsoAccessToken = this._loginInfo.ExternalSsoAccessToken;
                }

                UserRegisterResponse registered = await UserServices.Register(this._userInfo, tokenResponse.Response);

                if (registered.Error == null)
                {
                    this._ownerUuid = registered.Response.UserId;

                    // One device description is built and serialized into every row saved below.
                    var deviceInfo = new DeviceInfoRequest();

                    deviceInfo.Font = Device.RuntimePlatform;

                    deviceInfo.Manufacturer = DeviceInfo.Manufacturer;

                    deviceInfo.Model = DeviceInfo.Model;

                    deviceInfo.Name = DeviceInfo.Name;

                    DateTimeMethods converter = new DateTimeMethods();

                    // Saves one DiseaseTable row per list entry, each stamped with its own
                    // DateTime.Now; a null list saves none.
                    if (this._person.Diseases != null)
                    {
                        foreach (string s in this._person.Diseases)
                        {

                            var syncOff = new DiseaseTable()
                            {
                                UserUuid = registered.Response.UserId,
                                DiseaseDescription = s,
                                RegisterDate = converter.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                                ImputDate = DateTime.Now,
                                IsDeleted = false,
                                ManualImput = true,
                                DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                SyncStatus = false
                            };
                            await App.Database.SaveDiseaseAsync(syncOff);
                        }
                    }

                    if (!string.IsNullOrEmpty(this._person.BloodType))
                    {
                        var syncOff = new BloodType()
                        {
                            UserUuid = registered.Response.UserId,
                            Blood = this._person.BloodType,
                            RegisterDate = converter.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                            ImputDate = DateTime.Now,
                            IsDeleted = false,
                            ManualImput = true,
                            DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                            SyncStatus = false
                        };
                        await App.Database.SaveBloodTypeAsync(syncOff);
                    }

                    // Height is stored as the raw string with a fixed "cm" unit.
                    if (!string.IsNullOrEmpty(this._person.Height))
                    {
                        var syncOff = new HeightTable()
                        {
                            UserUuid = registered.Response.UserId,
                            Value = this._person.Height,
                            Unit = "cm",
                            RegisterDate = converter.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                            ImputDate = DateTime.Now,
                            IsDeleted = false,
                            ManualImput = true,
                            DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                            SyncStatus = false
                        };

                        await App.Database.SaveHeigthAsync(syncOff);
                    }

                    if (!string.IsNullOrEmpty(this._person.Weight))
                    {
                        if (this._person.Weight.Contains("."))
                        {
                            this._person.Weight = this._person.Weight.Replace(".", ",");
                        }

                        var syncOff = new WeightInfo()
                        {
                            UserUuid = registered.Response.UserId,
                            Value = (float)Convert.ToDouble(this._person.Weight.Replace(",", "."), CultureInfo.InvariantCulture),
                            Unit = "kg",
                            RegisterDate = converter.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                            ImputDate = DateTime.Now,
                            ManualImput = true,
                            DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                            SyncStatus = false,
                            IsDeleted = false
                        };

                        await App.Database.SaveWeightInfoAsync(syncOff);
                    }

                    if (!string.IsNullOrEmpty(this._person.Ethnicity))
                    {

                        var syncOff = new EthnicityTable()
                        {
                            UserUuid = registered.Response.UserId,
                            Value = this._person.Ethnicity,
                            RegisterDate = converter.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                            ImputDate = DateTime.Now,
                            ManualImput = true,
                            DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                            SyncStatus = false
                        };
                        await App.Database.SaveEthnicityTableAsync(syncOff);
                    }

                    if (!string.IsNullOrEmpty(this._person.SocialName))
                    {

                        // Only the user id and social name are stored; no date, device or sync
                        // fields are set.
                        var syncOff = new SocialTable()
                        {
                            UserUuid = registered.Response.UserId,
                            SocialName = this._person.SocialName
                        };



                        await App.Database.SaveSocialTableAsync(syncOff);
                    }

                    // Written only after every local row above has been saved.
                    DependencyService.Get<IUserPreferences>().PutString("UserUuid", registered.Response.UserId);
                    return true;
                }
                else
                {
                    // Hides the loading indicator before the alert; TapGoForward's finally block
                    // hides it again.
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {

                        Title = "Alerta",
                        Message = registered.Error.Description
                    });
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies Person fields into the received _userInfo, which OnNavigatedTo must already have
        /// set. Country and area code are fixed, and SsoSource, SsoId, DomainUsed and ImgProfileUrl
        /// get defaults that RegisterUser may override for social logins.
        /// </summary>
        private void MapperUser()
        {
            this._userInfo.Name = this._person.Name;
            this._userInfo.BirthDay = this._person.BirthDay.ToString("yyyy-MM-dd");
            this._userInfo.Country = "BR";
            this._userInfo.CountryCodeArea = "+55";
            this._userInfo.Email = this._person.Email;
            // Maps an empty value to "NoData", exactly "M" or "Male" to "Male", and anything else
            // to "Female"; the comparison is case-sensitive, so "male" or "m" gives "Female".
            this._userInfo.Gender = string.IsNullOrEmpty(this._person.Sex) ? "NoData" : this._person.Sex.Equals("M") || this._person.Sex.Equals("Male") ? "Male" : "Female";
            this._userInfo.Local = this._person.DDD;
            this._userInfo.Number = this._person.Telephone;
            this._userInfo.SsoSource = "guardian";
            this._userInfo.DomainUsed = "";
            this._userInfo.ImgProfileUrl = "";
            this._userInfo.SsoId = "";
            // UserAgent holds the URL-decoded device UUID.
            this._userInfo.UserAgent = HttpUtility.UrlDecode(DalvaRioApplication.DeviceUuid);
        }

        #endregion TapGesture

        #region Method 
        public bool IsStackVisible
        {
            get => _isStackVisible;
            set => SetProperty(ref _isStackVisible, value);
        }

        private bool _isStackVisible;

        #endregion Method

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Adds the current login flag to the parameters of the navigation leaving this page.
            parameters.Add("IsLoginSocial", this._loginSocial);
        }

        /// <summary>
        /// Keys that are absent leave the current values in place. Diseases is taken from the
        /// Person before UpdateAnswers runs, so that delegate sees the received list.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {
                this._person = parameters["Person"] as Person;
                this.Diseases = this._person.Diseases;

                this.UpdateAnswers();
            }
            if (parameters.ContainsKey("UserInfo"))
            {
                this._userInfo = parameters["UserInfo"] as UserInfo;
            }
            if (parameters.ContainsKey("IsLoginSocial"))
            {
                this._loginSocial = parameters["IsLoginSocial"] as bool?;
            }
            if (parameters.ContainsKey("LoginInfo"))
            {
                this._loginInfo = parameters["LoginInfo"] as LoginInfo;
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Shows the message as a two-second toast.
        /// </summary>
        public void ShowMessage(string value)
        {
            UserDialogs.Instance.Toast(value, TimeSpan.FromSeconds(2));
        }
    }

}
