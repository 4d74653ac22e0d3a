/*
 * One step of a registration flow that collects height and weight. OnNavigatedTo receives the
 * Person, UserInfo, LoginInfo and social-login flag from the previous step and fills the fields
 * from the Person. Both commands copy the fields back into that Person and pass all three objects
 * on: forward to DiseasesRegisterPage after validation, or back without it. OnNavigatedFrom adds
 * the social-login flag to the outgoing parameters, so it travels in either direction. The class
 * derives from BindableBase directly, not from ViewModelBase.
 */
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Person = DalvaRio.Models.Person;

namespace DalvaRio.ViewModels
{
    public class WeightAndHeightRegisterPageViewModel : BindableBase , INavigationAware, INavigatedAware, INavigatingAware
    {
        #region atributos
        private INavigationService _navigationService;
        private Person _person;
        private UserInfo _userInfo;
        private LoginInfo _loginInfo;
        #endregion

        #region variaveis
        /// <summary>
        /// Both fields start empty, so validation fails until they are typed or loaded from the
        /// Person.
        /// </summary>
        private string _heightText = "";
        private string _weightText = "";
        private Thickness _customTopPadding = new Thickness(0);

        /// <summary>
        /// Nullable because it is read with an "as bool?" cast, which yields null when the
        /// parameter is not a bool.
        /// </summary>
        bool? _loginSocial = false;
        #endregion

        #region propriedades
        public string HeightText
        {
            get { return _heightText; }
            set
            {
                SetProperty(ref _heightText, value);
            }
        }
        public string WeightText
        {
            get { return _weightText; }
            set
            {
                SetProperty(ref _weightText, value);
            }
        }
        public Thickness CustomTopPadding
        {
            get { return _customTopPadding; }
            set
            {
                // Raises the change notification only when the value differs.
                if (_customTopPadding != value)
                {
                    _customTopPadding = value;
                    RaisePropertyChanged(nameof(CustomTopPadding));
                }
            }
        }

        public ICommand TapGoForward
        {
            get
            {
                return new Command(() =>
                {
                    // Navigation happens only after both fields pass CheckFields.
                    if (CheckFields())
                    {
                        var parameters = new NavigationParameters();
                        GetScreenData();
                        parameters.Add("Person", _person);
                        parameters.Add("UserInfo", _userInfo);
                        parameters.Add("LoginInfo", _loginInfo);
                        // The call is not awaited, so the command returns before navigation
                        // finishes.
                        _navigationService.NavigateAsync(nameof(DiseasesRegisterPage), parameters);
                    }
                });
            }
        }

        public ICommand TapGoBack
        {
            get
            {
                return new Command(() =>
                {
                    var parameters = new NavigationParameters();
                    // Going back stores whatever was typed, unvalidated, in the same Person.
                    GetScreenData();
                    parameters.Add("Person", _person);
                    parameters.Add("UserInfo", _userInfo);
                    parameters.Add("LoginInfo", _loginInfo);
                    _navigationService.GoBackAsync(parameters);
                });
            }
        }
        #endregion

        #region constructor
        public WeightAndHeightRegisterPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        #endregion

        #region methods
        /// <summary>
        /// Requires _person to have been set from the "Person" parameter. It writes into the object
        /// received from the previous page rather than into a copy.
        /// </summary>
        public void GetScreenData()
        {
            _person.Height = HeightText;
            _person.Weight = WeightText;
        }


        public bool CheckFields()
        {
            // Only emptiness is checked; any non-empty text, numeric or not, passes.
            if (string.IsNullOrEmpty(HeightText) || string.IsNullOrEmpty(WeightText))
            {
                UserDialogs.Instance.Toast("Os campos peso e altura devem ser preenchidos.", null);
                return false;
            }

            return true;
        }

        #endregion

        #region ineherited methods

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Prism passes the outgoing navigation's parameters here, so the flag reaches the next
            // page whether the user moves forward or back.
            parameters.Add("IsLoginSocial", _loginSocial);
        }
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {

                // If the value under the key is not a Person, _person becomes null and the next
                // line throws.
                _person = parameters["Person"] as Person;

                HeightText = _person.Height;
                WeightText = _person.Weight;

            }
            if (parameters.ContainsKey("UserInfo"))
            {
                _userInfo = parameters["UserInfo"] as UserInfo;
            }
            if (parameters.ContainsKey("LoginInfo"))
            {
                _loginInfo = parameters["LoginInfo"] as LoginInfo;
            }
            if (parameters.ContainsKey("IsLoginSocial"))
            {
                _loginSocial = parameters["IsLoginSocial"] as bool?;
            }

        }
        public void OnNavigatingTo(INavigationParameters parameters)
        {
          
        }

        #endregion
    }
}
