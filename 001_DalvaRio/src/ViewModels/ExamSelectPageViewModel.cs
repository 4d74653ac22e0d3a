/*
 * Lists the professional services (exams) offered in the city and payment modality held in a
 * schedule, loading them page by page from the user service and narrowing them by a typed query.
 * OnNavigatedTo builds the schedule from navigation parameters and starts the first load. The
 * SearchResult setter and SearchCommand start new loads. Choosing an item through ExamSelected
 * stores it in the schedule and opens the clinics page. A generation counter shared by all loads
 * makes a load drop its results once a newer fresh load has started. TapSearch and TapClose switch
 * the header between title mode and search-entry mode.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.Infra;
using DalvaRio.Views;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ExamSelectPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Portuguese title shown in the header; the header properties below start in title mode
        /// with a blue bar and white icons.
        /// </summary>
        private string _title = "O que vai agendar?";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        #region :: NEW HEADER ::

        private bool _headerElementsIsVisible = true;
        public bool HeaderElementsIsVisible
        {
            get { return _headerElementsIsVisible; }
            set { SetProperty(ref _headerElementsIsVisible, value); }
        }

        private bool _barChange = false;
        public bool BarChange
        {
            get { return _barChange; }
            set { SetProperty(ref _barChange, value); }
        }

        private bool _titleIsVisible = true;
        public bool TitleIsVisible
        {
            get { return _titleIsVisible; }
            set { SetProperty(ref _titleIsVisible, value); }
        }

        private bool _entrySearchingIsVisible = false;
        public bool EntrySearchingIsVisible
        {
            get { return _entrySearchingIsVisible; }
            set { SetProperty(ref _entrySearchingIsVisible, value); }
        }

        private bool _seachIconIsVisible = true;
        public bool SeachIconIsVisible
        {
            get { return _seachIconIsVisible; }
            set { SetProperty(ref _seachIconIsVisible, value); }
        }

        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        private Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }

        private Color _closeButtonColor = Color.White;
        public Color CloseButtonColor
        {
            get { return _closeButtonColor; }
            set { SetProperty(ref _closeButtonColor, value); }
        }

        private Color _searchIconColor = Color.White;
        public Color SearchIconColor
        {
            get { return _searchIconColor; }
            set { SetProperty(ref _searchIconColor, value); }
        }

        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }
        #endregion

        private INavigationService _navigationService;

        public Payment PaymentModeSelected { get; set; }
        /// <summary>
        /// Rebuilt on every OnNavigatedTo; its City and Payment must be set before a load runs,
        /// because the request filter reads both.
        /// </summary>
        private Schedule _schedule { get; set; }

        /// <summary>
        /// Starts true and turns false once an exam has been chosen, so CheckDestiny only navigates
        /// while no exam has been picked.
        /// </summary>
        private bool destiny = true;

        public void CheckDestiny()
        {
            if (destiny)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("SelectedCity", _schedule.City);
                parameters.Add("SelectedSearch", _selectedSearch);
                // Absolute path, so the navigation stack is rebuilt from HoldingPage down to
                // PaymentModePage; the city and search text go with it.
                _navigationService.NavigateAsync("/HoldingPage/MainPage/LocationSelectPage/PaymentModePage", parameters);
            }
            
        }

        private ProfessionalServices _examSelected;
        public ProfessionalServices ExamSelected
        {
            get { return _examSelected; }
            set
            {
                if (value != null)
                {
                    // Clearing the field first means SetProperty always sees a change, so tapping
                    // the same exam again still raises PropertyChanged and navigates again.
                    _examSelected = null;
                    if (SetProperty(ref _examSelected, value))
                    {
                        try
                        {
                            _schedule.Service = _examSelected;

                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("SelectedSearch", _selectedSearch);
                            parameters.Add("Schedule", _schedule);
                            parameters.Add("ExamSelected", _examSelected);


                            // Marks that an exam was chosen, so a later CheckDestiny call does
                            // nothing.
                            destiny = false;
                            _navigationService.NavigateAsync("ClinicsTabbedPage", parameters);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
            }
        }

        public ObservableCollection<ProfessionalServices> ProfessionalServices { get; set; }

        /// <summary>
        /// Paging state, reset by each fresh load: TotalPage comes from the first response and
        /// CurrentPage is the next page index to fetch.
        /// </summary>
        public bool HasMorePage;
        public int CurrentPage;
        public int TotalPage;
        /// <summary>
        /// Raised only by fresh loads, never by pagination calls; a load whose captured value no
        /// longer matches stops after its await.
        /// </summary>
        private int _loadGeneration;

        private CityInfo _city { get; set; }

        public ExamSelectPageViewModel(INavigationService navigationService)
        {
            ProfessionalServices = new ObservableCollection<ProfessionalServices>();
            _navigationService = navigationService;
        }
            
        /// <summary>
        /// Page indices start at 0. Each page with items is appended to ProfessionalServices, and
        /// further pages are fetched by recursion until CurrentPage reaches TotalPage. Example with
        /// TotalPages 3: page 0 loads and sets CurrentPage to 1; 1 &lt; 3, so page 1 is requested
        /// and CurrentPage becomes 2; 2 &lt; 3, so page 2 is requested and CurrentPage becomes 3; 3
        /// &lt; 3 is false, so loading stops.
        /// </summary>
        private async Task GetProfessionalServicesAsync(int _page, String query = "", bool isAutoComplete = false, bool fromPagination = false)
        {
            try
            {
                // Pagination calls keep the current generation so their results count as part of
                // the same load.
                if (!fromPagination) _loadGeneration++;
                int generation = _loadGeneration;

                // Autocomplete and pagination calls run without the blocking loading dialog, so
                // typing is not interrupted.
                if (!isAutoComplete) UserDialogs.Instance.ShowLoading("");

                // Only a fresh load empties the list; pagination appends to it.
                if (!fromPagination)
                    ProfessionalServices.Clear();

                if (query == null)
                {
                    query = "";
                }

                // Pages hold 20 items each. The filter is built from the schedule's city name,
                // state and payment Id, so a null City or Payment throws and reaches the general
                // catch.
                var filter = new ProfessionalServicesRequest()
                {
                    page = _page,
                    size = 20,
                    q = query,
                    cityName = _schedule.City.Name,
                    state = _schedule.City.StateAcronym,
                    modalityId = _schedule.Payment.Id.ToString()

                };
                var result = await UserServices.GetProfessionalServices(filter);
                // A newer fresh load started during the await, so these results belong to a
                // superseded query and are discarded.
                if (generation != _loadGeneration) return;
                if (result.Error == null)
                {
                    if (!fromPagination)
                    {
                        TotalPage = result.Response.TotalPages;
                        // Page 0 has just been read, so the next page to request is 1.
                        CurrentPage = 1;
                    }

                    if (CurrentPage < TotalPage){
                        HasMorePage = true;
                    }else
                        HasMorePage = false;
                    

                    if (result.Response.Items != null && result.Response.Items.Count > 0)
                    {

                        foreach (var ps in result.Response.Items)
                        {
                            ProfessionalServices.Add(ps);
                        }

                        SearchResultsEmpty = false;
                    }
                    else
                    {
                        SearchResultsEmpty = true;
                        UserDialogs.Instance.HideLoading();
                    }
                   
                }
                else
                {
                    // Stops pagination so an error alert is not followed by another request.
                    HasMorePage = false;
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = result.Error.Description });
                }
                if (HasMorePage) {
                    // Post-increment: the current value is fetched now and CurrentPage already
                    // points at the page after it.
                    int tempPageIndex = CurrentPage++;
                    
                    // Passes isAutoComplete true so pagination pages show no loading dialog.
                    await GetProfessionalServicesAsync(tempPageIndex, query, true, true);
                }
            }
            catch (System.Net.WebException ex)
            {
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
            }
            catch (Exception ex)
            {
                // Network exceptions caught above end the load without a message; any other
                // exception shows its text.
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = ex.Message });
            }
            finally
            {
                // Runs for every call, including each nested pagination call.
                UserDialogs.Instance.HideLoading();
            }



        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (!isForcedBack)
            {
                // Tags the parameters passed onward with this page's name unless isForcedBack is
                // set.
                parameters.Add("Page", "ExamSelectPage");
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Starts from an empty schedule and fills it from the parameters; a full Schedule
            // parameter, checked last, replaces whatever payment and city were set before it.
            _schedule = new Schedule();

            if (parameters.ContainsKey("PaymentModeSelected"))
            {
                _schedule.Payment = parameters["PaymentModeSelected"] as Payment;
            }

            if (parameters.ContainsKey("SelectedSearch"))
            {
                _selectedSearch = parameters["SelectedSearch"].ToString();
            }

            if (parameters.ContainsKey("SelectedCity"))
            {
                _schedule.City = (CityInfo)parameters["SelectedCity"];
            }

            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = (Schedule)parameters["Schedule"];

            }

            // Not awaited, so navigation completes while the first page loads.
            GetProfessionalServicesAsync(0);
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        string _selectedSearch;
        bool isForcedBack = false;

        /// <summary>
        /// Runs a fresh load with the current text and shows the loading dialog, unlike the
        /// as-you-type loads from SearchResult.
        /// </summary>
        public ICommand SearchCommand => new Command(async () => 
        {

            await GetProfessionalServicesAsync(0,SearchResult);
        });


        public ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });

        public ICommand TapSearch => new Command(() =>
        {
            HeaderElementsIsVisible = false;
            BarChange = true;
            TitleIsVisible = false;
            EntrySearchingIsVisible = true;
            SeachIconIsVisible = false;
        });

        /// <summary>
        /// Setting SearchResult to empty goes through its setter, which reloads the unfiltered
        /// list.
        /// </summary>
        public ICommand TapClose => new Command(() =>
        {

            HeaderElementsIsVisible = true;
            BarChange = false;
            TitleIsVisible = true;
            EntrySearchingIsVisible = false;
            SeachIconIsVisible = true;

            SearchResult = string.Empty;
        });

        private bool _searchResultsEmpty = false;
        public bool SearchResultsEmpty
        {
            get { return _searchResultsEmpty; }
            set { SetProperty(ref _searchResultsEmpty, value); }
        }

        private string _searchResult;
        public string SearchResult
        {
            get { return _searchResult; }
            set
            {  
                SetProperty(ref _searchResult, value);
                // Only texts longer than three characters search: "abc" starts nothing, while
                // "abcd" loads page 0 filtered by it. An empty string reloads the full list, and
                // null does nothing. Both loads are not awaited.
                if (_searchResult != null)
                {
                    if (_searchResult.Length > 3)
                    {
                        GetProfessionalServicesAsync(0, _searchResult, true);
                    }
                    else if (_searchResult == string.Empty)
                    {
                        GetProfessionalServicesAsync(0, "", true);
                    }
                }
            }
        }


       
    }
}
