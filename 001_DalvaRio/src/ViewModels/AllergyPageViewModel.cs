/*
 * Shows the signed-in user's allergies from the local database and lets each row be deleted.
 * LoadAllergy rebuilds ListOfAllergy from scratch and switches the two visibility flags between
 * the list and the empty-state view. Each row carries a command that passes the row to
 * DeleteDesire, which removes or flags the stored record and then reloads, so the view follows the
 * database.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class AllergyPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        private INavigationService _navigationService;

        private ObservableCollection<AllergyItem> _listOfAllergy;
        private Color _componentColor = Color.White;
        private Color _titleColor = Color.White;
        private Color _navigationBarColor = Color.Transparent;
        /// <summary>
        /// Placeholder that the constructor replaces with the page's own title.
        /// </summary>
        private string _title = "Gráfico";
        private bool _listOfAllergyIsVisible;
        private bool _noAllergyIsVisible;
        private bool _isVisibleImageUser = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService"></param>
        public AllergyPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;

            this.Title = "Alergias";
            // Created before any load, so bindings and the Clear in LoadAllergy always have a
            // collection.
            ListOfAllergy = new ObservableCollection<AllergyItem>();            

            LoadData();            
        }

        public ObservableCollection<AllergyItem> ListOfAllergy { get => _listOfAllergy; set => SetProperty(ref _listOfAllergy, value); }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public Color ComponentColor { get => _componentColor; set => SetProperty(ref _componentColor, value); }
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        public bool ListOfAllergyIsVisible { get => _listOfAllergyIsVisible; set => SetProperty(ref _listOfAllergyIsVisible, value); }
        public bool NoAllergyIsVisible { get => _noAllergyIsVisible; set => SetProperty(ref _noAllergyIsVisible, value); }
        public bool IsVisibleImageUser { get => _isVisibleImageUser; set => SetProperty(ref _isVisibleImageUser, value); }
        public void LoadData()
        {
            this.NavigationBarColor = Color.FromHex("#09BCCB");
        }
        public async Task LoadAllergy()
        {            
            // Cleared first so repeated loads do not duplicate rows.
            this.ListOfAllergy.Clear();

            // Reads only rows for the signed-in user's Uuid.
            List<AllergyTable> listAllergy = await App.Database.GetListOfAllergyAsync(false,DalvaRioApplication.LoginUserInfo.Uuid);

            if (listAllergy.Any())
            {
                foreach (AllergyTable item in listAllergy)
                {
                    ListOfAllergyIsVisible = true;
                    NoAllergyIsVisible = false;

                    // The description is upper-cased for display. The Id is kept so DeleteDesire
                    // can find the stored row again, and the trash command hands its parameter to
                    // DeleteDesire.
                    this.ListOfAllergy.Add(new AllergyItem
                    {
                        Id = item.Id,
                        Allergy = item.AllergyDescription.ToUpper(),
                        TapCellTrash = new Command((e) => { DeleteDesire(e); })
                    });
                }
            }
            else
            {
                // An empty result hides the list and shows the empty-state view instead.
                ListOfAllergyIsVisible = false;
                NoAllergyIsVisible = true;
            }
        }

        /// <summary>
        /// Expects the row's AllergyItem as the command parameter. The lookup matches on both the
        /// user's Uuid and the item Id.
        /// </summary>
        public async void DeleteDesire(object e)
        {
            AllergyItem ListItem = e as AllergyItem;

            AllergyTable allergy = await App.Database.GetAllergyByUserUuidAndIdAsync(DalvaRioApplication.LoginUserInfo.Uuid, ListItem.Id);

            // Records already synced are kept and only flagged IsDeleted. Records never synced are
            // removed outright. A null lookup result means the record is already gone.
            if (allergy == null) return;
            if (allergy.SyncStatus)
            {
                allergy.IsDeleted = true;
                await App.Database.UpdateAllergyAsync(allergy);
            }
            else
            {
                await App.Database.DeleteAllergyByIdAsync(allergy.Id);
            }

            // Reloads after either path, which also switches to the empty state when the last
            // allergy goes.
            await LoadAllergy();
        }

        public System.Windows.Input.ICommand TapPlusIcon => new Command(() =>
        {
            // Navigation is started without awaiting, and this command does not reload the list
            // itself.
            _navigationService.NavigateAsync("AddAllergyPage");
        });              

        public override System.Windows.Input.ICommand TapBack => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });
    }
}
