/*
 * Drives the sync settings page: two pickers for which networks may be used and how often to back
 * up, a status line for the last sync, and a button to sync now. The constructor builds picker
 * labels from the NetworkOptions and PeriodOptions enums and starts CheckSyncLabel. CheckSyncLabel
 * loads the person's stored ConfigConnectionTable to set the picker indices and status colours.
 * ChangeNetwork and ChangePeriod write picker changes back to that same record. SyncAll runs a
 * platform sync only when the current connection profiles match the stored network option, then
 * saves the result and publishes it under "SyncOk".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using static DalvaRio.Utils.Enums;
using Prism.Navigation;
using Frequency = DalvaRio.Utils.Enums.PeriodOptions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class OptionPageViewModel : BaseNavigationViewModel
    {
        private string _title = "Configurações";
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        /// <summary>
        /// Read once at construction; after that only CheckSyncLabel's syncing case and SyncAll
        /// change it, and both set it to false.
        /// </summary>
        private bool _showButton = !DalvaRioApplication.IsSync;
                               
        private List<string> _listNetworkOptions;
        private List<string> _listPeriodOptions;
        private int _networkItemSelected = -1;
        private string _textSync;
        private string _lastSyncDate;
        private bool _showErrorMessage;
        private string _errorMessage;
        private int _periodItemSelected = -1;
        private Color _dateColor;
        private Color _colorButtonSync;
        public INavigationService _navigationService { get; private set; }

        public OptionPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            ListNetworkOptions = new List<string>();
            // Enum.GetValues returns members ordered by their underlying values, so the label
            // order follows the enum values rather than declaration order.
            foreach (var item in Enum.GetValues(typeof(NetworkOptions)))
            {
                ListNetworkOptions.Add(ChangeNetworkEnumName((NetworkOptions)item));
            }

            ListPeriodOptions = new List<string>();
            foreach (var item in Enum.GetValues(typeof(PeriodOptions)))
            {
                ListPeriodOptions.Add(ChangePeriodEnumName((PeriodOptions)item));
            }

            // Not awaited, so the labels fill in only when the database read completes. The pickers
            // stay at -1 until then, so their handlers write back only the stored choice.
            CheckSyncLabel();
            // TapBack reads this property, which is assigned only after CheckSyncLabel has
            // started.
            _navigationService = navigationService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        /// <summary>
        /// Any value outside the three named members gets an empty label.
        /// </summary>
        private string ChangeNetworkEnumName(NetworkOptions genericEnum)
        {
            switch (genericEnum)
            {
                case NetworkOptions.WiFiOnly: return "Somente Wi-Fi";
                case NetworkOptions.WifiAndPhone: return "Wi-Fi ou Celular";
                case NetworkOptions.PhoneOnly: return "Somente Celular";
                default: return "";
            }
        }

        /// <summary>
        /// Same shape as the network labels; an unknown value gives an empty string.
        /// </summary>
        private string ChangePeriodEnumName(PeriodOptions genericEnum)
        {
            switch (genericEnum)
            {
                case PeriodOptions.Daily: return "Diário";
                case PeriodOptions.Weekly: return "Semanal";
                case PeriodOptions.Monthly: return "Mensal";
                default: return "";
            }
        }

        public List<string> ListNetworkOptions
        {
            get => _listNetworkOptions;
            set => SetProperty(ref _listNetworkOptions, value);
        }
        public List<string> ListPeriodOptions
        {
            get => _listPeriodOptions;
            set => SetProperty(ref _listPeriodOptions, value);
        }

        public int NetworkItemSelected
        {
            get => _networkItemSelected;
            set => SetProperty(ref _networkItemSelected, value);
        }

        public bool ShowButton
        {
            get { return _showButton; }
            set { SetProperty(ref _showButton, value); }
        }

        public string TextSync
        {
            get => _textSync;
            set => SetProperty(ref _textSync, value);
        }

        public string LastSyncDate
        {
            get => _lastSyncDate;
            set => SetProperty(ref _lastSyncDate, value);
        }

        public bool ShowErrorMessage
        {
            get => _showErrorMessage; 
            set => SetProperty(ref _showErrorMessage, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public int PeriodItemSelected
        {
            get => _periodItemSelected;
            set => SetProperty(ref _periodItemSelected, value);
        }
        public Color DateColor
        {
            get => _dateColor; 
            set => SetProperty(ref _dateColor, value);
        }

        public Color ColorButtonSync
        {
            get => _colorButtonSync;
            set => SetProperty(ref _colorButtonSync, value);
        }

        /// <summary>
        /// Reads the config keyed by the person's Uuid as a string. With no stored record nothing
        /// changes, and any exception is written to the console and swallowed.
        /// </summary>
        public async Task CheckSyncLabel()
        {
            try
            {
                var syncConfig = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                if (syncConfig !=  null)
                {
                    // The period is stored as an enum value and mapped to a picker index, while
                    // the network option is stored as the picker index itself, which ChangeNetwork
                    // writes back unchanged.
                    PeriodItemSelected = ConvertEnumToIndex(syncConfig.BackupOptions);
                    NetworkItemSelected = syncConfig.NetworkOptions;

                    // While a sync is running, the page shows a grey busy state and hides the
                    // button, and the last-sync details are not shown.
                    if (DalvaRioApplication.IsSync)
                    {
                        LastSyncDate = "Sincronizando";
                        DateColor = Color.Gray;
                        ColorButtonSync = Color.Gray;
                        TextSync = "...";
                        ShowButton = false;
                        return;
                    }

                    // Any recorded status other than NeverUsed means a sync was attempted, so the
                    // date and its colour come from ChangeDateColor; NeverUsed shows "Nunca"
                    // instead.
                    if (syncConfig.Error != (int)SyncStatus.NeverUsed)
                    {
                        ChangeDateColor(syncConfig);
                        ColorButtonSync = Color.FromHex("#24b5a0");
                        TextSync = "SINCRONIZAR AGORA";
                        return;
                    }
                    LastSyncDate = "Nunca";
                    DateColor = Color.Gray;
                    ColorButtonSync = Color.FromHex("#24b5a0");
                    TextSync = "SINCRONIZAR AGORA";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Daily maps to 0, Weekly to 1, and every other stored value to 2.
        /// </summary>
        private int ConvertEnumToIndex(int i)
        {
            if (i == (int)Frequency.Daily) return 0;
            else if (i == (int)Frequency.Weekly) return 1;
            else return 2;
        }

        /// <summary>
        /// Reverses ConvertEnumToIndex; any index other than 0 or 1, including -1, maps to Monthly.
        /// </summary>
        private int ReverseItemToEnum(int i)
        {
            if (i == 0) return (int)Frequency.Daily;
            else if (i == 1) return (int)Frequency.Weekly;
            else return (int)Frequency.Monthly;
        }

        /// <summary>
        /// Reads the record again before writing, so only NetworkOptions changes; without a stored
        /// record the choice is dropped.
        /// </summary>
        public async Task ChangeNetwork(int index)
        {
            var syncConfig = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());
            if (syncConfig != null)
            {
                syncConfig.NetworkOptions = index;
                await App.Database.UpdateConnectionAsync(syncConfig);
            }
        }

        public async Task ChangePeriod(int index)
        {
            var syncConfig = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());
            if (syncConfig != null)
            {
                // Turns the index back into an enum value; for example, index 1 is stored as
                // Weekly's value.
                syncConfig.BackupOptions = ReverseItemToEnum(index);
                await App.Database.UpdateConnectionAsync(syncConfig);
            }
        }

        /// <summary>
        /// Sets the last-sync text from LastSync, then picks red with a message for the three
        /// failure codes and green for any other code.
        /// </summary>
        public void ChangeDateColor(ConfigConnectionTable syncConfig)
        {
            LastSyncDate = syncConfig.LastSync.ToString("dd/MM/yyy : HH:mm");

            if (syncConfig.Error == (int)SyncStatus.Failed || syncConfig.Error == (int)SyncStatus.SendFailed ||
                syncConfig.Error == (int)SyncStatus.ReceiveFailed)
            {
                ShowErrorMessage = true;
                // Exactly one of these branches applies, since the outer check already limits
                // Error to these three codes.
                if (syncConfig.Error == (int)SyncStatus.Failed) ErrorMessage =
                    "Falha na sincronização";
                else if (syncConfig.Error == (int)SyncStatus.SendFailed) ErrorMessage =
                    "Falha no envio";
                else if (syncConfig.Error == (int)SyncStatus.ReceiveFailed) ErrorMessage =
                    "Falha no recebimento";
                DateColor = Color.Red;
                return;
            }
            DateColor = Color.Green;
        }

        #region Command

        public override ICommand TapBack => new Command(async (item) =>
        {
            await _navigationService.GoBackAsync();
        });

        /// <summary>
        /// Checks for internet, then compares the stored network option with the live connection
        /// profiles before syncing; a missing config record makes the command do nothing.
        /// </summary>
        public ICommand SyncAll => new Command(async () =>
        {
            if (InternetInfo.HasInternet())
            {
                var profiles = Connectivity.ConnectionProfiles;
                var configsync = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());
                if (configsync != null)
                {
                    // && binds tighter than ||, so this accepts Wi-Fi or cellular under
                    // WifiAndPhone, Wi-Fi under WiFiOnly, or cellular under PhoneOnly. For
                    // example, cellular alone with WiFiOnly falls through to the alert.
                    if ((profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) || profiles.Contains(ConnectionProfile.Cellular)) && configsync.NetworkOptions == (int)NetworkOptions.WifiAndPhone
                    || ((profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) && configsync.NetworkOptions == (int)NetworkOptions.WiFiOnly)
                    || (profiles.Contains(Xamarin.Essentials.ConnectionProfile.Cellular) && configsync.NetworkOptions == (int)NetworkOptions.PhoneOnly)))
                    {
                        // The busy state is set before the awaited sync, and this command does not
                        // restore the button or labels afterwards.
                        ErrorMessage = "";
                        ShowButton = false;
                        LastSyncDate = "Sincronizando";
                        TextSync = "...";
                        DateColor = Color.Gray;
                        ColorButtonSync = Color.Gray;

                        // Only Android and iOS run a sync in this command.
                        if (Device.RuntimePlatform == "Android")
                        {
                            // The service is started before the sync. The result of the
                            // DiaryPageViewModel's SyncAll(true) is cast to int and saved as Error
                            // with the current time, and the updated record is then published
                            // under "SyncOk".
                            DiaryPageViewModel diaryPageViewModel = new DiaryPageViewModel(navigationService);
                            DependencyService.Get<IServiceSync>().StartService();

                            configsync.Error = (int)await diaryPageViewModel.SyncAll(true);
                            configsync.LastSync = DateTime.Now;
                            await App.Database.UpdateConnectionAsync(configsync);
                            MessagingCenter.Send(configsync, "SyncOk");
                        }
                        else if (Device.RuntimePlatform == "iOS")
                        {
                            // On iOS the platform service returns the status code directly, and
                            // the service is stopped only after the result is saved and published.
                            configsync.Error = await DependencyService.Get<IServiceSyncIOS>().SyncIOS();
                            configsync.LastSync = DateTime.Now;
                            await App.Database.UpdateConnectionAsync(configsync);
                            MessagingCenter.Send(configsync, "SyncOk");
                            await DependencyService.Get<IServiceSyncIOS>().StopService();
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Por favor, verifique a configuração de sincronização!", "Configuração", "OK");
                    }
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
            }
        });

        /// <summary>
        /// Uses the same network rule as SyncAll but has no internet check, no busy labels and
        /// stores no error code; only LastSync is updated. It expects a stored config for the
        /// person.
        /// </summary>
        public async Task ConfigSyncAndroid()
        {
            var profiles = Connectivity.ConnectionProfiles;
            var configsync = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

            DiaryPageViewModel diaryPageViewModel = new DiaryPageViewModel(navigationService);

            // The non-short-circuit & gives the same result as && for these bools, with both sides
            // evaluated.
            if ((profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) ||
                profiles.Contains(ConnectionProfile.Cellular)) & configsync.NetworkOptions ==
                (int)NetworkOptions.WifiAndPhone)
            {
                // In this branch the sync runs before the service is started, while the other two
                // branches start the service first.
                await diaryPageViewModel.SyncAll(true);
                DependencyService.Get<IServiceSync>().StartService();
                configsync.LastSync = DateTime.Now;
                await App.Database.UpdateConnectionAsync(configsync);
            }
            else if (profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) &
                     configsync.NetworkOptions ==
                     (int)NetworkOptions
                         .WiFiOnly)
            {
                DependencyService.Get<IServiceSync>().StartService();
                await diaryPageViewModel.SyncAll(true);
                configsync.LastSync = DateTime.Now;
                await App.Database.UpdateConnectionAsync(configsync);
            }
            else if (profiles.Contains(ConnectionProfile.Cellular) & configsync.NetworkOptions ==
                     (int)NetworkOptions
                         .PhoneOnly)
            {
                DependencyService.Get<IServiceSync>().StartService();
                await diaryPageViewModel.SyncAll(true);
                configsync.LastSync = DateTime.Now;
                await App.Database.UpdateConnectionAsync(configsync);
            }
            else
            {
                UserDialogs.Instance.Alert("Por favor, verifique a configuração de sincronização!", "Configuração", "OK");
            }
        }

        /// <summary>
        /// Applies the same network rule, but SyncIOS is not awaited, so the method returns before
        /// the sync finishes and records nothing in the config.
        /// </summary>
        public async Task ConfigSyncIOS()
        {
            var profiles = Connectivity.ConnectionProfiles;
            var configsync = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());
            
            if ((profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) ||
                profiles.Contains(ConnectionProfile.Cellular)) & configsync.NetworkOptions == (int)NetworkOptions.WifiAndPhone)
            {
                DependencyService.Get<IServiceSyncIOS>().SyncIOS();
            }
            else if (profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi) & configsync.NetworkOptions ==
                     (int)NetworkOptions.WiFiOnly)
            {
                DependencyService.Get<IServiceSyncIOS>().SyncIOS();
            }
            else if (profiles.Contains(ConnectionProfile.Cellular) & configsync.NetworkOptions ==
                     (int)NetworkOptions.PhoneOnly)
            {
                DependencyService.Get<IServiceSyncIOS>().SyncIOS();
            }
            else
            {
                UserDialogs.Instance.Alert("Por favor, verifique a configuração de sincronização!", "Configuração", "OK");
            }
        }

        #endregion

    }
}
