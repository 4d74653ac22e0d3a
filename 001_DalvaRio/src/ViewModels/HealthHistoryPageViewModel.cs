/*
 * Shows the logged-in user's health history entries from the local database, each with a delete
 * command, plus a button that opens the add page. LoadHealthHistorys refills the list and switches
 * between the list and the empty message. DeleteHealthHistory flags synced records or removes
 * unsynced ones, then calls LoadHealthHistorys to rebuild the list. The header properties use new
 * to give this page its own title and colors.
 */
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class HealthHistoryPageViewModel : BaseNavigationViewModel
    {
        private string _title = "Antecedentes de Saúde";
        /// <summary>
        /// new hides the base member of the same name; code reaching it through the base type gets
        /// the base value, not this one.
        /// </summary>
        public new string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private bool _isVisibleImageUser = true;
        public new bool IsVisibleImageUser
        {
            get { return _isVisibleImageUser; }
            set { SetProperty(ref _isVisibleImageUser, value); }
        }

        private Color _chevronBackColor = Color.White;
        public new Color ChevronBackColor
        {
            get { return _chevronBackColor; }
            set { SetProperty(ref _chevronBackColor, value); }
        }

        private Color _titleColor = Color.White;
        public new Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        private Color _plusIconColor = Color.White;
        public new Color PlusIconColor
        {
            get { return _plusIconColor; }
            set { SetProperty(ref _plusIconColor, value); }
        }

        private Color _navigationBarColor = Color.FromHex("#09BCCB");
        public new Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        INavigationService _navigationService;
        ObservableCollection<HealthHistoryItem> _listHealthHistory;
        bool _listOfHealthHistoryIsVisible = false;
        bool _noHealthHistoryIsVisible = false;

        public HealthHistoryPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            ListOfHealthHistory = new ObservableCollection<HealthHistoryItem>();
        }

        public ObservableCollection<HealthHistoryItem> ListOfHealthHistory
        {
            get { return _listHealthHistory; }
            set { this.SetProperty(ref _listHealthHistory, value); }
        }

        public bool ListOfHealthHistoryIsVisible
        {
            get { return _listOfHealthHistoryIsVisible; }
            set { SetProperty(ref _listOfHealthHistoryIsVisible, value); }
        }

        public bool NoHealthHistoryIsVisible
        {
            get { return _noHealthHistoryIsVisible; }
            set { SetProperty(ref _noHealthHistoryIsVisible, value); }
        }

        public async Task LoadHealthHistorys()
        {
            // Cleared first so each reload rebuilds the list instead of adding duplicates.
            ListOfHealthHistory.Clear();

            var result = await App.Database.GetListOfHealthHistoryAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);
            if (result.Any())
            {
                foreach (var hh in result)
                {
                    // Set on every iteration with the same values; an empty result skips the loop
                    // and shows the empty message instead.
                    ListOfHealthHistoryIsVisible = true;
                    NoHealthHistoryIsVisible = false;

                    ListOfHealthHistory.Add(new HealthHistoryItem
                    {
                        Id = hh.Id,
                        Value = hh.DiseaseDescription.ToUpper(),
                        TapCellTrash = new Command((e) => DeleteHealthHistory(e))
                    });
                }
            }
            else
            {
                ListOfHealthHistoryIsVisible = false;
                NoHealthHistoryIsVisible = true;
            }
        }

        /// <summary>
        /// async void so it can be used as a command target. The record is looked up by user and
        /// Id; if it is not found, the method returns without reloading.
        /// </summary>
        public async void DeleteHealthHistory(object e)
        {
            var item = e as HealthHistoryItem;
            var healthHistory = await App.Database.GetHealthHistoryByUserUuidAndIdAsync(DalvaRioApplication.LoginUserInfo.Uuid, item.Id);
            if (healthHistory == null)
                return;
            // Records already synced are kept and flagged IsDeleted; records not yet synced are
            // removed from the database outright.
            if (healthHistory.SyncStatus)
            {
                healthHistory.IsDeleted = true;
                await App.Database.UpdateHealthHistoryAsync(healthHistory);
            }
            else
            {
                await App.Database.DeleteHealthHistoryByIdAsync(healthHistory.Id);
            }

            await LoadHealthHistorys();
        }

        public ICommand TapPlusIcon => new Command(() =>
        {
            // Relative navigation that pushes AddHealthHistoryPage; not awaited.
            _navigationService.NavigateAsync("AddHealthHistoryPage");
        });

        /// <summary>
        /// Overrides the base back command to go back through this page's navigation service.
        /// </summary>
        public override ICommand TapBack => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });
    }
}
