/*
 * GetCitiesAsync starts from the constructor without being awaited. It resolves the user's city
 * and state, loads every city sorted by name, derives the state list from those cities and
 * preselects the matching entry; until a lookup succeeds, Ribeirão Preto and SP are the defaults.
 * States are shown as display strings such as São Paulo (SP), while CityInfo holds two-letter
 * acronyms. GetAcronymByState and GetStateByStateAcronym convert between the geocoder's full
 * names, the acronyms and those display strings. NavigateToPayment checks the pickers and looks
 * the chosen city up again in Cities before it navigates.
 */
using Acr.UserDialogs;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Lets the user pick a state and a city. It pre-selects them from the device location, which
    /// is cached in DalvaRioConfiguration.MyFirstLocalization, and passes the chosen CityInfo to
    /// the payment page.
    /// </summary>
    public class LocationSelectPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// A public field set in the constructor; TapBack and NavigateToPayment navigate through
        /// it.
        /// </summary>
        public INavigationService NavigationService;
        #region [PROPERTIES]
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        private string _title = "Onde procura atendimento?";
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        private Color _backButtonColor = Color.White;
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        private Color _titleColor = Color.White;

        /// <summary>
        /// OnNavigatedTo receives it, and NavigateToPayment forwards it unchanged to
        /// PaymentModePage.
        /// </summary>
        private string _selectedSearch;
        private bool _first;
        #endregion
        #region [COMMANDS]
        public ICommand TapBack
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await NavigationService.GoBackAsync();
                    });
            }
        }

        #endregion
        /// <summary>
        /// These are the values used when the device location cannot be read. GetCitiesAsync
        /// overwrites them from the placemark, and MyState then holds a two-letter acronym.
        /// </summary>
        private string MyCity = "Ribeirão Preto";
        private string MyState = "SP";
        /// <summary>
        /// CityName holds only the names for the city picker and GetCities fills it. Cities keeps
        /// the full CityInfo records that NavigateToPayment searches.
        /// </summary>
        public ObservableCollection<string> CityName { get; set; }
        private ObservableCollection<CityInfo> Cities { get; set; }
        private ObservableCollection<string> _states;
        public ObservableCollection<string> States
        {
            get => _states;
            set
            {
                SetProperty(ref _states, value);
            }
        }
        /// <summary>
        /// It stays 0 until the view writes it, and NavigateToPayment treats -1 as no choice.
        /// </summary>
        private int _selectedCityIndex;
        public int SelectedCityIndex
        {
            set
            {
                SetProperty(ref _selectedCityIndex, value);
            }
            get
            {
                return _selectedCityIndex;
            }
        }

        private int _selectedStateIndex;
        public int SelectedStateIndex
        {
            set
            {
                SetProperty(ref _selectedStateIndex, value);
            }
            get
            {
                return _selectedStateIndex;
            }
        }

        /// <summary>
        /// Holds the display form of a state, such as São Paulo (SP), because it is compared with
        /// results of GetStateByStateAcronym, not with acronyms.
        /// </summary>
        private string _stateSelected;
        public string StateSelected
        {
            set
            {
                SetProperty(ref _stateSelected, value);
            }
            get
            {
                return _stateSelected;
            }
        }
        private string _citySelected;
        public string CitySelected
        {
            set
            {
                SetProperty(ref _citySelected, value);
            }
            get
            {
                return _citySelected;
            }
        }
        public LocationSelectPageViewModel(INavigationService navigationService)
        {
            _first = false;
            _first = true;
            NavigationService = navigationService;
            Cities = new ObservableCollection<DalvaRio.Service.APIObjects.CityInfo>();
            States = new ObservableCollection<string>();
            CityName = new ObservableCollection<string>();
            // The call is not awaited, so the constructor returns while the location and city
            // requests are still running, and the pickers update as States, StateSelected and
            // CitySelected change.
            GetCitiesAsync();
        }
        public ICommand TapSearchPlace
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await NavigateToPayment();
                    });
            }
        }
        public async Task NavigateToPayment()
        {
            // Any one of these four checks stops navigation with a toast; both the index and the
            // text must be set for the state and for the city.
            if (SelectedStateIndex == -1 || SelectedCityIndex == -1 || String.IsNullOrEmpty(CitySelected) || String.IsNullOrEmpty(StateSelected))
            {
                UserDialogs.Instance.Toast("Por favor, selecionar o estado e cidade.");
            }
            else
            {
                var parameters = new NavigationParameters();
                parameters.Add("SelectedSearch", _selectedSearch);
                var selectedCity = new DalvaRio.Service.APIObjects.CityInfo();
                // The lookup matches the display name and the selected state. If no city matches,
                // null is passed.
                selectedCity = Cities.FirstOrDefault(arg => arg.Name == CitySelected && GetStateByStateAcronym(arg.StateAcronym) == StateSelected);
                parameters.Add("SelectedCity", selectedCity);
                await NavigationService.NavigateAsync("PaymentModePage", parameters);

            }
        }
        /// <summary>
        /// Cities, States and the selections are replaced only when the city request succeeds.
        /// Every path then hides the loading dialog that the location lookup may have opened.
        /// </summary>
        public async Task GetCitiesAsync()
        {
            try
            {
                Service.APIResponseBase.CityResponse responseCities;
                // Without a cached placemark the device position is geocoded; otherwise only the
                // cache is read and no location request is made.
                if (DalvaRioConfiguration.MyFirstLocalization == null)
                {
                    try
                    {
                        // Any failure in this block, such as a position timeout or a null
                        // placemark, is swallowed. MyCity and MyState keep their current values,
                        // and the cache stays empty, so the next run tries again.
                        await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                        UserDialogs.Instance.ShowLoading("");
                        var locator = CrossGeolocator.Current;
                        // Plugin.Geolocator reads DesiredAccuracy in metres, and the position
                        // request gives up after 3000 ms.
                        locator.DesiredAccuracy = 50;
                        var position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(3000));
                        var placemarks = await Geocoding.GetPlacemarksAsync(position.Latitude, position.Longitude);
                        var placemark = placemarks?.FirstOrDefault();
                        // SubAdminArea is preferred as the city, with Locality when it is empty.
                        // AdminArea is a full state name, so it becomes an acronym to compare with
                        // CityInfo.StateAcronym.
                        MyCity = string.IsNullOrEmpty(placemark.SubAdminArea) == true ? placemark.Locality : placemark.SubAdminArea;
                        MyState = GetAcronymByState(placemark.AdminArea);

                        DalvaRioConfiguration.MyFirstLocalization = new Placemark();
                        DalvaRioConfiguration.MyFirstLocalization = placemark;
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    try
                    {
                        MyCity = string.IsNullOrEmpty(DalvaRioConfiguration.MyFirstLocalization.SubAdminArea) == true ? DalvaRioConfiguration.MyFirstLocalization.Locality : DalvaRioConfiguration.MyFirstLocalization.SubAdminArea;
                        MyState = GetAcronymByState(DalvaRioConfiguration.MyFirstLocalization.AdminArea);
                    }
                    catch (Exception)
                    {

                    }
                }


                // Requests every city sorted ascending by name, and the loop below orders them by
                // name again locally.
                responseCities = await UserServices.GetCities(new CityRequest { Direction = "asc", Sort = "name" },
                    DalvaRioApplication.AccessTokenToLogin);
                if (responseCities.Error == null)
                {
                    var stringFunctions = new StringFunctions();
                    var statesUsed = new List<String>();
                    Cities.Clear();
                    statesUsed.Clear();
                    // Null or zero items leave Cities empty and States cleared, and nothing is
                    // preselected.
                    if (responseCities.Response.Items != null &&
                        responseCities.Response.Items.Count > 0)
                    {
                        // States appear in the order their first city shows up in this name-sorted
                        // list, not in state order. Example: if the first city by name is in BA,
                        // Bahia (BA) is the first entry in States.
                        foreach (var p in responseCities.Response.Items.OrderBy(p => p.Name))
                        {
                            Cities.Add(p);
                            if (!statesUsed.Contains(p.StateAcronym))
                            {
                                statesUsed.Add(p.StateAcronym);
                            }
                            if (p.StateAcronym == MyState)
                            {
                                // Both names go through StringFunctions.RemoveAll and the match is
                                // a substring test, so several cities can match. Each match
                                // overwrites the one before, and the last in name order stays
                                // selected.
                                if (stringFunctions.RemoveAll(p.Name).Contains(stringFunctions.RemoveAll(MyCity)))
                                {
                                    StateSelected = GetStateByStateAcronym(p.StateAcronym);
                                    CitySelected = p.Name;
                                }
                            }
                        }
                    }

                    // States is rebuilt from the acronyms found in the city list, so only states
                    // with at least one city appear.
                    States.Clear();
                    foreach (var p in statesUsed)
                    {
                        States.Add(GetStateByStateAcronym(p));
                    }

                    // The pickers drop a choice made before their items were there, so the city
                    // matched above is chosen again now: the state first, which fills CityName.
                    var myPlace = Cities.LastOrDefault(p => p.StateAcronym == MyState && stringFunctions.RemoveAll(p.Name).Contains(stringFunctions.RemoveAll(MyCity)));
                    // When nothing matches, StateSelected and CitySelected keep their earlier
                    // values, which are null on a first load.
                    if (myPlace != null)
                    {
                        StateSelected = GetStateByStateAcronym(myPlace.StateAcronym);
                        CitySelected = myPlace.Name;
                    }
                }

                // This line is reached also when the API returns an error, so the dialog closes
                // with no alert.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e) when (e is WebException || e is HttpRequestException)
            {
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig
                {
                    Title = "Alerta",
                    Message = ex.Message
                });

                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Maps a full state name to its acronym by exact, case- and accent-sensitive match: São
        /// Paulo gives SP. Null and any unlisted name come back unchanged, and MyState then holds a
        /// full name that matches no CityInfo.
        /// </summary>
        private string GetAcronymByState(string state)
        {
            if (state != null)
            {
                switch (state)
                {
                    case "Acre":
                        return "AC";
                    case "Alagoas":
                        return "AL";
                    case "Amapá":
                        return "AP";
                    case "Amazonas":
                        return "AM";
                    case "Bahia":
                        return "BA";
                    case "Ceará":
                        return "CE";
                    case "Distrito Federal":
                        return "DF";
                    case "Espírito Santo":
                        return "ES";
                    case "Goiás":
                        return "GO";
                    case "Maranhão":
                        return "MA";
                    case "Mato Grosso":
                        return "MT";
                    case "Mato Grosso do Sul":
                        return "MS";
                    case "Minas Gerais":
                        return "MG";
                    case "Pará":
                        return "PA";
                    case "Paraíba":
                        return "PB";
                    case "Paraná":
                        return "PR";
                    case "Pernambuco":
                        return "PE";
                    case "Piauí":
                        return "PI";
                    case "Rio de Janeiro":
                        return "RJ";
                    case "Rio Grande do Norte":
                        return "RN";
                    case "Rio Grande do Sul":
                        return "RS";
                    case "Rondônia":
                        return "RO";
                    case "Roraima":
                        return "RR";
                    case "Santa Catarina":
                        return "SC";
                    case "São Paulo":
                        return "SP";
                    case "Sergipe":
                        return "SE";
                    case "Tocantins":
                        return "TO";
                }
            }
            return state;
        }

        /// <summary>
        /// Takes an acronym such as SP, not the display string held in StateSelected. It refills
        /// CityName with that state's city names in the order of Cities, and an exception leaves
        /// CityName partly filled.
        /// </summary>
        public void GetCities(string stateSelected)
        {
            try
            {
                CityName.Clear();
                foreach (CityInfo p in this.Cities)
                {
                    if (stateSelected == p.StateAcronym)
                    {
                        this.CityName.Add(p.Name);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps an acronym to the display form used by States: SP gives São Paulo (SP). Null or an
        /// unknown acronym gives null, so a city with an unlisted acronym adds a null entry to
        /// States.
        /// </summary>
        private string GetStateByStateAcronym(string stateAcronym)
        {
            string state = null;
            if (stateAcronym != null)
            {
                switch (stateAcronym)
                {
                    case "AC":
                        state = "Acre (AC)";
                        break;
                    case "AL":
                        state = "Alagoas (AL)";
                        break;
                    case "AP":
                        state = "Amapá (AP)";
                        break;
                    case "AM":
                        state = "Amazonas (AM)";
                        break;
                    case "BA":
                        state = "Bahia (BA)";
                        break;
                    case "CE":
                        state = "Ceará (CE)";
                        break;
                    case "DF":
                        state = "Distrito Federal (DF)";
                        break;
                    case "ES":
                        state = "Espírito Santo (ES)";
                        break;
                    case "GO":
                        state = "Goiás (GO)";
                        break;
                    case "MA":
                        state = "Maranhão (MA)";
                        break;
                    case "MT":
                        state = "Mato Grosso (MT)";
                        break;
                    case "MS":
                        state = "Mato Grosso do Sul (MS)";
                        break;
                    case "MG":
                        state = "Minas Gerais (MG)";
                        break;
                    case "PA":
                        state = "Pará (PA)";
                        break;
                    case "PB":
                        state = "Paraíba (PB)";
                        break;
                    case "PR":
                        state = "Paraná (PR)";
                        break;
                    case "PE":
                        state = "Pernambuco (PE)";
                        break;
                    case "PI":
                        state = "Piauí (PI)";
                        break;
                    case "RJ":
                        state = "Rio de Janeiro (RJ)";
                        break;
                    case "RN":
                        state = "Rio Grande do Norte (RN)";
                        break;
                    case "RS":
                        state = "Rio Grande do Sul (RS)";
                        break;
                    case "RO":
                        state = "Rondônia (RO)";
                        break;
                    case "RR":
                        state = "Roraima (RR)";
                        break;
                    case "SC":
                        state = "Santa Catarina (SC)";
                        break;
                    case "SP":
                        state = "São Paulo (SP)";
                        break;
                    case "SE":
                        state = "Sergipe (SE)";
                        break;
                    case "TO":
                        state = "Tocantins (TO)";
                        break;
                    default:
                        break;
                }
            }
            return state;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

            // SelectedSearch is replaced only when the parameter is present; otherwise the value
            // from an earlier arrival stays.
            if (parameters.ContainsKey("SelectedSearch"))
            {
                this._selectedSearch = parameters["SelectedSearch"].ToString();
            }
            // This is set on every arrival to the position of StateSelected in States, whose
            // order comes from the city list, or -1 when it is not there.
            SelectedStateIndex = States.IndexOf(StateSelected);
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
