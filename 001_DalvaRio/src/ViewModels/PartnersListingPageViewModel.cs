using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponses;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    using DalvaRio.Service.APIObjects;
    using DalvaRio.Service.AsyncOff.Models;
    using Plugin.Geolocator;
    using Plugin.Geolocator.Abstractions;

    /// <seealso cref="Prism.Mvvm.BindableBase" />
    /// <seealso cref="Prism.Navigation.INavigationAware" />
    public class PartnersListingPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        public ObservableCollection<string> CategorysName { get; set; }
        public ObservableCollection<Category> Categorys { get; set; }

        public string _PartnersSalesTitle;
        public string _PartnersSalesHtml;

        bool _isEnableIconsHeader = true;
        bool _headerElementsIsVisible = true;
        bool _isSearchable = true;
        bool _listPartnersIsVisible = true;
        /// <summary>
        /// The accent colour on this icon makes the store tab the starting tab.
        /// </summary>
        Color _storeImage = Color.FromHex("#1b9ac8");
        /// <summary>
        /// This is the default location, used until geolocation succeeds and again when the located
        /// city has no partners.
        /// </summary>
        string _city = "Ribeirão Preto";
        string _state = "SP";
        /// <summary>
        /// These paging counters are shared by the store, favourites and promotions lists, and
        /// every tab switch resets them.
        /// </summary>
        public bool HasMorePage;
        public int CurrentPage;
        public int TotalPage;
        int filtersSelecteds = 0;

        /// <summary>
        /// This holds the unfiltered list so a new filter apply can start again from every partner.
        /// </summary>
        ObservableCollection<Partner> PartnersTemp;

        Partner _partnerSelected;
        bool _searching;
        bool _barChange;
        bool _filtering;
        bool _filteringOk;
        bool _usingFilters;

        Color _heartImage = Color.Gray;
        Color _fireImage = Color.Gray;
        bool _hotDealsIsVisible = false;
        bool _noResultsVisible = false;
        bool _stackFooterIsVisible;
        string _myLocalizationName;
        string _partnerSalesComplement;
        ObservableCollection<Partner> _partnersToList;
        ObservableCollection<HotDealsModel> _hotPartners;

        INavigationService _navigationService = null;

        public ObservableCollection<Partner> Partners { get; set; } = new ObservableCollection<Partner>();
        public Action LoadedHotDeals { get; set; }
        public ObservableCollection<Partner> PartnersSelected { get; set; }

        public Partner PartnerSelected
        {
            get { return _partnerSelected; }
            set
            {
                if (value != null)
                {
                    // Clearing the backing field first makes SetProperty see a change even when
                    // the same partner is picked again, so a repeated tap still opens its detail
                    // page. Null values, such as the list clearing its selection, are ignored and
                    // leave the field as it was.
                    _partnerSelected = null;
                    if (SetProperty(ref _partnerSelected, value, nameof(PartnerSelected)))
                    {
                        var navParams = new NavigationParameters();
                        navParams.Add("PartnerSelected", _partnerSelected);
                        navParams.Add("FireImage", Color.Gray.ToString());
                        navParams.Add("PartnerSalesHtml", _PartnersSalesHtml);
                        _navigationService.NavigateAsync($"PartnerPage", navParams);
                    }
                }
            }
        }        

        public bool Searching
        {
            get { return _searching; }
            set { SetProperty(ref _searching, value, nameof(Searching)); }
        }
        public bool IsEnableIconsHeader
        {
            get { return _isEnableIconsHeader; }
            set { SetProperty(ref _isEnableIconsHeader, value, nameof(IsEnableIconsHeader)); }
        }

        public bool BarChange
        {
            get { return _barChange; }
            set { SetProperty(ref _barChange, value, nameof(BarChange)); }
        }
        public bool Filtering
        {
            get { return _filtering; }
            set { SetProperty(ref _filtering, value, nameof(Filtering)); }
        }
        public bool FilteringOk
        {
            get { return _filteringOk; }
            set { SetProperty(ref _filteringOk, value, nameof(FilteringOk)); }
        }
        public bool UsingFilters
        {
            get { return _usingFilters; }
            set { SetProperty(ref _usingFilters, value, nameof(UsingFilters)); }
        }

        public bool HeaderElementsIsVisible
        {
            get { return _headerElementsIsVisible; }
            set
            {
                SetProperty(ref _headerElementsIsVisible, value, nameof(HeaderElementsIsVisible));
            }
        }

        public bool IsSearchable
        {
            get { return _isSearchable; }
            set
            {
                SetProperty(ref _isSearchable, value, nameof(IsSearchable));
            }
        }

        public bool ListPartnersIsVisible
        {
            get { return _listPartnersIsVisible; }
            set
            {
                SetProperty(ref _listPartnersIsVisible, value, nameof(ListPartnersIsVisible));
            }
        }

        public bool HotDealsIsVisible
        {
            get { return _hotDealsIsVisible; }
            set
            {
                SetProperty(ref _hotDealsIsVisible, value, nameof(HotDealsIsVisible));
            }
        }

        public bool NoResultsVisible
        {
            get { return _noResultsVisible; }
            set
            {
                SetProperty(ref _noResultsVisible, value, nameof(NoResultsVisible));
            }
        }

        public bool StackFooterIsVisible
        {
            get { return _stackFooterIsVisible; }
            set
            {
                SetProperty(ref _stackFooterIsVisible, value, nameof(StackFooterIsVisible));
            }
        }


        public string MyLocalizationName
        {
            get { return _myLocalizationName; }
            set
            {
                SetProperty(ref _myLocalizationName, value, nameof(MyLocalizationName));
            }
        }

        public Color StoreImage
        {
            get { return _storeImage; }
            set
            {
                SetProperty(ref _storeImage, value, nameof(StoreImage));
            }
        }
        public string City
        {
            get { return _city; }
            set
            {
                SetProperty(ref _city, value, nameof(City));
            }
        }
        public string State
        {
            get { return _state; }
            set
            {
                SetProperty(ref _state, value, nameof(State));
            }
        }

        public string PartnerSalesComplement
        {
            get { return _partnerSalesComplement; }
            set
            {
                SetProperty(ref _partnerSalesComplement, value, nameof(PartnerSalesComplement));
            }
        }
        public Color HeartImage
        {
            get { return _heartImage; }
            set
            {
                SetProperty(ref _heartImage, value, nameof(HeartImage));
            }
        }
        public Color FireImage
        {
            get { return _fireImage; }
            set
            {
                SetProperty(ref _fireImage, value, nameof(FireImage));
            }
        }

        public ObservableCollection<Partner> PartnersToList
        {
            get { return _partnersToList; }
            set { SetProperty(ref _partnersToList, value, nameof(PartnersToList)); }
        }
        public ObservableCollection<HotDealsModel> HotPartners
        {
            get { return _hotPartners; }
            set { SetProperty(ref _hotPartners, value, nameof(HotPartners)); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartnersListingPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        public PartnersListingPageViewModel(INavigationService navigationService)
        {
            PartnersToList = new ObservableCollection<Partner>();
            HotPartners = new ObservableCollection<HotDealsModel>();
            CategorysName = new ObservableCollection<string>();
            Categorys = new ObservableCollection<Category>();
            _navigationService = navigationService;
            // LoadInfo is not awaited, so the constructor returns before the location and the
            // first page are loaded.
            LoadInfo();
        }

        public void ChangeStatus(string category)
        {            
            // An unknown category name changes nothing, but FilteringOk is still recomputed from
            // the current count.
            var _cat = Categorys.FirstOrDefault(i => i.Name == category);
            
            if(_cat != null)
            {
                // filtersSelecteds must match the number of checked categories, because
                // FilteringOk is derived from it. TapClean and TapBack reset both together.
                if (_cat.IsChecked)
                    filtersSelecteds--;
                else
                    filtersSelecteds++;

                _cat.IsChecked = !_cat.IsChecked;
            }            
            // Apply is enabled only while at least one category is checked.
            FilteringOk = filtersSelecteds > 0 ;
        }       

        public async Task LoadInfo()
        {
            if (InternetInfo.HasInternet())
            {
                Partners.Clear();
                // The placemark is cached in static configuration, so the device is geolocated
                // once and later loads reuse it. A failed lookup leaves the cache null, so the
                // next LoadInfo tries again.
                if (DalvaRioConfiguration.MyFirstLocalization == null)
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(async () => { await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location); });
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                        var locator = CrossGeolocator.Current;
                        // Accuracy is in metres, and the position request times out after 3
                        // seconds. A timeout throws into the catch, which keeps the default city.
                        locator.DesiredAccuracy = 50;
                        var position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(3000));
                        var placemarks = await Geocoding.GetPlacemarksAsync(position.Latitude, position.Longitude);
                        var placemark = placemarks?.FirstOrDefault();
                        // A null placemark or a failed position lookup throws, and the catch keeps
                        // the default city. SubAdminArea is preferred and Locality is used only
                        // when it is empty.
                        City = string.IsNullOrEmpty(placemark.SubAdminArea) ? placemark.Locality : placemark.SubAdminArea;
                        State = GetAcronymByState(placemark.AdminArea);
                        MyLocalizationName = "Minha Localização";

                        DalvaRioConfiguration.MyFirstLocalization = new Placemark();
                        // The cache is written only after City and State were set from the
                        // placemark.
                        DalvaRioConfiguration.MyFirstLocalization = placemark;
                    }
                    catch (Exception)
                    {
                        // On failure, the label shows the default city name instead of the
                        // current-location text.
                        MyLocalizationName = City;
                    }
                }
                else
                {
                    try
                    {
                        City = string.IsNullOrEmpty(DalvaRioConfiguration.MyFirstLocalization.SubAdminArea) ? DalvaRioConfiguration.MyFirstLocalization.Locality : DalvaRioConfiguration.MyFirstLocalization.SubAdminArea;
                        State = GetAcronymByState(DalvaRioConfiguration.MyFirstLocalization.AdminArea);
                        MyLocalizationName = "Minha Localização";
                    }
                    catch (Exception)
                    {}
                }
                
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });

                var ambiente = string.Empty;

                if (DalvaRioConfiguration.IsDebug)
                {
                    var connectionProfiles = Connectivity.ConnectionProfiles;
                    // Wi-Fi is checked first, so it is reported when both profiles are present.
                    // With neither present, the network stays empty.
                    if (connectionProfiles.Contains(ConnectionProfile.WiFi))
                        ambiente = "Wifi";
                    else if (connectionProfiles.Contains(ConnectionProfile.Cellular))
                        ambiente = "3G/4G";

                    // The row is inserted before the load so it already has an Id that
                    // LoadPartners can link the request items to. The end time is written only
                    // after the load returns.
                    var _SyncDataToAnalize = new SyncDataToAnalize
                    {
                        Ambiente = DalvaRioConfiguration.Environment,
                        Dispositivo = $"{Device.RuntimePlatform}_{DeviceInfo.Manufacturer}_{DeviceInfo.Model}",
                        QualProcesso = "PartnerListing",
                        Rede = ambiente,
                        InicioProcesso = DateTime.Now
                    };


                    await App.Database.InsertObjectAsync(_SyncDataToAnalize);

                    await LoadPartners(CurrentPage, false, _SyncDataToAnalize);

                    _SyncDataToAnalize.TerminoProcesso = DateTime.Now;
                    await App.Database.UpdateSyncDataToAnalizes(_SyncDataToAnalize);
                }
                else await LoadPartners(CurrentPage, false);

                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });

                // After the first load this flag is false only when the located city returned no
                // partners or the connection was lost. In that case the listing is retried with
                // the default city.
                if (!ListPartnersIsVisible)
                {
                    City = "Ribeirão Preto";
                    State = "SP";
                    MyLocalizationName = City;

                    Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                    await LoadPartners(0);
                    Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
            }
        }

        public async void LoadPartnersVoid()
        {
            // The active tab is not stored anywhere. It is read from whichever header icon holds
            // the accent colour "#1b9ac8". The tap commands keep exactly one icon in that colour,
            // and the field initialisers start on the store tab.
            if (this.StoreImage == Color.FromHex("#1b9ac8"))
            {
                CurrentPage = 0;
                TotalPage = 0;
                Partners.Clear();
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                await LoadPartners(CurrentPage);
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
            else if (this.HeartImage == Color.FromHex("#1b9ac8"))
            {
                CurrentPage = 0;
                TotalPage = 0;
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                await LoadFavoritePartners(CurrentPage);
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
            else if (this.FireImage == Color.FromHex("#1b9ac8"))
            {
                ListPartnersIsVisible = false;
                HotDealsIsVisible = true;
                NoResultsVisible = false;
                CurrentPage = 0;
                TotalPage = 0;
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                await LoadHotPartnersToList(CurrentPage);
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
        }

        /// <summary>
        /// This maps the full state names returned by the geocoder to the two-letter codes the
        /// partner requests use. Anything else, including an existing code or null, is returned
        /// unchanged.
        /// </summary>
        private string GetAcronymByState(string state)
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
                default:
                    return state;
            }
        }

        public async Task LoadPartners(int _page, bool fromPagination = false, SyncDataToAnalize syncDataToAnalize = null)
        {
            if (InternetInfo.HasInternet())
            {
                                
                IsSearchable = true;
                // Any exception is swallowed, which leaves the list and all visibility flags as
                // they were before the call.
                try
                {                    
                    // Each request asks for 50 partners per page with no search text. LikedOnly 0
                    // returns every partner, not only liked ones.
                    var partnersResponse = await ClinicalServices.GetPartnersAsync(new GetPartnersRequest
                    {
                        City = City,
                        AccessTokenKey = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                        Q = "",
                        Size = 50,
                        Country = "BR",
                        Format = "json-resumed",
                        LikedOnly = 0,
                        State = State,
                        Page = _page.ToString()
                    }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                    {
                        // This links the recorded request items to the timing row inserted by
                        // LoadInfo. It only happens in debug builds when that row is passed in.
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }

                    if (partnersResponse.Error == null)
                    {
                        // Only a fresh load takes the page count from the server and sets
                        // CurrentPage to 1. Pagination calls keep the caller's counters. Example:
                        // TotalPages 3 gives HasMorePage true, and TotalPages 1 gives false.
                        if (!fromPagination)
                        {
                            TotalPage = partnersResponse.Response.TotalPages;
                            CurrentPage = 1;
                            // A fresh list drops the snapshot an earlier filter took, so the next
                            // filter starts from this list.
                            PartnersTemp = null;
                        }

                        if (CurrentPage < TotalPage)
                            HasMorePage = true;
                        else
                            HasMorePage = false;

                        #region Limpar Lista de Estabelecimentos

                        foreach (var item in partnersResponse.Response.Items)
                        {
                            if (item != null)
                            {
                                // Partners without a commercial address are labelled as
                                // delivery-only.
                                if (item.TypeAddressesENDCOMERCIAL != null)
                                    item.Address = item.TypeAddressesENDCOMERCIAL.FirstOrDefault();
                                else
                                    item.Address = "Apenas delivery";

                                // Categories are built from the partner types seen and are never
                                // removed while the page lives. CategorysName is the lookup that
                                // keeps Categorys free of duplicates, so both must be added to
                                // together.
                                if (item.PartnerTypeTitle != null)
                                {
                                    if (!CategorysName.Contains(item.PartnerTypeTitle))
                                    {
                                        CategorysName.Add(item.PartnerTypeTitle);
                                        Categorys.Add(new Category { Name = item.PartnerTypeTitle, IsChecked = false });
                                    }
                                }
                            }

                            // LoadPartners never clears Partners itself, so callers clear it
                            // before a fresh load. Later pages and reloads only add partners whose
                            // Uuid is not already listed.
                            if (Partners.FirstOrDefault(arg => arg.Uuid == item.Uuid) == null)
                            {
                                Partners.Add(item);
                            }
                        }
                        
                        #endregion
                    }

                    // Exactly one of the list, promotions and no-results views is left visible.
                    if (!Partners.Any())
                    {
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = false;
                        NoResultsVisible = true;
                    }
                    else
                    {
                        ListPartnersIsVisible = true;
                        HotDealsIsVisible = false;
                        NoResultsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                ListPartnersIsVisible = false;
                HotDealsIsVisible = false;
                NoResultsVisible = true;
            }
        }

        public async Task LoadHotPartnersToList(int _page, bool fromPagination = false)
        {
            if (InternetInfo.HasInternet())
            {
                // The promotions tab hides search, and only LoadPartners turns it back on.
                IsSearchable = false;
                Searching = false;
                HeaderElementsIsVisible = true;
                try
                {
                    var promoToPartnersResponse = await UserServices.GetPartnersPromotions(new PartnersPromotionsRequest
                    {
                        City = City,
                        Country = "BR",
                        State = State,
                        AgreementHealthIdAlternative = "my-saude-card",
                        Latitude = "",
                        Longitude = "",
                        Format = "json-resumed",
                        Base64 = "0",
                        DescriptionSpecialized = "sales",
                        LikedOnly = "0",
                        Q = "",
                        Cached = "0",
                        Page = _page.ToString()
                    });
                    
                    HasMorePage = false;
                    if (promoToPartnersResponse.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // Cards are replaced only on a fresh load. Pagination calls append to
                            // them.
                            HotPartners.Clear();
                            TotalPage = promoToPartnersResponse.Response.TotalPages;
                            CurrentPage = 1;
                        }
                        if (CurrentPage < TotalPage)
                            HasMorePage = true;
                        else
                            HasMorePage = false;

                        var StringFunctionsObj = new StringFunctions();

                        foreach (var item in promoToPartnersResponse.Response.Items)
                        {                            
                            var partner = new Partner();
                            partner.Address = item.TypeAddressesENDCOMERCIAL?.FirstOrDefault();
                            partner.BusinessName = item.BusinessName;
                            // A non-numeric id throws here. The catch then stops the loop, keeps
                            // the cards added so far and skips the remaining pages.
                            partner.Id = Convert.ToInt32(item.Id);
                            partner.Name = item.Name;
                            partner.PartnerDiscountPercentTitle = item.PartnerSalesTitle;
                            partner.PartnerImageLogoImage = item.PartnerSalesImage;
                            partner.PartnerImageCoverMobileImage = item.PartnerSalesImage;                            

                            // These fields are overwritten on each item, so after the loop they
                            // hold the last promotion's title and HTML. PartnerSelected passes
                            // that HTML along.
                            _PartnersSalesTitle = item.PartnerSalesTitle;
                            _PartnersSalesHtml = item.PartnerSalesHtml;

                            // Each card gets the navigation service so it can open the partner on
                            // its own.
                            HotPartners.Add(new HotDealsModel
                            {
                                BusinessName = item.BusinessName,
                                Name = item.Name,
                                Navigation = _navigationService,
                                Partner = partner,
                                PartnerDiscountPercentTitle = item.PartnerSalesComplement,
                                PartnerSalesComplement = item.PartnerSalesComplement,
                                PartnerImageCoverMobileImage = item.PartnerSalesImage,
                                PartnersSalesTitle = item.PartnerSalesTitle,
                                PartnersSalesHtml = item.PartnerSalesHtml,
                                PartnerImageLogoImage = item.PartnerSalesImage
                            });
                        }
                    }

                    if (!HotPartners.Any())
                    {
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = false;
                        NoResultsVisible = true;
                    }
                    else
                    {
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = true;
                        NoResultsVisible = false;
                        // LoadedHotDeals must be set by the page before promotions load. If it is
                        // null, the exception falls into the catch below and no further pages are
                        // fetched.
                        LoadedHotDeals.Invoke();
                    }

                    if (HasMorePage)
                    {
                        // The post-increment passes the current page and then advances it, so all
                        // promotion pages are loaded eagerly, one recursive call per page. With
                        // TotalPages 3 and a first call for page 0: that call sets CurrentPage to
                        // 1, then pages 1 and 2 are requested, CurrentPage reaches 3, and 3 < 3
                        // ends the recursion.
                        await LoadHotPartnersToList(CurrentPage++, true);
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                ListPartnersIsVisible = false;
                HotDealsIsVisible = false;
                NoResultsVisible = true;
            }
        }

        public async void SearchingByWord(string word)
        {
            // Clearing first makes the results replace the current list instead of merging with it
            // by Uuid.
            Partners.Clear();
            Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
            await LoadSearchPartners(0, word);
            Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            // This restores the normal header bar once the search has completed.
            BarChange = false;
        }
        private async Task LoadSearchPartners(int _page, string word, bool fromPagination = false)
        {
            if (InternetInfo.HasInternet())
            {                
                try
                {
                    var partnersResponse = await ClinicalServices.GetPartnersAsync(new GetPartnersRequest
                    {
                        City = City,
                        AccessTokenKey = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                        Q = word,
                        Size = 50,
                        Country = "BR",
                        Format = "json-resumed",
                        LikedOnly = 0,
                        State = State,
                        Page = _page.ToString()
                    }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    if (partnersResponse.Error == null)
                    {
                        if (!fromPagination)
                        {
                            TotalPage = partnersResponse.Response.TotalPages;
                            CurrentPage = 1;
                            PartnersTemp = null;
                        }
                           

                        if (CurrentPage < TotalPage)
                            HasMorePage = true;
                        else
                            HasMorePage = false;

                        foreach (var item in partnersResponse.Response.Items)
                        {                            
                            if (item != null)
                            {
                                if (item.TypeAddressesENDCOMERCIAL != null )
                                {
                                    item.Address = item.TypeAddressesENDCOMERCIAL.FirstOrDefault();
                                    item.TypeAddressesENDCOMERCIAL = item.TypeAddressesENDCOMERCIAL;
                                }
                                   
                            }

                            if (Partners.FirstOrDefault(arg => arg.Uuid == item.Uuid) == null)
                            {
                                Partners.Add(item);
                            }
                        }
                    }
                    if (!Partners.Any())
                    {
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = false;
                        NoResultsVisible = true;
                    }
                    else
                    {
                        ListPartnersIsVisible = true;
                        HotDealsIsVisible = false;
                        NoResultsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    
                }
                finally
                {
                    // This runs even when the request fails, so the header comes back and search
                    // mode always ends.
                    HeaderElementsIsVisible = true;
                    Searching = false;
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                ListPartnersIsVisible = false;
                HotDealsIsVisible = false;
                NoResultsVisible = true;
            }
        }

        public async Task LoadFavoritePartners(int _page, bool fromPagination = false)
        {
            if (InternetInfo.HasInternet())
            {                
                Searching = false;
                HeaderElementsIsVisible = true;
                IsSearchable = false;
                try
                {
                    // LikedOnly 1 makes the server return only partners the user has liked.
                    var partnersResponse = await ClinicalServices.GetPartnersAsync(new GetPartnersRequest
                    {
                        City = City,
                        AccessTokenKey = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                        Q = "",
                        Country = "BR",
                        Format = "json-resumed",
                        Size = 50,
                        LikedOnly = 1,
                        State = State,
                        Page = _page.ToString()
                    }, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    if (partnersResponse.Error == null)
                    {
                        if (!fromPagination)
                        {
                            // The list is cleared only after a successful response, so an error
                            // keeps the previous favourites on screen.
                            Partners.Clear();
                            TotalPage = partnersResponse.Response.TotalPages;
                            CurrentPage = 1;
                            PartnersTemp = null;
                        }
                           

                        if (CurrentPage < TotalPage)
                            HasMorePage = true;
                        else
                            HasMorePage = false;
                        
                        foreach (var item in partnersResponse.Response.Items)
                        {
                            if (item != null)
                            {
                                if (item.TypeAddressesENDCOMERCIAL != null)
                                    item.Address = item.TypeAddressesENDCOMERCIAL.FirstOrDefault();
                            }

                            item.HasAgreement = !string.IsNullOrEmpty(item.PartnerAgreementHealthsTitle);

                            // The request already asks for liked partners only. Locally, a partner
                            // is kept only if it has a "favorite" reaction whose numeric value is
                            // exactly 1, so null reactions or a missing reaction exclude it. No
                            // Uuid check is made here.
                            if (item.Reactions?.Where(x => x.reactionType == "favorite")?.FirstOrDefault()?.reactionValueNumeric == 1)
                            {
                                Partners.Add(item);
                            }
                        }
                    }
                    if (!Partners.Any())
                    {
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = false;
                        NoResultsVisible = true;
                    }
                    else
                    {
                        ListPartnersIsVisible = true;
                        HotDealsIsVisible = false;
                        NoResultsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
                ListPartnersIsVisible = false;
                HotDealsIsVisible = false;
                NoResultsVisible = true;
            }
        }

        /// <summary>
        /// Only the favourites and promotions tabs are reloaded here. The store tab keeps its
        /// current list.
        /// </summary>
        public async Task CheckAndLoad()
        {
            if (this.HeartImage == Color.FromHex("#1b9ac8"))
            {
                CurrentPage = 0;
                TotalPage = 0;
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                await LoadFavoritePartners(CurrentPage);
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
            if (this.FireImage == Color.FromHex("#1b9ac8"))
            {
                CurrentPage = 0;
                TotalPage = 0;
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                await LoadHotPartnersToList(CurrentPage);
                Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
        }

        #region Commands

        public ICommand TapStore
        {
            get
            {
                return new Command(async () =>
                {
                    // Tapping the tab that is already active does nothing. Each tap reloads from
                    // page 0 with fresh counters.
                    if (this.StoreImage != Color.FromHex("#1b9ac8"))
                    {
                        StoreImage = Color.FromHex("#1b9ac8");
                        HeartImage = Color.Gray;
                        FireImage = Color.Gray;
                        CurrentPage = 0;
                        TotalPage = 0;
                        Partners.Clear();
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                        await LoadPartners(CurrentPage);
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                    }
                });
            }
        }

        public ICommand TapMyLocalization
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.NavigateAsync("CitiesListPage");
                });
            }
        }

        public ICommand TapSearch
        {
            get
            {
                return new Command(() =>
                {
                    BarChange = true;
                    Searching = true;
                    HeaderElementsIsVisible = false;

                    // The one-second delay gives the header time to switch to the search bar
                    // before focus is requested. Returning false makes the timer fire only once.
                    Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                    {
                        // Subscribers must listen for a string sender with the message
                        // "EntryFocused".
                        MessagingCenter.Send<string>("EntryFocused", "EntryFocused");
                        return false;
                    });

                    // The header icons stay disabled while searching, and TapBack enables them
                    // again.
                    IsEnableIconsHeader = false;
                });
            }
        }

        public ICommand TapSaveFilter
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });

                    PartnersSelected = new ObservableCollection<Partner>();
                    
                    // Restoring the unfiltered snapshot first makes every apply filter the full
                    // list, not the subset left by an earlier apply.
                    if (PartnersTemp != null)
                    {
                        Partners.Clear();
                        foreach (var item in PartnersTemp)
                            Partners.Add(item);
                    }

                    PartnersTemp = new ObservableCollection<Partner>();
                    
                    Filtering = false;
                    UsingFilters = false;
                    BarChange = false;
                    HeaderElementsIsVisible = true;

                    foreach (var item in Partners)
                    {
                        bool _selected = false;
                        foreach (var _category in Categorys)
                        {
                            if (_category.IsChecked && item.PartnerTypeTitle == _category.Name)
                            {
                                _selected = true;
                                break;
                            }
                        }

                        if (_selected)
                            PartnersSelected.Add(item);

                        PartnersTemp.Add(item);
                       
                    }

                    // When no category is checked or nothing matches, Partners keeps the full list
                    // instead of becoming empty. Example: with 10 partners and 3 in checked
                    // categories, 3 are shown and all 10 stay in PartnersTemp.
                    if (PartnersSelected.Count > 0)
                    {
                        Partners.Clear();
                        foreach (var i in PartnersSelected)
                            Partners.Add(i);
                    }
                                        
                    // The apply button is disabled until a category is toggled again.
                    FilteringOk = false;

                    Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                });
            }
        }

        public ICommand TapFilters
        {
            get
            {
                return new Command(async () =>
                {
                    BarChange = true;
                    Filtering = true;
                    UsingFilters = true;
                    HeaderElementsIsVisible = false;
                });
            }
        }

        public ICommand TapClean
        {
            get
            {
                return new Command(async () =>
                {
                    foreach (var i in Categorys)
                    {
                        i.IsChecked = false;
                        FilteringOk = false;
                        filtersSelecteds = 0;
                    }
                       
                });
            }
        }

        public ICommand TapHeart
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.HeartImage != Color.FromHex("#1b9ac8"))
                    {
                        StoreImage = Color.Gray;
                        HeartImage = Color.FromHex("#1b9ac8");
                        FireImage = Color.Gray;
                        CurrentPage = 0;
                        TotalPage = 0;
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                        await LoadFavoritePartners(CurrentPage);
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                    }
                });
            }
        }

        public ICommand TapFire
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.FireImage != Color.FromHex("#1b9ac8"))
                    {
                        StoreImage = Color.Gray;
                        HeartImage = Color.Gray;
                        FireImage = Color.FromHex("#1b9ac8");
                        ListPartnersIsVisible = false;
                        HotDealsIsVisible = true;
                        NoResultsVisible = false;
                        CurrentPage = 0;
                        TotalPage = 0;
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                        await LoadHotPartnersToList(CurrentPage);
                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                    }
                });
            }
        }

        public ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    // Search mode is left first, then the filter panel. Only when neither is open
                    // does the page navigate back.
                    if (this.Searching)
                    {
                        BarChange = false;
                        Searching = false;
                        HeaderElementsIsVisible = true;
                        IsEnableIconsHeader = true;
                    }
                    else if (this.Filtering)
                    {                        
                        // Leaving the filter panel unchecks every category and resets the counter,
                        // so the next panel starts empty.
                        filtersSelecteds = 0;
                        CurrentPage = 0;
                        TapClean.Execute(null);
                        
                        BarChange = false;
                        UsingFilters = false;
                        Filtering = false;
                        HeaderElementsIsVisible = true;

                        if (!this.FilteringOk)
                        {
                            Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                            // Partners is not cleared here, so the reload adds back the partners
                            // the filter hid, after those still shown. Uuids already in the list
                            // are not added twice.
                            await LoadPartners(CurrentPage);
                            Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
                        }
                        FilteringOk = false;
                        IsEnableIconsHeader = true;
                    }
                    else
                    {
                        await _navigationService.GoBackAsync();
                    }
                });
            }
        }        

        public ICommand TapSeeAll
        {
            get
            {
                return new Command(() =>
                {
                    var navParams = new NavigationParameters();
                    // The live collection itself is passed, so the promotions page sees the same
                    // cards.
                    navParams.Add("HotPartnersList", HotPartners);
                    _navigationService.NavigateAsync("HotDealsPage", navParams);
                });
            }
        }

        #endregion

        #region Navigation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // The partner returned from the detail page must still be in Partners. Only its
            // reactions are copied over, for example a changed favourite.
            if (parameters.ContainsKey("refreshObject"))
            {
                var partnerObject = parameters.GetValue<Partner>("refreshObject");
                Partners.FirstOrDefault(arg => arg.Uuid == partnerObject.Uuid).Reactions = partnerObject.Reactions;
            }
            if (parameters.ContainsKey("CityChose"))
            {
                var CityChose = (CitiesWithPartners)parameters["CityChose"];
                City = CityChose.Name;
                State = CityChose.StateAcronym;
                MyLocalizationName = City;

                // The chosen city replaces the located one, and the active tab is reloaded from
                // page 0 without waiting for it.
                LoadPartnersVoid();
            }
        }

        #endregion
    }
}
