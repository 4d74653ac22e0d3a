/*
 * Shared Prism view-model base that drives a page's header, footer and pop-up stacks and the
 * common navigation buttons. Bindable properties hold visibility flags, margins, colors and image
 * names. ResetScreen returns them to their initial values, and each tap command here calls it
 * before opening its own stack, so at most one of the notification, money, three-dots and
 * middle-button stacks shows at a time. LoadNotifications and DeleteNotification keep
 * ListOfAnotations in step with App.Database, and GetTotalScore attaches the logged-in user's
 * unassigned scoring rows to the current person and writes their total into AmountMoneyText. The
 * person received in OnNavigatedTo is forwarded as the "Person" parameter by several navigation
 * commands, and TapSair clears the session and swaps the main page for the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DalvaRio.Helpers;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvaRio.Utils;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using DalvaRio.Infra;

namespace DalvaRio.Models
{
    /// <summary>
    /// Implements INavigationAware so Prism calls OnNavigatedTo and OnNavigatedFrom on page
    /// changes, and IDestructible so Prism calls Destroy when the page is removed.
    /// </summary>
    public class BaseNavigationViewModel : BindableBase, INavigationAware, IDestructible
    {
        /// <summary>
        /// Set from the "Person" navigation parameter in OnNavigatedTo and null unless set;
        /// AttachmentTap, CalendarTap and CardTap pass it on as their "Person" parameter.
        /// </summary>
        protected Person person;
        /// <summary>
        /// The setter is private, so only the constructor assigns the navigation service.
        /// </summary>
        protected INavigationService navigationService { private set; get; }
        /// <summary>
        /// Busy flag shared by TapToday and TodayTap: set before their navigation starts and
        /// cleared after it finishes, and both commands report CanExecute false while it is true.
        /// </summary>
        private bool _diaryTap = false;
        /// <summary>
        /// Stores the navigation service used by every navigation command; the rest of the state
        /// comes from the field initializers.
        /// </summary>
        public BaseNavigationViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        /// <summary>
        /// Read once when the view model is built: the static profile image if one is set,
        /// otherwise the file name, which Xamarin.Forms converts implicitly to a file image source.
        /// </summary>
        ImageSource _userImage = DalvaRioApplication.UserPerfilImage ?? "DefaultImageProfile.png";

        public ImageSource UserImage
        {
            get
            {
                return _userImage;
            }
            set
            {
                // ImageSource is compared by reference, so assigning the same instance raises no
                // change notification.
                if (_userImage != value)
                {
                    _userImage = value;
                    RaisePropertyChanged(nameof(UserImage));
                }
            }
        }

        /// <summary>
        /// Doubles as the open/closed state of the middle button: "+" means its stack is closed and
        /// "-" that it is open, as read by TapMiddleButton and restored by ResetScreen.
        /// </summary>
        private string _middleBottonText = "+";
        public string MiddleBottonText
        {
            get
            {
                return _middleBottonText;
            }
            set
            {
                SetProperty(ref _middleBottonText, value);
            }
        }

        /// <summary>
        /// Hidden while the middle-button stack is open; ResetScreen sets it back to true.
        /// </summary>
        private bool _footerIconsAreVisible = true;
        public bool FooterIconsAreVisible
        {
            get
            {
                return _footerIconsAreVisible;
            }
            set
            {
                SetProperty(ref _footerIconsAreVisible, value);
            }
        }

        private bool _headerIsVisible = true;
        public bool HeaderIsVisible
        {
            get
            {
                return _headerIsVisible;
            }
            set
            {
                SetProperty(ref _headerIsVisible, value);
            }
        }

        private bool _footerIsVisible = true;
        public bool FooterIsVisible
        {
            get
            {
                return _footerIsVisible;
            }
            set
            {
                SetProperty(ref _footerIsVisible, value);
            }
        }

        private bool _bodyIsVisible = true;
        public bool BodyIsVisible
        {
            get
            {
                return _bodyIsVisible;
            }
            set
            {
                SetProperty(ref _bodyIsVisible, value);
            }
        }

        /// <summary>
        /// This flag and the money, three-dots and middle-button stack flags start false;
        /// ResetScreen sets all four back to false.
        /// </summary>
        private bool _notificationStackIsVisible = false;
        public bool NotificationStackIsVisible
        {
            get
            {
                return _notificationStackIsVisible;
            }
            set
            {
                SetProperty(ref _notificationStackIsVisible, value);
            }
        }

        private bool _moneyStackIsVisible = false;
        public bool MoneyStackIsVisible
        {
            get
            {
                return _moneyStackIsVisible;
            }
            set
            {
                SetProperty(ref _moneyStackIsVisible, value);
            }
        }

        private bool _threeDotsStackIsVisible = false;
        public bool ThreeDotsStackIsVisible
        {
            get
            {
                return _threeDotsStackIsVisible;
            }
            set
            {
                SetProperty(ref _threeDotsStackIsVisible, value);
            }
        }

        /// <summary>
        /// LoadNotifications keeps this and NoNotifications opposite: true/false when at least one
        /// active notification exists, false/true when none.
        /// </summary>
        private bool _hasNotifications = false;
        public bool HasNotifications
        {
            get
            {
                return _hasNotifications;
            }
            set
            {
                SetProperty(ref _hasNotifications, value);
            }
        }

        private bool _middleButtonStackIsVisible = false;
        public bool MiddleButtonStackIsVisible
        {
            get
            {
                return _middleButtonStackIsVisible;
            }
            set
            {
                SetProperty(ref _middleButtonStackIsVisible, value);
            }
        }


        private bool _noNotifications = true;
        public bool NoNotifications
        {
            get
            {
                return _noNotifications;
            }
            set
            {
                SetProperty(ref _noNotifications, value);
            }
        }

        /// <summary>
        /// ResetScreen and the opening of the middle stack both set it to white.
        /// </summary>
        private Color _gridBackgroundColor = Color.White;

        public Color GridBackgroundColor
        {
            get
            {
                return _gridBackgroundColor;
            }
            set
            {
                SetProperty(ref _gridBackgroundColor, value);
            }
        }

        /// <summary>
        /// LoadNotifications switches this to "iconnotification" when active notifications exist
        /// and back to this default when none.
        /// </summary>
        private string _notificationImage = "iconNoNotification";
        public string NotificationImage
        {
            get
            {
                return _notificationImage;
            }
            set
            {
                SetProperty(ref _notificationImage, value);
            }
        }

        /// <summary>
        /// ResetScreen and TapThreeDots both assign this same default name.
        /// </summary>
        private string _threeDotsImage = "menubarra.png";
        public string ThreeDotsImage
        {
            get
            {
                return _threeDotsImage;
            }
            set
            {
                SetProperty(ref _threeDotsImage, value);
            }
        }

        /// <summary>
        /// Footer icon names. HomeTap, DiaryTap, CardTap and TapMiddleButton, and CalendarTap when
        /// a connection exists, set this and the Diary, Calendar and Card names back to their
        /// defaults.
        /// </summary>
        private string _homeImage = "HomeImage";
        public string HomeImage
        {
            get
            {
                return _homeImage;
            }
            set
            {
                SetProperty(ref _homeImage, value);
            }
        }


        private string _diaryImage = "DiaryImage";
        public string DiaryImage
        {
            get
            {
                return _diaryImage;
            }
            set
            {
                SetProperty(ref _diaryImage, value);
            }
        }

        /// <summary>
        /// TapMiddleButton flips this between "PlusImage" and "PlusImageSelected"; the navigation
        /// actions set it back to "PlusImage".
        /// </summary>
        private string _plusImage = "PlusImage";
        public string PlusImage
        {
            get
            {
                return _plusImage;
            }
            set
            {
                SetProperty(ref _plusImage, value);
            }
        }

        private string _calendarImage = "CalendarImage";
        public string CalendarImage
        {
            get
            {
                return _calendarImage;
            }
            set
            {
                SetProperty(ref _calendarImage, value);
            }
        }

        private string _cardImage = "CardImage";
        public string CardImage
        {
            get
            {
                return _cardImage;
            }
            set
            {
                SetProperty(ref _cardImage, value);
            }
        }

        private string _amountDiamondText = "500";
        public string AmountDiamondText
        {
            get
            {
                return _amountDiamondText;
            }
            set
            {
                SetProperty(ref _amountDiamondText, value);
            }
        }

        /// <summary>
        /// Holds the summed TotalScore as text, written by GetTotalScore; starts at "0".
        /// </summary>
        private string _amountMoneyText = "0";
        public string AmountMoneyText
        {
            get
            {
                return _amountMoneyText;
            }
            set
            {
                SetProperty(ref _amountMoneyText, value);
                RaisePropertyChanged(nameof(AmountMoneyText));
            }
        }


        /// <summary>
        /// Thickness(0, 10) means 0 on the left and right and 10 on the top and bottom.
        /// TapNotificationImage and TapMoneyImage zero it while their stacks are open, and
        /// ResetScreen restores it.
        /// </summary>
        private Thickness _firstStickMargin = new Thickness(0, 10);

        public Thickness FirstStickMargin
        {
            get
            {
                return _firstStickMargin;
            }
            set
            {
                SetProperty(ref _firstStickMargin, value);
            }
        }


        /// <summary>
        /// TapMoneyImage and TapThreeDots zero it while their stacks are open; ResetScreen restores
        /// the vertical 10.
        /// </summary>
        private Thickness _secondStickMargin = new Thickness(0, 10);

        public Thickness SecondStickMargin
        {
            get
            {
                return _secondStickMargin;
            }
            set
            {
                SetProperty(ref _secondStickMargin, value);
            }
        }

        /// <summary>
        /// Starts white; ResetScreen and TapNotificationImage also set it to white.
        /// </summary>
        private Color _backgroundNotificationColor = Color.White;

        public Color BackgroundNotificationColor
        {
            get
            {
                return _backgroundNotificationColor;
            }
            set
            {
                SetProperty(ref _backgroundNotificationColor, value);
            }
        }

        private Color _backgroundMoneyColor = Color.White;
        public Color BackgroundMoneyColor
        {
            get
            {
                return _backgroundMoneyColor;
            }
            set
            {
                SetProperty(ref _backgroundMoneyColor, value);
            }
        }

        private Color _backgroundThreeDotsColor = Color.White;
        public Color BackgroundThreeDotsColor
        {
            get
            {
                return _backgroundThreeDotsColor;
            }
            set
            {
                SetProperty(ref _backgroundThreeDotsColor, value);
            }
        }

        /// <summary>
        /// LoadNotifications sets "NotificationActive" when active notifications exist and restores
        /// "NotificationHeader" when none.
        /// </summary>
        private string _mainNotificationIcon = "NotificationHeader";
        public string MainNotificationIcon
        {
            get
            {
                return _mainNotificationIcon;
            }
            set
            {
                SetProperty(ref _mainNotificationIcon, value);
            }
        }

        /// <summary>
        /// LoadNotifications clears and refills this same instance, so a bound list updates through
        /// collection-change events. Replacing it through the setter raises a property change
        /// instead.
        /// </summary>
        private ObservableCollection<NotificationsObject> _listOfAnotations = new ObservableCollection<NotificationsObject>();
        public ObservableCollection<NotificationsObject> ListOfAnotations
        {
            get
            {
                return _listOfAnotations;
            }
            set
            {
                _listOfAnotations = value;
                RaisePropertyChanged(nameof(ListOfAnotations));
            }
        }




        #region DiarySubMethods
        /// <summary>
        /// Maps an English diary type to its Portuguese label, ignoring case because the input is
        /// lowered first. Unknown types give an empty string, and a null type throws at ToLower.
        /// Example: "HeartRate" becomes "heartrate" and returns "Frequência Cardíaca".
        /// </summary>
        protected string TranslateDiary(string type)
        {
            switch (type.ToLower())
            {
                case "water":
                    return "Água";
                case "weight":
                    return "Peso";
                // Two spellings map to the same label, so BackTranslateDiary turns both into
                // "PhysicalExercises".
                case "physicalexercises":
                    return "Exercícios Físicos";
                case "physicalactivitie":
                    return "Exercícios Físicos";
                case "glucose":
                    return "Glicose";
                case "systolic":
                    return "Sistólica";
                case "diastolic":
                    return "Diastólica";
                case "sleep":
                    return "Sono";
                case "temperature":
                    return "Temperatura";
                case "heartrate":
                    return "Frequência Cardíaca";
                case "steps":
                    return "Passos";
                // The English word is returned unchanged; BackTranslateDiary has a matching
                // "Distance" case, so it round-trips.
                case "distance":
                    return "Distance";
                case "bloodpressure":
                    return "Pressão";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Inverse of TranslateDiary, but matching is exact and case-sensitive and the results use
        /// PascalCase. Example: TranslateDiary("water") gives "Água", and
        /// BackTranslateDiary("Água") gives "Water". Unknown or differently cased labels, and null,
        /// fall to the default and return an empty string.
        /// </summary>
        protected string BackTranslateDiary(string type)
        {
            switch (type)
            {
                case "Água":
                    return "Water";
                case "Peso":
                    return "Weight";
                case "Exercícios Físicos":
                    return "PhysicalExercises";
                case "Glicose":
                    return "Glucose";
                case "Sistólica":
                    return "Systolic";
                case "Diastólica":
                    return "Diastolic";
                case "Sono":
                    return "Sleep";
                case "Temperatura":
                    return "Temperature";
                case "Frequência Cardíaca":
                    return "HeartRate";
                case "Passos":
                    return "Steps";
                case "Distance":
                    return "Distance";
                case "Pressão":
                    return "BloodPressure";
                default:
                    return "";
            }
        }
        #endregion

        /// <summary>
        /// Only the top is set, at 20; the left, right and bottom are zero.
        /// </summary>
        private Thickness _customTopPadding = new Thickness(0, 20, 0, 0);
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
        /// Thickness(0, 5) gives 5 on the top and bottom and none on the sides.
        /// </summary>
        private Thickness _customBottomPadding = new Thickness(0, 5);
        public Thickness CustomBottomPadding
        {
            get
            {
                return _customBottomPadding;
            }
            set
            {
                if (_customBottomPadding != value)
                {
                    _customBottomPadding = value;
                    RaisePropertyChanged(nameof(CustomBottomPadding));
                }
            }
        }

        #region Notification
        /// <summary>
        /// Rebuilds ListOfAnotations from the active notifications in App.Database and sets the
        /// header icons and the HasNotifications/NoNotifications pair to match. The list is cleared
        /// before the await, so it stays empty until the query returns.
        /// </summary>
        public async System.Threading.Tasks.Task LoadNotifications()
        {
            ListOfAnotations.Clear();
            var notifications = await App.Database.GetListOfNotificationsActiveAsync();
            foreach (var item in notifications)
            {
                // These icon and flag values are the same for every item, so they are rewritten
                // once per notification; one notification or many gives the same result.
                NotificationImage = "iconnotification";
                MainNotificationIcon = "NotificationActive";
                // Each entry's command passes its Execute parameter to DeleteNotification, so the
                // view must supply the NotificationsObject itself as the command parameter.
                ListOfAnotations.Add(new NotificationsObject()
                {
                    NotificationValue = item.NotificationValue,
                    RemoveMessage = new Command(e => { DeleteNotification(e); }),

                });
                HasNotifications = true;
                NoNotifications = false;
            }
            // With zero items the loop did nothing, so this branch alone restores the default
            // icons and flags.
            if (!notifications.Any())
            {
                NotificationImage = "iconNoNotification";
                MainNotificationIcon = "NotificationHeader";
                NoNotifications = true;
                HasNotifications = false;
            }
        }

        /// <summary>
        /// Runs as async void, so the Command lambda starts it without awaiting. The parameter is
        /// cast with as, so anything other than a NotificationsObject becomes null and the
        /// NotificationValue read throws. The notification is looked up by its value, deleted by id
        /// if found, and the list is reloaded either way so the view matches the database.
        /// </summary>
        public async void DeleteNotification(object e)
        {
            NotificationsObject notificationObject = e as NotificationsObject;
            Notifications notification = await App.Database.GetNotificationByValueAsync(notificationObject.NotificationValue);
            if (notification != null)
                await App.Database.DeleteNotificationByIdAsync(notification.Id);
            await LoadNotifications();
        }
        #endregion

        #region Calendar
        /// <summary>
        /// Maps a search choice to a page: 1 to LocationSelectPage, 2 to SearchClinicsPage and 3 to
        /// LastSchedulesPage, each receiving the number as "SelectedSearch". Any other value
        /// navigates nowhere and leaves PlusImage unchanged. NavigateAsync is not awaited, so
        /// PlusImage is reset as soon as navigation starts.
        /// </summary>
        public void GoToLocationSelect(int selectedSearch)
        {
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("SelectedSearch", selectedSearch);
            switch (selectedSearch)
            {
                case 1:
                    navigationService.NavigateAsync("LocationSelectPage", navigationParameters);
                    PlusImage = "PlusImage";
                    break;
                case 2:
                    navigationService.NavigateAsync("SearchClinicsPage", navigationParameters);
                    PlusImage = "PlusImage";
                    break;
                case 3:
                    navigationService.NavigateAsync("LastSchedulesPage", navigationParameters);
                    PlusImage = "PlusImage";
                    break;
            }
        }
        #endregion

        #region Credits

        /// <summary>
        /// First gives the current person's uuid to the logged-in user's AnaliticalScoring and
        /// Scoring rows that have none, saving each row. It then sums TotalScore over the person's
        /// AnaliticalScoring rows. Example: rows of 10, 25 and 5 give "40". Any exception, such as
        /// a null LoginUserInfo or People, is caught and leaves AmountMoneyText as it was, while
        /// rows already saved stay updated.
        /// </summary>
        public async System.Threading.Tasks.Task GetTotalScore()
        {
            try
            {
                List<AnaliticalScoring> anaList = await App.Database.GetListOfAnaliticalScoringWithoutPersonUuidAsync();
                foreach (var item in anaList)
                {
                    // Rows of other users are left untouched; the person's uuid is stored in its
                    // string form.
                    if (item.UserUuid == DalvaRioApplication.LoginUserInfo.Uuid)
                    {
                        item.PersonUuid = DalvaRioApplication.People.UuidPerson.ToString();
                        await App.Database.UpdateObjectAsync(item);
                    }
                }

                List<Scoring> anaScoringList = await App.Database.GetScoreAsyncByScoreWhitoutPersonUuidAsync();

                foreach (var item in anaScoringList)
                {
                    if (item.UserUuid == DalvaRioApplication.LoginUserInfo.Uuid)
                    {
                        item.PersonUuid = DalvaRioApplication.People.UuidPerson.ToString();
                        await App.Database.UpdateObjectAsync(item);
                    }
                }

                List<AnaliticalScoring> anaDbSum = await App.Database.GetAnaliticalScoringAsyncByPersonUuid(DalvaRioApplication.People.UuidPerson.ToString());
                // The sum over an empty list is 0, so a person without rows shows "0".
                AmountMoneyText = anaDbSum.Sum(arg => arg.TotalScore).ToString();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        /// <summary>
        /// Prism calls this when the page is destroyed; all it does is request a full garbage
        /// collection.
        /// </summary>
        public void Destroy()
        {
            System.GC.Collect();
        }

        /// <summary>
        /// Closes any open stack when leaving the page, so the page comes back with the default
        /// layout; overrides need to call the base to keep this.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            ResetScreen();
        }
        
        /// <summary>
        /// Restores the layout properties to their field defaults and closes every stack. It leaves
        /// HomeImage, DiaryImage, CalendarImage, CardImage, PlusImage, the notification list and
        /// the amount texts as they are.
        /// </summary>
        public void ResetScreen()
        {
            MiddleBottonText = "+";
            MiddleButtonStackIsVisible = false;
            NotificationStackIsVisible = false;
            MoneyStackIsVisible = false;
            ThreeDotsStackIsVisible = false;
            SecondStickMargin = new Thickness(0, 10);
            FirstStickMargin = new Thickness(0, 10);
            BackgroundMoneyColor = Color.White;
            BackgroundNotificationColor = Color.White;
            BackgroundThreeDotsColor = Color.White;
            GridBackgroundColor = Color.White;
            FooterIconsAreVisible = true;
            HeaderIsVisible = true;
            FooterIsVisible = true;
            BodyIsVisible = true;
            ThreeDotsImage = "menubarra.png";
        }

        #region Schedule
        /// <summary>
        /// Loads the profile picture from stored bytes named "perfilUsuario" plus the user's uuid,
        /// but only when UserImage is null and a login token exists. LoginUserInfo is read only
        /// after the token check passes. The stream factory makes a new MemoryStream on every call,
        /// so the source can be loaded more than once from the same bytes.
        /// </summary>
        public void SetUserImage()
        {
            if (UserImage == null && DalvaRioApplication.AccessTokenToLogin != null
                                && DalvaRioApplication.LoginUserInfo.Uuid != null)
            {
                var img = new Images();
                var imageStream = img.GetByteArrayImageByName("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid);
                UserImage = ImageSource.FromStream(() => new System.IO.MemoryStream(imageStream));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Every command property in this class builds a new Command on each read. This one runs
        /// TapMiddleButton first, which toggles the middle stack, and then shows an action sheet
        /// whose three choices call GoToLocationSelect with 1, 2 or 3; Cancel only closes the
        /// sheet. Unlike TapScheduling, it has no connection check and no PlusImage reset.
        /// </summary>
        public ICommand ScheduleTap
        {
            get
            {
                return new Command(() => {
                    TapMiddleButton.Execute(null);
                    var actionConfig = new ActionSheetConfig();
                    actionConfig.Title = "Como deseja fazer sua Busca?";
                    actionConfig.Add("Especialidade", async () =>
                    {

                        GoToLocationSelect(1);

                    });
                    actionConfig.Add("Nome especialista", async () =>
                    {

                        GoToLocationSelect(2);
                    });
                    actionConfig.Add("Últimos agendamentos", async () =>
                    {

                        GoToLocationSelect(3);
                    });
                    actionConfig.SetCancel("Cancelar");
                    // ActionSheet shows the sheet and returns; the chosen action runs later, when
                    // the user taps it.
                    UserDialogs.Instance.ActionSheet(actionConfig);

                });
            }
        }

        /// <summary>
        /// Pushes the platform's diary page, DiaryPageIOS on iOS and DiaryPage elsewhere, with
        /// _diaryTap held true meanwhile. Unlike TodayTap, it pushes without checking the current
        /// stack.
        /// </summary>
        public virtual ICommand TapToday
        {
            get
            {
                return new Command(async () =>
                {
                    _diaryTap = true;
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await navigationService.NavigateAsync("DiaryPageIOS");
                    }
                    else
                    {
                        await navigationService.NavigateAsync("DiaryPage");
                    }
                    _diaryTap = false;
                }, () => !_diaryTap);
            }
        }

        /// <summary>
        /// Pops one page from the Prism navigation stack.
        /// </summary>
        public virtual ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.GoBackAsync();
                });
            }
        }

        /// <summary>
        /// Returns to the first page of the navigation stack.
        /// </summary>
        public virtual ICommand TapBackToHomePage
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.GoBackToRootAsync();
                });
            }
        }

        /// <summary>
        /// Resets all five footer icon names before going back to the root page.
        /// </summary>
        public virtual ICommand HomeTap
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("Person", person);
                    HomeImage = "HomeImage";
                    DiaryImage = "DiaryImage";
                    CalendarImage = "CalendarImage";
                    CardImage = "CardImage";
                    PlusImage = "PlusImage";
                    await navigationService.GoBackToRootAsync();

                });
            }
        }

        /// <summary>
        /// Same icon reset as HomeTap, then pushes the platform's diary page; it does not use
        /// _diaryTap, so it has no busy guard.
        /// </summary>
        public virtual ICommand DiaryTap
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("Person", person);
                    HomeImage = "HomeImage";
                    DiaryImage = "DiaryImage";
                    CalendarImage = "CalendarImage";
                    CardImage = "CardImage";
                    PlusImage = "PlusImage";
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await navigationService.NavigateAsync("DiaryPageIOS");
                    }
                    else
                    {
                        await navigationService.NavigateAsync("DiaryPage");
                    }
                });
            }
        }

        /// <summary>
        /// Pushes SettingsPage; TapMinhaConta does the same.
        /// </summary>
        public virtual ICommand TapSettings
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("SettingsPage");
                });
            }
        }


        /// <summary>
        /// Goes to AttachmentPage with the current person only when CheckInternetHelper reports a
        /// connection; otherwise NoConnection runs and nothing else changes. PlusImage is reset
        /// after the navigation completes.
        /// </summary>
        public virtual ICommand AttachmentTap
        {
            get
            {
                return new Command(async () =>
                {
                    if (CheckInternetHelper.InternetOk())
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("Person", person);
                        await navigationService.NavigateAsync("AttachmentPage", navigationParameters);

                        PlusImage = "PlusImage";
                    }
                    else
                    {
                        CheckInternetHelper.NoConnection();
                    }

                });
            }
        }

        /// <summary>
        /// Same action sheet as ScheduleTap, but only when a connection exists. PlusImage is reset
        /// in both cases, right after the sheet is shown rather than after a choice.
        /// </summary>
        public ICommand TapScheduling
        {
            get
            {
                return new Command(() =>
                {
                    if (CheckInternetHelper.InternetOk())
                    {
                        TapMiddleButton.Execute(null);
                        var actionConfig = new ActionSheetConfig();
                        actionConfig.Title = "Como deseja fazer sua Busca?";
                        actionConfig.Add("Especialidade", async () =>
                        {

                            GoToLocationSelect(1);

                        });
                        actionConfig.Add("Nome especialista", async () =>
                        {

                            GoToLocationSelect(2);
                        });
                        actionConfig.Add("Últimos agendamentos", async () =>
                        {

                            GoToLocationSelect(3);
                        });
                        actionConfig.SetCancel("Cancelar");
                        UserDialogs.Instance.ActionSheet(actionConfig);
                    }
                    else
                    {
                        CheckInternetHelper.NoConnection();
                    }

                    PlusImage = "PlusImage";
                });
            }
        }

        /// <summary>
        /// Navigates to CalendarPage with the person only when a connection exists; the icon names
        /// are reset only in that case.
        /// </summary>
        public virtual ICommand CalendarTap
        {
            get
            {
                return new Command(async () =>
                {
                    if (CheckInternetHelper.InternetOk())
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        navigationParameters.Add("Person", person);
                        HomeImage = "HomeImage";
                        DiaryImage = "DiaryImage";
                        CalendarImage = "CalendarImage";
                        CardImage = "CardImage";
                        PlusImage = "PlusImage";
                        await navigationService.NavigateAsync("CalendarPage", navigationParameters);
                    }
                    else
                    {
                        CheckInternetHelper.NoConnection();
                    }
                });
            }
        }

        /// <summary>
        /// Navigates to CardPage with the person, with no connection check.
        /// </summary>
        public virtual ICommand CardTap
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("Person", person);
                    HomeImage = "HomeImage";
                    DiaryImage = "DiaryImage";
                    CalendarImage = "CalendarImage";
                    CardImage = "CardImage";
                    PlusImage = "PlusImage";
                    await navigationService.NavigateAsync("CardPage", navigationParameters);

                });
            }
        }

        /// <summary>
        /// Uses MiddleBottonText as its state. When it is "+", ResetScreen runs first because it
        /// hides the middle stack and sets "+", which would undo the opening if it ran later; then
        /// the stack is shown, the footer icons are hidden and the text becomes "-". When it is
        /// "-", the icons are reset and ResetScreen closes the stack and restores "+". In both
        /// branches PlusImage flips by its own current value, not by the text.
        /// </summary>
        public virtual ICommand TapMiddleButton
        {
            get
            {
                return new Command(() =>
                {
                    if (MiddleBottonText == "+")
                    {
                        ResetScreen();
                        MiddleButtonStackIsVisible = true;
                        FooterIconsAreVisible = false;
                        MiddleBottonText = "-";
                        GridBackgroundColor = Color.White;
                        if (PlusImage == "PlusImageSelected")
                        {
                            PlusImage = "PlusImage";
                        }
                        else
                        {
                            PlusImage = "PlusImageSelected";
                        }
                        HomeImage = "HomeImage";
                        DiaryImage = "DiaryImage";
                        CalendarImage = "CalendarImage";
                        CardImage = "CardImage";
                    }
                    else
                    {
                        if (PlusImage == "PlusImageSelected")
                        {
                            PlusImage = "PlusImage";
                        }
                        else
                        {
                            PlusImage = "PlusImageSelected";
                        }
                        HomeImage = "HomeImage";
                        DiaryImage = "DiaryImage";
                        CalendarImage = "CalendarImage";
                        CardImage = "CardImage";
                        ResetScreen();
                    }


                });
            }
        }

        /// <summary>
        /// Toggles the notification stack. Closing resets the screen and sends "StackResize2".
        /// Opening queues the reset, the reload and the display on the main thread and sends
        /// "StackResize" at once. The stack becomes visible only after LoadNotifications finishes,
        /// so it opens already filled.
        /// </summary>
        public virtual ICommand TapNotificationImage
        {
            get
            {

                return new Command(() =>
                {
                    if (NotificationStackIsVisible)
                    {
                        ResetScreen();
                        // The MessagingCenter sender is the string "stackResize", so subscribers
                        // must register with sender type string to receive this message.
                        MessagingCenter.Send<string>("stackResize", "StackResize2");
                    }
                    else
                    {
                        // BeginInvokeOnMainThread queues this block, so the "StackResize" message
                        // below goes out before the stack appears.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ResetScreen();
                            await LoadNotifications();
                            NotificationStackIsVisible = true;
                            FirstStickMargin = new Thickness(0, 0);
                            BackgroundNotificationColor = Color.White;

                        });
                        MessagingCenter.Send<string>("stackResize", "StackResize");
                    }

                });
            }
        }

        /// <summary>
        /// Same open/close pattern as TapNotificationImage without loading data; opening zeroes
        /// both stick margins instead of only the first.
        /// </summary>
        public virtual ICommand TapMoneyImage
        {
            get
            {

                return new Command(() =>
                {
                    if (MoneyStackIsVisible)
                    {
                        ResetScreen();
                        MessagingCenter.Send<string>("stackResize", "StackResize2");
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ResetScreen();
                            FirstStickMargin = new Thickness(0, 0);
                            SecondStickMargin = new Thickness(0, 0);
                            MoneyStackIsVisible = true;
                            BackgroundMoneyColor = Color.White;
                        });
                        MessagingCenter.Send<string>("stackResize", "StackResize");
                    }


                });
            }
        }

        /// <summary>
        /// Toggles the three-dots stack at once and, unlike the notification and money commands,
        /// sends no resize message; opening zeroes only SecondStickMargin.
        /// </summary>
        public virtual ICommand TapThreeDots
        {
            get
            {

                return new Command(() =>
                {
                    if (ThreeDotsStackIsVisible)
                    {
                        ResetScreen();
                    }
                    else
                    {
                        ResetScreen();


                        SecondStickMargin = new Thickness(0, 0);
                        BackgroundThreeDotsColor = Color.White;
                        ThreeDotsStackIsVisible = true;
                        ThreeDotsImage = "menubarra.png";
                    }

                });
            }
        }

        /// <summary>
        /// Same navigation as TapSettings.
        /// </summary>
        public virtual ICommand TapMinhaConta
        {
            get
            {

                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("SettingsPage");
                });
            }
        }

        /// <summary>
        /// Logs out. It clears the static session fields, writes null over the stored preference
        /// keys, sets StopUpdateHealthHistory to false and then replaces MainPage with a new
        /// LoginPage, which drops the current navigation stack. With AccessTokenToLogin null,
        /// SetUserImage skips loading until a new login sets it.
        /// </summary>
        public virtual ICommand TapSair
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
                    var userPreferences = DependencyService.Get<IUserPreferences>();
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
                    // Removes the "UpdateMsg" subscription registered with the string
                    // "pushNotification" as subscriber; this runs on every platform.
                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");
                    // Android only: stops the pedometer service, drops this view model's Step
                    // subscription and clears the attachment list and config table. The two
                    // database calls are started without awaiting, and an exception thrown here is
                    // caught, so the switch to the login page still runs.
                    if (Device.RuntimePlatform == "Android")
                    {
                        try
                        {
                            DependencyService.Get<IPedometer>().StopService();

                            MessagingCenter.Unsubscribe<Step>(this, "Step");
                            App.Database.ClearAttachmentFileListAsync();
                            App.Database.DeleteConfigTableAsync();
                        }
                        catch (Exception e)
                        {
                            
                        }
                    }
                    // An exception while building or setting the login page is caught, and the
                    // session stays cleared.
                    try
                    {
                        Xamarin.Forms.Application.Current.MainPage = new Views.LoginPage();
                   
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Diary navigation that inspects the current stack so it does not pile up copies of the
        /// diary page. _diaryTap is cleared after the try/catch, so it is reset even when
        /// navigation throws.
        /// </summary>
        public virtual ICommand TodayTap
        {
            get
            {
                return new Command(async () =>
                {
                     _diaryTap = true;                                      
                    try
                    {
                        // iOS: push DiaryPageIOS if it is not in the navigation path. If it is in
                        // the path but not on top, the relative "../" URI replaces the top page
                        // with a new one. If it is already on top, nothing happens.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            if (!navigationService.GetNavigationUriPath().Contains("DiaryPageIOS"))
                            {
                                await navigationService.NavigateAsync("DiaryPageIOS");
                            }
                            else if (!((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().ToString().Contains("DiaryPageIOS"))
                            {
                                await navigationService.NavigateAsync("../DiaryPageIOS");
                            }
                        }
                        else
                        {
                            // Other platforms: push if DiaryPage is absent from the path. If the
                            // page below the top is DiaryPage, go back to it; otherwise, if the
                            // top is not DiaryPage, replace the top with a new one. Names are the
                            // text after the last dot of each page's ToString(). Example: [A,
                            // DiaryPage, B] goes back to DiaryPage, and [A, DiaryPage, B, C]
                            // becomes [A, DiaryPage, B, DiaryPage]. With a single page on the
                            // stack, index Count - 2 is -1, the exception is caught and nothing
                            // navigates.
                            if (!navigationService.GetNavigationUriPath().Contains("DiaryPage"))
                            {
                                await navigationService.NavigateAsync("DiaryPage");
                            }
                            else if (((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack[((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.Count - 2].ToString().Split('.').LastOrDefault().ToString() == "DiaryPage")
                            {
                                await navigationService.GoBackAsync();
                            }                       
                            else if (((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().ToString().Split('.').LastOrDefault().ToString() != "DiaryPage")
                            {
                                await navigationService.NavigateAsync("../DiaryPage");
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    _diaryTap = false;

                  
                }, () => !_diaryTap);
            }
        }

        /// <summary>
        /// Same three-step stack check as the non-iOS branch of TodayTap, run on every platform for
        /// ConsiergeAndDiaryPage. The last check looks for the name inside the top page's full
        /// ToString() text, and no busy flag is used.
        /// </summary>
        public virtual ICommand InformationTap
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (!navigationService.GetNavigationUriPath().Contains("ConsiergeAndDiaryPage"))
                        {
                            await navigationService.NavigateAsync("ConsiergeAndDiaryPage");
                            return;
                        }
                        else if (((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack[((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.Count - 2].ToString().Split('.').LastOrDefault().ToString() == "ConsiergeAndDiaryPage")
                        {
                            await navigationService.GoBackAsync();
                            return;
                        }
                        else if (!((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().ToString().Contains("ConsiergeAndDiaryPage"))
                        {
                            await navigationService.NavigateAsync("../ConsiergeAndDiaryPage");
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Same stack logic as InformationTap, for TimelineNewPage.
        /// </summary>
        public virtual ICommand TimelineTap
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (!navigationService.GetNavigationUriPath().Contains("TimelineNewPage"))
                        {
                            await navigationService.NavigateAsync("TimelineNewPage");
                            return;
                        }
                        else if (((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack[((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.Count - 2].ToString().Split('.').LastOrDefault().ToString() == "TimelineNewPage")
                        {
                            await navigationService.GoBackAsync();
                            return;
                        }
                        else if (!((NavigableElement)Xamarin.Forms.Application.Current.MainPage).Navigation.NavigationStack.LastOrDefault().ToString().Contains("TimelineNewPage"))
                        {
                            await navigationService.NavigateAsync("../TimelineNewPage");
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// When a "Person" parameter is present, it replaces the stored person and supplies
        /// UserImage if that person has one. A value that is not a Person sets person to null and
        /// leaves the image alone. Without the parameter, SetUserImage loads the stored picture
        /// only if UserImage is null.
        /// </summary>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {
                person = parameters["Person"] as Person;
                if (person != null)
                {
                    if (person.UserImage != null)
                    {
                        UserImage = person.UserImage;
                    }
                }
            }
            else
            {
                SetUserImage();
            }

        }

        /// <summary>
        /// Empty here; subclasses can override it to act before navigation to the page completes.
        /// </summary>
        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
