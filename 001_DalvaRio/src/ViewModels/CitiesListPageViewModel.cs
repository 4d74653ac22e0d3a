/*
 * Loads every city that has partners into the bindable ListCities, one page at a time, and lets
 * the user send a chosen city back to the previous page. The constructor starts the load. Each
 * call appends one page and calls itself again while CurrentPage is below TotalPage. Those paging
 * fields are shared across the nested calls and reset to zero when each call ends.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class CitiesListPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// HasMorePage decides whether another request follows. Its finally block resets
        /// CurrentPage and TotalPage to 0.
        /// </summary>
        public bool HasMorePage;
        public int CurrentPage;
        public int TotalPage;
        private INavigationService _navigationService;

        string _title = "Selecione uma cidade";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }

        Color _titleColor = Color.White;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        /// <summary>
        /// Each read builds a new Command that pops this page without passing any parameters.
        /// </summary>
        public ICommand TapBack
        {
            get => new Command(async () =>
            {
                await _navigationService.GoBackAsync();
            });
        }

        #region Projeto
        public ObservableCollection<CitiesWithPartners> ListCities { get; set; }

        /// <summary>
        /// The load starts here without being awaited, so the constructor returns while the first
        /// request is still pending and ListCities fills in as pages arrive.
        /// </summary>
        public CitiesListPageViewModel(INavigationService navigationService)
        {
            ListCities = new ObservableCollection<CitiesWithPartners>();
            LoadInformations();
            _navigationService = navigationService;
        }

        public async void LoadInformations()
        {
            await LoadCitiesWithPartners(CurrentPage, false);
        }

        /// <summary>
        /// With Total_pages = 3, the first call requests page 0 and sets CurrentPage to 1. Because
        /// 1 &lt; 3, it requests page 1 with CurrentPage at 2. It then requests page 2 with
        /// CurrentPage at 3, where 3 &lt; 3 fails, so paging stops after three requests.
        /// </summary>
        public async System.Threading.Tasks.Task LoadCitiesWithPartners(int _page, bool fromPagination = false)
        {

            try
            {
                CitiesWithPartnersPaginatedResponse _cityWithPartners = await ClinicalServices.GetCitiesWithContainsPartinersAsync(new GetCitieWithPartnersRequest()
                {
                    AccessTokenKey = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                    Q = "",
                    AgreementType = "partner",
                    Page = _page.ToString(),
                    Direction = "asc",
                    Sort = "name"
                });

                if (_cityWithPartners.Error == null)
                {
                    // Only the first call clears the list and records the page count. Paginated
                    // calls append to it.
                    if (!fromPagination)
                    {
                        ListCities.Clear();
                        TotalPage = _cityWithPartners.Response.Total_pages;
                        CurrentPage = 1;
                    }
                    if (CurrentPage < TotalPage)
                    {
                        HasMorePage = true;
                    }
                    else { HasMorePage = false; }

                    foreach (CitiesWithPartners _city in _cityWithPartners.Response.Items)
                    {
                        ListCities.Add(_city);
                    }
                }
                else
                {
                    // A response carrying an Error ends paging, and items added by earlier pages
                    // stay in the list.
                    HasMorePage = false;
                }

                if (HasMorePage == true)
                {
                    // The recursive call receives CurrentPage's value from before the increment,
                    // while the field already points one page further for the next comparison.
                    int _pagAux = CurrentPage;
                    CurrentPage = _pagAux + 1;
                    await LoadCitiesWithPartners(_pagAux, true);
                }
                return;
            }
            catch (Exception)
            {
                // Any exception is swallowed, which stops paging and keeps the pages already
                // added.
                return;
            }
            finally
            {
                // This runs after every call, nested ones included, so paging state is back to 0
                // once the chain returns.
                CurrentPage = 0;
                TotalPage = 0;
            }
        }

        /// <summary>
        /// Passes the selected city to the previous page under the key "CityChose".
        /// </summary>
        public async void CityChose(CitiesWithPartners city)
        {
            NavigationParameters _parameter = new NavigationParameters();
            _parameter.Add("CityChose", city);

            await _navigationService.GoBackAsync(_parameter);
            return;
        }

        #endregion

        #region Navigates

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
        #endregion

    }
}
