/*
 * One step of a registration flow: it edits personal data and credentials, checks them, and hands
 * them to the next page. OnNavigatedTo fills the fields from the optional "Person", "UserInfo",
 * "LoginInfo" and "IsLoginSocial" parameters. TapGoForward runs CheckFields, copies the fields
 * back into the same Person and UserInfo objects through GetPersonAndUser, and passes them to
 * SexSelectRegisterPage. TapGoBack passes them back, or opens LoginPage when the flow came from
 * social login. The Person object is obtained only from a navigation parameter, so both commands
 * depend on one having arrived first. Also provides the ethnicity and blood-type lists and the
 * show/hide toggles for the two password fields.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponses;
using Newtonsoft.Json.Linq;

using DalvaRio.Service.APIObjects;
using Newtonsoft.Json;
using DalvaRio.Service.Services;
using System.Net.Http;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.ViewModels
{
    public class PersonalDataRegisterPageViewModel : BindableBase, INavigationAware
    {
        // Fields
        private INavigationService _navigationService;
        /// <summary>
        /// Stays null until OnNavigatedTo receives a "Person" parameter; GetPersonAndUser writes
        /// into it, so it needs that parameter to have been received.
        /// </summary>
        Person _person = null;
        /// <summary>
        /// Raises the change notification by hand, and only when the value actually differs.
        /// </summary>
        public Thickness CustomTopPadding
        {
            get => _customTopPadding;
            set
            {
                if (_customTopPadding != value)
                {
                    _customTopPadding = value;
                    RaisePropertyChanged("CustomTopPadding");
                }
            }
        }

        private Thickness _customTopPadding = new Thickness(0);

        /// <summary>
        /// Nullable because it is read from parameters with "as bool?", which yields null for a
        /// missing or non-bool value. The "== true" checks treat null as false, but
        /// GetPersonAndUser reads .Value and so needs a non-null value.
        /// </summary>
        private bool? _loginSocial = false;


        private bool _isPassword = true;


        /// <summary>
        /// Icon shown while the password is masked; TapShowPass swaps it for a second glyph while
        /// the text is visible. The confirmation field has its own pair below.
        /// </summary>
        private ImageSource _showPass = new FontImageSource { Glyph = "\uF06E", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };


        private bool _isPasswordConfirmation = true;


        private ImageSource _showPassConfirmation = new FontImageSource { Glyph = "\uF06E", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };

        /// <summary>
        /// Created empty in the constructor and replaced when a "UserInfo" parameter arrives.
        /// </summary>
        private UserInfo _userInfo;
        /// <summary>
        /// Set only from a "LoginInfo" parameter; GetPersonAndUser reads its Username only on the
        /// social-login path.
        /// </summary>
        private LoginInfo _loginInfo;

        private string _ethnicitySelected;
        private string _bloodSelected;

        private bool _passwordEnabled = true;
        private bool _emailEnabled = true;
        private bool _nameEnabled = true;

        private string _password;
        private string _confirmPassword;
        private string _email;

        private string _cpfText = "";
        private string _nameText = "";
        private string _dDDText = "";
        private string _telefoneText = "";
        private string _userSocialName;

        /// <summary>
        /// Left at default(DateTime) unless an incoming Person supplies a birth date.
        /// </summary>
        private DateTime _birthDayDate;

        private ObservableCollection<string> _ethnicitys;
        private int _ethnicitysSelectedIndex;

        private int _bloodTypeSelectedIndex;

        private ObservableCollection<string> _bloodTypes;

        public PersonalDataRegisterPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            LoadBloodAndEthnicity();

            this._userInfo = new UserInfo();
        }



        public bool IsPassword
        {
            get => _isPassword;
            set => SetProperty(ref _isPassword, value);
        }

        public ImageSource ShowPass
        {
            get => _showPass;
            set => SetProperty(ref _showPass, value);
        }

        public bool IsPasswordConfirmation
        {
            get => _isPasswordConfirmation;
            set => SetProperty(ref _isPasswordConfirmation, value);
        }

        public ImageSource ShowPassConfirmation
        {
            get => _showPassConfirmation;
            set => SetProperty(ref _showPassConfirmation, value);
        }

        public bool PasswordEnabled
        {
            get => _passwordEnabled;
            set => SetProperty(ref _passwordEnabled, value);
        }

        public bool EmailEnabled
        {
            get => _emailEnabled;
            set => SetProperty(ref _emailEnabled, value);
        }

        public bool NameEnabled
        {
            get => _nameEnabled;
            set => SetProperty(ref _nameEnabled, value);
        }

        public string EthnicitySelected
        {
            get => _ethnicitySelected;
            set => SetProperty(ref _ethnicitySelected, value);
        }

        public string BloodSelected
        {
            get => _bloodSelected;
            set => SetProperty(ref _bloodSelected, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string CPFText
        {
            get => _cpfText;
            set => SetProperty(ref _cpfText, value);
        }

        public string NameText
        {
            get => _nameText;
            set => SetProperty(ref _nameText, value);
        }

        public string DDDText
        {
            get => _dDDText;
            set => SetProperty(ref _dDDText, value);
        }

        public string UserSocialName
        {
            get => _userSocialName;
            set => SetProperty(ref _userSocialName, value);
        }

        public string TelefoneText
        {
            get => _telefoneText;
            set => SetProperty(ref _telefoneText, value);
        }

        public DateTime BirthDayDate
        {
            get => _birthDayDate;
            set => SetProperty(ref _birthDayDate, value);
        }

        public ObservableCollection<string> Ethnicitys
        {
            get => _ethnicitys;
            set => SetProperty(ref _ethnicitys, value);
        }

        public int EthnicitysSelectedIndex
        {
            get => _ethnicitysSelectedIndex;
            set => SetProperty(ref _ethnicitysSelectedIndex, value);
        }

        public ObservableCollection<string> BloodTypes
        {
            get => _bloodTypes;
            set => SetProperty(ref _bloodTypes, value);
        }

        public int BloodTypeSelectedIndex
        {
            get => _bloodTypeSelectedIndex;
            set => SetProperty(ref _bloodTypeSelectedIndex, value);
        }

        /// <summary>
        /// Assigns new collection instances, so bindings are notified, and then fills them with
        /// fixed options. Selections bind back by text through EthnicitySelected and BloodSelected.
        /// </summary>
        public void LoadBloodAndEthnicity()
        {
            Ethnicitys = new ObservableCollection<string>();
            BloodTypes = new ObservableCollection<string>();

            Ethnicitys.Add("Branca");
            Ethnicitys.Add("Preta");
            Ethnicitys.Add("Amarela");
            Ethnicitys.Add("Parda");
            Ethnicitys.Add("Indigena");
            Ethnicitys.Add("Sem Informação");

            BloodTypes.Add("A+");
            BloodTypes.Add("B+");
            BloodTypes.Add("AB+");
            BloodTypes.Add("O+");
            BloodTypes.Add("A-");
            BloodTypes.Add("B-");
            BloodTypes.Add("AB-");
            BloodTypes.Add("O-");
        }

        /// <summary>
        /// Nothing is copied or sent unless CheckFields passes; the same Person, UserInfo and
        /// LoginInfo instances are handed to the next page.
        /// </summary>
        public ICommand TapGoForward => new Command(async () =>
        {
            if (CheckFields())
            {
                NavigationParameters forwardParameters = new NavigationParameters();
                this.GetPersonAndUser();
                forwardParameters.Add("Person", this._person);
                forwardParameters.Add("UserInfo", this._userInfo);
                forwardParameters.Add("LoginInfo", this._loginInfo);
                await _navigationService.NavigateAsync("SexSelectRegisterPage", forwardParameters);
            }
        });

        public ICommand TapGoBack => new Command(async () =>
        {
            // The IGoogleManager Logout runs on every back tap, whatever login path was used.
            DependencyService.Get<IGoogleManager>().Logout();
            NavigationParameters forwardParameters = new NavigationParameters();
            // Runs before the branch, so both paths need _person set; the parameters reach the
            // previous page only on the non-social path.
            this.GetPersonAndUser();
            forwardParameters.Add("UserInfo", this._userInfo);
            forwardParameters.Add("Person", this._person);
            if (_loginSocial == true)
            {
                await _navigationService.NavigateAsync("LoginPage");
            }
            else await _navigationService.GoBackAsync(forwardParameters);
        });

        /// <summary>
        /// Checks run in a fixed order, and the first failure toasts and returns false. For
        /// example, "abc12345" passes every password rule, "12345678" fails IsDigitsOnly,
        /// "abcdefgh" fails IsLettersOnly, and "abcdefg!" fails IsNumberOnly because it has no
        /// digit. CPF is not checked.
        /// </summary>
        public bool CheckFields()
        {
            if (string.IsNullOrEmpty(Email)) {
                UserDialogs.Instance.Toast("É necessário preencher o e-mail para prosseguir.");
                return false;
            }

            if (string.IsNullOrEmpty(Password))
            {
                UserDialogs.Instance.Toast("É necessário preencher uma senha para prosseguir.");
                return false;
            }

            if (string.IsNullOrEmpty(ConfirmPassword))
            {
                UserDialogs.Instance.Toast("É necessário preencher a confirmação de senha para prosseguir.");
                return false;
            }

            // Runs only after both passwords are known to be non-null, so Length cannot throw.
            if (Password.Length < 8 || ConfirmPassword.Length < 8)
            {
                UserDialogs.Instance.Toast("O campo senha deve conter pelo menos 8 digitos.");
                return false;
            }

            if (Password != ConfirmPassword)
            {
                UserDialogs.Instance.Toast("Os campos senha e confirmar senha devem ser iguais.");
                return false;
            }

            if (IsDigitsOnly(Password) || IsLettersOnly(Password) || IsNumberOnly(Password))
            {
                UserDialogs.Instance.Toast("A Senha deve conter pelo menos uma letra e número.");
                return false;
            }

            // At least two words are required; "Ana" fails here, while "Ana Maria" passes.
            if (string.IsNullOrEmpty(NameText) || IsSingleName(NameText))
            {
                UserDialogs.Instance.Toast("É necessário preencher o Nome Completo para prosseguir.");
                return false;
            }

            // Allows only letters and spaces, with accented letters counted as letters by
            // Char.IsLetter, and rejects any case of the substring "teste" anywhere in the name.
            if (!IsLettersOnly(NameText) || NameText.ToLower().Contains("teste"))
            {
                UserDialogs.Instance.Toast("O campo Nome Completo possui algum caractere ou palavra não permitida.");
                return false;
            }

            if (string.IsNullOrEmpty(DDDText) || string.IsNullOrEmpty(TelefoneText))
            {
                UserDialogs.Instance.Toast("É necessário preencher o DDD e Celular para prosseguir.");
                return false;
            }
            return true;

        }

        /// <summary>
        /// Trims the string, then walks runs of non-whitespace and returns false as soon as a
        /// second run starts. For "Ana  Maria", the first run gives count 1, the spaces are
        /// skipped, and "Maria" gives count 2, so the result is false. An empty or all-blank string
        /// never enters the loop and returns true.
        /// </summary>
        public bool IsSingleName(string str)
        {
            str = str.Trim();
            int countWord = 0;

            for (int i = 0; i < str.Length;)
            {
                while (i < str.Length && !Char.IsWhiteSpace(str[i])) i++;
                if (++countWord > 1) return false;
                while (i < str.Length && Char.IsWhiteSpace(str[i])) i++;
            }

            return true;
        }

        /// <summary>
        /// Uses Char.IsDigit, so Unicode decimal digits count too; an empty string returns true.
        /// </summary>
        public bool IsDigitsOnly(string str)
        {
            foreach (char c in str)
            {
                if (!Char.IsDigit(c))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts letters and the plain space character only; an empty string returns true.
        /// </summary>
        public bool IsLettersOnly(string str)
        {
            foreach (char c in str)
            {
                if (!Char.IsLetter(c) && c != ' ')
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true when none of the characters '0' through '9' occurs in str. All ten Contains
        /// checks run even after a digit is found.
        /// </summary>
        public bool IsNumberOnly(string str)
        {
            var passwordNumberOnly = true;
            for (int i = 0; i <= 9; i++)
            {
                if (str.Contains(i.ToString()))
                {
                    passwordNumberOnly = false;
                }
            }
            return passwordNumberOnly;
        }

        /// <summary>
        /// The CPF drops '.', ',' and '-', so "123.456.789-00" becomes "12345678900", and the
        /// telephone drops '-', so "99999-1234" becomes "999991234". Blank CPF or phone leaves the
        /// Person's existing value. The username is LoginInfo.Username for social login, otherwise
        /// the email.
        /// </summary>
        private void GetPersonAndUser()
        {
            if (!string.IsNullOrEmpty(CPFText))
            {
                this._person.CPF = CPFText.Replace(".", "").Replace(",", "").Replace("-", "");
            }
            this._person.Name = NameText;

            if (!string.IsNullOrEmpty(TelefoneText))
            {
                this._person.Telephone = TelefoneText.Replace("-", "");
            }

            this._person.BirthDay = BirthDayDate;
            this._person.DDD = DDDText;
            this._person.Email = Email;
            this._person.BloodType = BloodSelected;
            this._person.Ethnicity = EthnicitySelected;

            this._userInfo.Username = this._loginSocial.Value ? this._loginInfo.Username : Email;
            this._userInfo.Password = Password;
        }

        /// <summary>
        /// Puts the social-login flag into the outgoing parameters, so the page being navigated to
        /// receives it.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add("IsLoginSocial", this._loginSocial);

        }

        /// <summary>
        /// Each key is optional and handled on its own. ConfirmPassword is prefilled with the
        /// stored password, so a returning user passes the match check. With social login, the
        /// email and password fields are disabled.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {
                this._person = parameters["Person"] as Person;
                Email = this._person.Email;
                CPFText = this._person.CPF;
                NameText = this._person.Name;
                DDDText = this._person.DDD;
                TelefoneText = this._person.Telephone;
                BirthDayDate = this._person.BirthDay;
                BloodSelected = this._person.BloodType;
                EthnicitySelected = this._person.Ethnicity;
            }

            if (parameters.ContainsKey("UserInfo"))
            {
                this._userInfo = parameters["UserInfo"] as UserInfo;
                Password = this._userInfo.Password;
                ConfirmPassword = this._userInfo.Password;
            }
            if (parameters.ContainsKey("LoginInfo"))
            {
                this._loginInfo = (parameters["LoginInfo"] as LoginInfo);
            }
            if (parameters.ContainsKey("IsLoginSocial"))
            {
                this._loginSocial = parameters["IsLoginSocial"] as bool?;

                if (_loginSocial == true)
                {
                    this.EmailEnabled = false;
                    this.PasswordEnabled = false;
                }
            }
        }

        /// <summary>
        /// Flips masking and picks the icon that matches the new state; TapShowPassConfirmation
        /// does the same for the confirmation field.
        /// </summary>
        public ICommand TapShowPass => new Command(() =>
        {
            IsPassword = !IsPassword;
            if (IsPassword)
            {
                ShowPass = new FontImageSource { Glyph = "\uF06E", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
            }
            else ShowPass = new FontImageSource { Glyph = "\uF070", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
        });

        public ICommand TapShowPassConfirmation => new Command(() =>
        {
            IsPasswordConfirmation = !IsPasswordConfirmation;
            if (IsPasswordConfirmation)
            {
                ShowPassConfirmation = new FontImageSource { Glyph = "\uF06E", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
            }
            else ShowPassConfirmation = new FontImageSource { Glyph = "\uF070", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
        });

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
        /// <summary>
        /// Creates an HttpClient per call and disposes it after the body is read; GetByteArrayAsync
        /// throws on a non-success status.
        /// </summary>
        public async Task<byte[]> Download(string url)
        {
            using (var httpclient = new HttpClient())
            {
                return await httpclient.GetByteArrayAsync(url);
            }

        }
    }
}
