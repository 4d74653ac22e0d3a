/*
 * Drives a settings screen. On construction it reads the current user's display name and email
 * from application-wide static state and fills SettingsItems with a fixed menu of icon, title and
 * target page name entries. Menu taps go through TapNavigateToPage, which checks connectivity only
 * before the dependents page, while the profile header tap checks connectivity every time.
 * TapLogout clears the static session fields and stored preferences, stops Android-only services
 * and replaces the main page with a login page instead of navigating, so the whole settings stack
 * is discarded.
 */
using DalvaRio.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Helpers;
using Prism.Navigation;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Views;
using Microsoft.AppCenter.Analytics;
using DalvaRio.Service.Infra;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.ViewModels
{
    public class SettingsPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        #region Private fields

        private string _title = "Configurações";
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        private string _userName;
        private string _userEmail;
        /// <summary>
        /// Evaluated when the instance is created: uses the profile image already held by the
        /// application when there is one, otherwise a bundled default file.
        /// </summary>
        private ImageSource _newProfileImage = DalvaRioApplication.UserPerfilImage ?? ImageSource.FromFile("DefaultImageProfile.png");
        private INavigationService _navigationService;
        #endregion

        #region Public Properties
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set { SetProperty(ref _userEmail, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }

        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        public ImageSource NewProfileImage
        {
            get { return _newProfileImage; }
            set { SetProperty(ref _newProfileImage, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification. The view still sees the menu because
        /// the collection itself is observable and is filled in place after assignment.
        /// </summary>
        public ObservableCollection<SettingItem> SettingsItems { get; set; }

        #endregion

        #region Ctor

        public SettingsPageViewModel(INavigationService navigationService)
           : base(navigationService)
        {
            this._navigationService = navigationService;

            SettingsItems = new ObservableCollection<SettingItem>();

            // LoadDataAsync returns void and runs to completion here, so SettingsItems is fully
            // built before the constructor returns.
            LoadDataAsync();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the user info, then appends seven menu items in display order. The outer catch
        /// discards any failure, so an exception partway through leaves only the items added before
        /// it.
        /// </summary>
        public void LoadDataAsync()
        {
            try
            {
                #region UserInfo
                // Uses NameSocial when it is non-empty and Name otherwise; the email comes from
                // People either way. If reading People throws, for example because it is null, the
                // fallback takes LoginUserInfo.Name and a null-conditional read of the email. If
                // LoginUserInfo is also null, the outer catch ends the method before any menu item
                // is added.
                try
                {
                    if (string.IsNullOrEmpty(DalvaRioApplication.People.NameSocial))
                    {
                        UserName = DalvaRioApplication.People.Name;
                        UserEmail = DalvaRioApplication.People.Email;
                    }
                    else
                    {
                        UserName = DalvaRioApplication.People.NameSocial;
                        UserEmail = DalvaRioApplication.People.Email;
                    }
                }
                catch (Exception)
                {
                    UserName = DalvaRioApplication.LoginUserInfo.Name;
                    UserEmail = DalvaRioApplication.People?.Email;
                }
                #endregion

                // Each item's Page is the navigation name that the view passes to
                // TapNavigateToPage; the icon is a glyph from the application's icon font, drawn
                // in gray.
                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE7FB",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Dependentes",
                    Page = "EditPersons"
                });

                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE536",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Convidar um amigo",
                    Page = "Invite"
                });
                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE887",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Ajuda",
                    Page = "HelpPage"
                });

                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE88E",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Informação adicional",
                    Page = "DataPhonePage"
                });

                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE61C",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Contatos de emergência",
                    Page = "PersonEmergency"
                });

                SettingsItems.Add(new SettingItem
                {
                    IconImage = new FontImageSource
                    {
                        Glyph = "\uE1BA",
                        FontFamily = DalvaRioApplication.FontGoogleMaterial,
                        Color = Color.Gray
                    },
                    Title = "Opções de rede",
                    Page = "OptionPage"
                });

                // The last item sets only a title, leaving IconImage and Page null.
                SettingsItems.Add(new SettingItem
                {
                    Title = "Sair"
                });
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Session state and stored credentials are cleared before MainPage is swapped, so the new
        /// LoginPage starts without the previous user's data.
        /// </summary>
        public ICommand TapLogout
        {
            get
            {
                return new Command(async () =>
                {
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;

                    IUserPreferences preferences = DependencyService.Get<IUserPreferences>();

                    // Overwrites each stored key, including tokens and saved login credentials,
                    // with null, and resets StopUpdateHealthHistory to false.
                    preferences.PutString("UPDATEFCMMSGISACTIVE", null);
                    preferences.PutString("UPDATEPEDOMETERMSGISACTIVE", null);
                    preferences.PutString("AccessToken", null);
                    preferences.PutString("RefreshToken", null);
                    preferences.PutString("ExpireIn", null);
                    preferences.PutString("SsoId", null);
                    preferences.PutString("SsoSource", null);
                    preferences.PutString("Picture", null);
                    preferences.PutString("Email", null);
                    preferences.PutString("Name", null);
                    preferences.PutString("UserLogin", null);
                    preferences.PutString("UserPassword", null);
                    preferences.PutString("UserUuid", null);
                    preferences.PutBool("StopUpdateHealthHistory", false);

                    // Removes the UpdateMsg subscription registered with the string
                    // "pushNotification" as its subscriber.
                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

                    #region NativeFeatures
                    // The pedometer service, Step messages and local database cleanup are handled
                    // only on Android. Any exception there is swallowed so logout still reaches
                    // the page swap, and the two database calls are not awaited.
                    if (Device.RuntimePlatform == "Android")
                    {
                        try
                        {
                            DependencyService.Get<IPedometer>().StopService();
                            MessagingCenter.Unsubscribe<Step>(this, "Step");
                            App.Database.ClearAttachmentFileListAsync();
                            App.Database.DeleteConfigTableAsync();

                        }
                        catch (Exception)
                        { }
                    } 
                    #endregion

                    try
                    {
                        // Assigning MainPage directly, rather than navigating, drops the entire
                        // navigation stack; an exception here is swallowed.
                        App.Current.MainPage = new LoginPage();
                    }
                    catch (Exception)
                    { }
                });
            }
        }

        /// <summary>
        /// Opens AccountPage only when CheckInternetHelper reports a connection, and otherwise
        /// hands off to its no-connection handling.
        /// </summary>
        public ICommand TapOnImageAndName
        {
            get
            {
                return new Command(async () =>
                {
                    if (CheckInternetHelper.InternetOk())
                    {
                        await _navigationService.NavigateAsync("AccountPage");
                    }
                    else
                    {
                        CheckInternetHelper.NoConnection();
                    }
                });
            }
        }

        /// <summary>
        /// The command parameter is expected to be a SettingItem's Page string, and a non-string
        /// parameter becomes null through the as cast. Only EditPersons requires a connection;
        /// every other page name navigates directly.
        /// </summary>
        public ICommand TapNavigateToPage
        {
            get
            {
                return new Command(async (item) =>
                {
                    var page = item as string;

                    if (page == "EditPersons" && !CheckInternetHelper.InternetOk())
                    {
                        CheckInternetHelper.NoConnection();
                    }
                    else
                    {

                        await _navigationService.NavigateAsync(page);
                    }
                });
            }
        }

        /// <summary>
        /// Ignores its parameter and always opens Invite, the same target as the invite menu item.
        /// </summary>
        public ICommand TapShareCommand
        {
            get
            {
                return new Command(async (item) =>
                {
                    await _navigationService.NavigateAsync($"Invite");
                });
            }
        }

        /// <summary>
        /// Overrides the base back command to go back through this view model's own navigation
        /// service.
        /// </summary>
        public override ICommand TapBack
        {
            get
            {
                return new Command(async (item) =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }
        #endregion

    }
}
