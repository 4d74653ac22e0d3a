/*
 * Backs the registration step where the user picks a biological sex and may enter a social name,
 * while carrying a shared Person, UserInfo and LoginInfo between pages. OnNavigatedTo has to run
 * first: it takes those objects from the navigation parameters and restores any earlier choice,
 * and the tap commands then write into the Person it received. Tapping an icon recolours both
 * icons and records the sex. Going forward is allowed only once a sex is set. Both forward and
 * back copy the social name into the Person before passing all three objects on.
 */
using System;
using System.Windows.Input;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class SexSelectRegisterPageViewModel : BindableBase, INavigationAware
    {
        #region Vars

        private INavigationService _navigationService;
        private Person _person;
        private UserInfo _userInfo;
        private LoginInfo _loginInfo;
        /// <summary>
        /// Set either by an icon tap or by OnNavigatedTo when the incoming Person already has a
        /// sex; CheckFields blocks forward navigation while it is false.
        /// </summary>
        private bool _sexSelected;
        private bool _selectedIsVisible;
        /// <summary>
        /// Starts true so the unselected checkbox image shows first; CheckBoxStatus always sets
        /// this flag and _selectedIsVisible to opposite values.
        /// </summary>
        private bool _unselectedIsVisible = true;
        private Color _femColor = Color.Gray;
        private Color _maxColor = Color.Gray;
        private string _socialName = "";
        /// <summary>
        /// Both icons start gray, meaning no choice is shown yet; the tap commands and
        /// OnNavigatedTo replace them with new sources in pink, blue or gray.
        /// </summary>
        private ImageSource _femaleImage = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
        private ImageSource _maleImage = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
        private Thickness _customTopPadding = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Read from IsLoginSocial in OnNavigatedTo and handed on again in OnNavigatedFrom; there,
        /// a value that is not a bool becomes null through the as cast.
        /// </summary>
        private bool? _loginSocial = false;
        #endregion

        #region RegisterPage Properties

        public SexSelectRegisterPageViewModel(INavigationService navigationService) {
            _navigationService = navigationService;
            _sexSelected = false;
        }

        /// <summary>
        /// Visibility Unselected Image
        /// </summary>
        public bool UnselectedIsVisible {
            get => _unselectedIsVisible;
            set => SetProperty(ref _unselectedIsVisible, value);
        }

        /// <summary>
        /// Visibility Selected Image
        /// </summary>
        public bool SelectedIsVisible {
            get => _selectedIsVisible;
            set => SetProperty(ref _selectedIsVisible, value);
        }

        /// <summary>
        /// Female Color
        /// </summary>
        public Color FemColor {
            get => _femColor;
            set => SetProperty(ref _femColor, value);
        }
        /// <summary>
        /// Male Color
        /// </summary>
        public Color MaxColor {
            get => _maxColor;
            set => SetProperty(ref _maxColor, value);
        }
        /// <summary>
        /// Social Name
        /// </summary>
        public string SocialName {
            get => _socialName;
            set => SetProperty(ref _socialName, value);
        }

        public ImageSource FemaleImage {
            get => _femaleImage;
            set {
                if (_femaleImage != value) {
                    _femaleImage = value;
                    RaisePropertyChanged("FemaleImage");
                }
            }
        }
        public ImageSource MaleImage {
            get => _maleImage;
            set {
                if (_maleImage != value) {
                    _maleImage = value;
                     RaisePropertyChanged("MaleImage");
                }
            }

        }

        public Thickness CustomTopPadding {
            get => _customTopPadding;
            set {
                if (_customTopPadding != value) {
                    _customTopPadding = value;
                    RaisePropertyChanged("CustomTopPadding");
                }
            }
        }
        #endregion

        #region RegisterPage Commands

        /// <summary>
        /// Each read of this property builds a new Command; this one opens a fixed external page
        /// about social names in the system's handler.
        /// </summary>
        public ICommand ClickCommand => new Command(() => {
            Device.OpenUri(new Uri("https://peoplehealth.com.br/o-que-e-nome-social-e-por-que-deve-constar-nos-registros-de-saude/"));
        });

        public ICommand TapGoForward => new Command(() => {

            // Validation runs before GetScreenData, so nothing is copied or sent while no sex is
            // chosen; in that case CheckFields shows its own toast.
            if (CheckFields()) {
                GetScreenData();
                var navegationParams = new NavigationParameters() {
                    { "Person", _person},
                    { "UserInfo", _userInfo },
                    { "LoginInfo", _loginInfo }
                };
                // The same three objects travel on, so later registration pages keep filling in
                // the one Person instance.
                _navigationService.NavigateAsync(nameof(Views.WeightAndHeightRegisterPage), navegationParams);    
            }
        });

        public ICommand TapGoBack => new Command(() => {
            // Going back skips CheckFields but still copies the social name, so the previous page
            // receives the current text.
            GetScreenData();
            var navegationParams = new NavigationParameters() {
                { "Person", _person},
                { "UserInfo", _userInfo },
                { "LoginInfo", _loginInfo }
            };
            _navigationService.GoBackAsync(navegationParams);
        });

        #endregion

        #region Métodos

        public void GetScreenData() {
           
           // Only the social name needs copying here, because the tap commands write the sex
           // straight into _person.
           _person.SocialName = SocialName;
                   
        }

        /// <summary>
        /// Check required fields
        /// </summary>
        /// <returns></returns>
        public bool CheckFields() {
            if (!_sexSelected) {

                UserDialogs.Instance.Toast("É necessário selecionar o sexo biológico.");
                return false;
            }
            return true;
             
        }

        #endregion

        #region Checkbox and Sex type images commands
        /// <summary>
        /// Flips the two visibility flags together; from the start state, with the unselected image
        /// shown, one tap shows the selected image and a second tap reverts it.
        /// </summary>
        public ICommand CheckBoxStatus => new Command(() => {
            if (UnselectedIsVisible) {
                UnselectedIsVisible = false;
                SelectedIsVisible = true;
            }
            else {
                UnselectedIsVisible = true;
                SelectedIsVisible = false;
            }
               
        });
        /// <summary>
        /// Pink marks the chosen female icon and gray the other; FemColor and MaxColor mirror this
        /// for bound elements, and the sex string plus the flag satisfy CheckFields.
        /// </summary>
        public ICommand TapFemaleImage => new Command(() => {
            FemaleImage = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Pink, Size = 192 };
            MaleImage = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
            FemColor = Color.Pink;
            MaxColor = Color.Gray;
            _person.Sex = "Female";
            _sexSelected = true;
        });
        public ICommand TapMaleImage => new Command(() => {

            FemaleImage = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
            MaleImage = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Blue, Size = 192 };
            MaxColor = Color.Blue;
            FemColor = Color.Gray;
            _person.Sex = "Male";
            _sexSelected = true;
        });

        #endregion

        #region NavigationAware
        public void OnNavigatedFrom(INavigationParameters parameters) {
            // Adds the login-social flag to the parameters of the navigation leaving this page, so
            // the destination's OnNavigatedTo can read it under IsLoginSocial.
            parameters.Add("IsLoginSocial", _loginSocial);
        }

        public void OnNavigatedTo(INavigationParameters parameters) {

            if (parameters.ContainsKey("Person")) {
                _person = parameters["Person"] as Person;
                SocialName = _person.SocialName;
                // Restores an earlier choice, for example on return from the next page. "Male"
                // shows the male icon in blue, any other non-null value shows the female icon in
                // pink, and a null Sex leaves both gray and the step unselected.
                if (_person.Sex != null) {
                    if (_person.Sex == "Male") {
                        FemaleImage = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
                        MaleImage = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Blue, Size = 192 };
                        _sexSelected = true;
                    }
                    else {
                        FemaleImage = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Pink, Size = 192 };
                        MaleImage = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray, Size = 192 };
                        _sexSelected = true;
                    }
                }
            }
            // Each key is checked on its own; when a key is absent, the matching field keeps its
            // current value.
            if (parameters.ContainsKey("UserInfo")) {
                _userInfo = parameters["UserInfo"] as UserInfo;
              
            }
            if (parameters.ContainsKey("LoginInfo")) {
                _loginInfo = parameters["LoginInfo"] as LoginInfo;
            }
            if (parameters.ContainsKey("IsLoginSocial")) {
                _loginSocial = parameters["IsLoginSocial"] as bool?;
            }


        }

        public void OnNavigatingTo(INavigationParameters parameters) {

        }

        #endregion
    }
}
