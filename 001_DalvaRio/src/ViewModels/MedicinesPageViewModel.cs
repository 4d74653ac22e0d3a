/*
 * Shows the logged-in user's medicines from the local database and lets the user delete one or
 * open the add page. LoadMedicines clears the bound collection, reads the user's records by Uuid,
 * and builds one MedicineItem per record. Each item's trash command calls DeleteMedicine, and two
 * visibility flags switch between the list and the empty message. DeleteMedicine asks for
 * confirmation, removes or flags the record, then calls LoadMedicines again so the list is rebuilt
 * from the database.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class MedicinesPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        INavigationService _navigationService;

        /// <summary>
        /// Created once in the constructor; LoadMedicines only clears and refills it and never
        /// replaces the instance, so the view keeps the same collection.
        /// </summary>
        private ObservableCollection<MedicineItem> _listOfMedicines;
        /// <summary>
        /// Always set as a pair with opposite values by LoadMedicines; both stay false until it
        /// first runs.
        /// </summary>
        private bool _noMedicineIsVisible;
        private bool _listOfMedicinesIsVisible;

        Color _chevronBackColor = Color.White;
        bool _isVisibleImageUser = true;
        Color _titleColor = Color.White;
        Color _plusIconColor = Color.White;
        /// <summary>
        /// Replaced by "Medicamentos" in the constructor.
        /// </summary>
        string _title = "Gráfico";
        Color _navigationBarColor = Color.FromHex("#24b4a1");

        public MedicinesPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            Title = "Medicamentos";
            ListOfMedicine = new ObservableCollection<MedicineItem>();
        }

        public ObservableCollection<MedicineItem> ListOfMedicine
        {
            get => _listOfMedicines;
            set => SetProperty(ref _listOfMedicines, value);
        }

        public Color ChevronBackColor
        {
            get => _chevronBackColor;
            set => SetProperty(ref _chevronBackColor, value);
        }

        public bool IsVisibleImageUser
        {
            get => _isVisibleImageUser;
            set => SetProperty(ref _isVisibleImageUser, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        public Color PlusIconColor
        {
            get => _plusIconColor;
            set => SetProperty(ref _plusIconColor, value);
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

        public bool NoMedicineIsVisible
        {
            get { return _noMedicineIsVisible; }
            set { SetProperty(ref _noMedicineIsVisible, value); }
        }

        public bool ListOfMedicinesIsVisible
        {
            get { return _listOfMedicinesIsVisible; }
            set { SetProperty(ref _listOfMedicinesIsVisible, value); }
        }

        /// <summary>
        /// The collection is cleared before the await, so the list is empty while the read runs.
        /// The false argument and the user's Uuid go to the query as given, and each returned
        /// record becomes an item keyed by its Id.
        /// </summary>
        public async Task LoadMedicines()
        {
            ListOfMedicine.Clear();
            var medicines = await App.Database.GetListOfMedicineInfoAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);

            if (medicines.Any())
            {
                foreach (var item in medicines)
                {
                    // Set inside the loop, so one or more records leave the list shown; with zero
                    // records the else branch sets the reverse.
                    ListOfMedicinesIsVisible = true;
                    NoMedicineIsVisible = false;
                    ListOfMedicine.Add(new MedicineItem
                    {
						Id = item.Id,
                        Medicine = item.Name,
                        TapCellTrash = new Command((e) =>
                        {
                            // The command parameter is passed on unchanged, and DeleteMedicine
                            // casts it to MedicineItem to read the Id, so the view must pass the
                            // tapped item itself.
                            DeleteMedicine(e);
                        }),
                    });
                }
            }
            else
            {
                ListOfMedicinesIsVisible = false;
                NoMedicineIsVisible = true;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; it is reached from each item's trash command.
        /// </summary>
        public async void DeleteMedicine(object e)
        {
            var alertDeleteMedicine = new ConfirmConfig
            {
                Title = "Atenção",
                Message = "Você realmente deseja excluir o medicamento?",
                OkText = "Ok",
                CancelText = "Cancelar"
            };

            var resultAlert = await UserDialogs.Instance.ConfirmAsync(alertDeleteMedicine);

            if (resultAlert)
            {
                var medicineTap = e as MedicineItem;
				// The record is read again by user Uuid and item Id; if it is already gone,
				// nothing changes and the list is not reloaded.
				var medicineInfo = await App.Database.GetMedicineInfoByUserUuidAndIdAsync(DalvaRioApplication.LoginUserInfo.Uuid, medicineTap.Id);
				if (medicineInfo == null)
					return;

                // A record whose SyncStatus is true is kept and marked IsDeleted, so the flag
                // stays in the local store; an unsynced one is deleted by Id outright.
                if (medicineInfo.SyncStatus == true)
                {
	                medicineInfo.IsDeleted = true;
	                await App.Database.UpdateMedicineInfoAsync(medicineInfo);
                }
				else
				{
					await App.Database.DeleteMedicineInfoByIdAsync(medicineInfo.Id);
				}

				// Reloading rebuilds every item, including its trash command, instead of removing
				// a single entry from the collection.
				await LoadMedicines();
            }
        }

        /// <summary>
        /// Expression-bodied, so each read of the property returns a new Command; the page is named
        /// by string for Prism navigation.
        /// </summary>
        public ICommand TapPlusIcon => new Command(async () =>
        {
            await _navigationService.NavigateAsync("AddMedicinePage");
        });

        /// <summary>
        /// GoBackAsync is not awaited, so the command returns at once.
        /// </summary>
        public override ICommand TapBack => new Command(() =>
        {
            _navigationService.GoBackAsync();
        });
    }
}
