/*
 * Lists the logged-in user's height records, newest first, and lets each row delete its record.
 * LoadHeights reads records with status false from App.Database, rebuilds ListOfHeights as
 * HeightItem rows, and switches between the list and an empty-state flag. Each row's trash command
 * hands its item to DeleteHeight. DeleteHeight either flags a synced record as deleted or removes
 * an unsynced one, then reloads the list. Colours and title are fixed at construction.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Service;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Models;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class HeightPageViewModel : BaseNavigationViewModel, INavigationAware
    {
        private INavigationService _navigationService;
        public HeightPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // Replaces the field's default "Gráfico".
            Title = "Altura";
            ListOfHeights = new ObservableCollection<HeightItem>();
            // LoadData only sets the bar colour; the heights themselves are read by LoadHeights.
            LoadData();
        }

        ObservableCollection<HeightItem> _listOfHeights;
        public ObservableCollection<HeightItem> ListOfHeights
        {
            get => _listOfHeights;
            set => SetProperty(ref _listOfHeights, value);
        }

        bool _isVisibleImageUser = true;
        public bool IsVisibleImageUser
        {
            get => _isVisibleImageUser;
            set => SetProperty(ref _isVisibleImageUser, value);
        }

        Color _chevronBackColor = Color.White;
        public Color ChevronBackColor
        {
            get => _chevronBackColor;
            set => SetProperty(ref _chevronBackColor, value);
        }

        Color _titleColor = Color.White;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        Color _plusIconColor = Color.White;
        public Color PlusIconColor
        {
            get => _plusIconColor;
            set => SetProperty(ref _plusIconColor, value);
        }

        string _title = "Gráfico";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        Color _navigationBarColor = Color.Transparent;
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public void LoadData()
        {
            NavigationBarColor = Color.FromHex("#5b3564");
        }
        bool _listOfHeightIsVisible;
        public bool ListOfHeightsIsVisible
        {
            get => _listOfHeightIsVisible;
            set => SetProperty(ref _listOfHeightIsVisible, value);
        }

        bool _noHeightIsVisible;
        public bool NoHeightIsVisible
        {
            get => _noHeightIsVisible;
            set => SetProperty(ref _noHeightIsVisible, value);
        }

        public async Task LoadHeights()
        {
            // Cleared first so that each reload rebuilds the rows instead of adding to the earlier
            // ones.
            ListOfHeights.Clear();
            List<HeightTable> listOfHeights = await App.Database.GetListOfHeightByUserUuidAndStatusAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);
            if (listOfHeights.Any())
            {
                // Highest Id first, so the most recently inserted record sits at the top.
                foreach (var item in listOfHeights.OrderByDescending(w => w.Id).ToList())
                {
                    ListOfHeightsIsVisible = true;
                    NoHeightIsVisible = false;


                    // The trash command's parameter from the view is expected to be this row's
                    // HeightItem; DeleteHeight reads its Id.
                    ListOfHeights.Add(new HeightItem
                    {
                        Id = item.Id,
                        Height = item.Value + "cm",
                        TapCellTrash = new Command(e => DeleteHeight(e))
                    });
                }
            }
            else
            {
                ListOfHeightsIsVisible = false;
                NoHeightIsVisible = true;
            }
        }
        /// <summary>
        /// Looks the record up by user and Id. If no record is found, the method ends without
        /// reloading the list.
        /// </summary>
        public async void DeleteHeight(object e)
        {
            HeightItem item = e as HeightItem;

            HeightTable height = await App.Database.GetHeightByUserUuidAndIdAsync(DalvaRioApplication.LoginUserInfo.Uuid, item.Id);
            if (height == null)
                return;

            // A record that is already synced is kept and flagged IsDeleted; one that was never
            // synced is removed from the local table outright.
            if (height.SyncStatus)
            {
                height.IsDeleted = true;
                await App.Database.UpdateHeigthAsync(height);
            }
            else
            {
                await App.Database.DeleteHeightByIdAsync(height.Id);
            }

            // Reloading rebuilds the list, and after the last record goes it switches the page to
            // the empty state.
            await LoadHeights();
        }
        /// <summary>
        /// Navigation here starts without being awaited.
        /// </summary>
        public ICommand TapPlusIcon => new Command(() => { _navigationService.NavigateAsync("AddHeightPage"); });

        public override ICommand TapBack => new Command(() => { _navigationService.GoBackAsync(); });
    }
}
