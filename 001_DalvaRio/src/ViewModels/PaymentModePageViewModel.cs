/*
 * Lists the payment modes for a city, grouped for display, and forwards the user's choice to the
 * exam selection page. Navigation into the page supplies a search value and a city, and the city
 * triggers the first load through UserServices. The search icon and close commands swap the header
 * between title mode and search-entry mode. Text typed into SearchResult reloads the list filtered
 * by that text. Selecting an item sends the stored search value, the chosen payment and the city
 * on to "ExamSelectPage".
 */
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Net.Http;
using System.Net;
using DalvaRio.Helpers;

namespace DalvaRio.ViewModels
{
    public class PaymentModePageViewModel : BindableBase, INavigationAware
    {
        public string Title
        {
            get => _title;

            set
            {
                SetProperty(ref _title, value);
            }
        }

        string _title = "Modalidade de Pagamento";

        public bool HeaderElementsIsVisible
        {
            get { return _headerElementsIsVisible; }
            set { SetProperty(ref _headerElementsIsVisible, value); }
        }
        bool _headerElementsIsVisible = true;

        public bool BarChange
        {
            get { return _barChange; }
            set { SetProperty(ref _barChange, value); }
        }

        bool _barChange;

        public bool TitleIsVisible
        {
            get { return _titleIsVisible; }
            set { SetProperty(ref _titleIsVisible, value); }
        }

        bool _titleIsVisible = true;

        public bool EntrySearchingIsVisible
        {
            get { return _entrySearchingIsVisible; }
            set { SetProperty(ref _entrySearchingIsVisible, value); }
        }

        bool _entrySearchingIsVisible;

        public bool SeachIconIsVisible
        {
            get { return _seachIconIsVisible; }
            set { SetProperty(ref _seachIconIsVisible, value); }
        }

        bool _seachIconIsVisible = true;

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        Color _navigationBarColor = Color.FromHex("#1b9ac8");

        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }

        Color _backButtonColor = Color.White;

        public Color CloseButtonColor
        {
            get => _closeButtonColor;
            set => SetProperty(ref _closeButtonColor, value);
        }

        Color _closeButtonColor = Color.White;

        public Color SearchIconColor
        {
            get => _searchIconColor;
            set => SetProperty(ref _searchIconColor, value);
        }

        Color _searchIconColor = Color.White;

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        Color _titleColor = Color.White;

        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        INavigationService _navigationService;

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        bool _destiny;

        string _searchText;

        public Payment PaymentModeSelected
        {
            get { return _paymentModeSelected; }
            set
            {
                // A null assignment, such as a list clearing its selection, is ignored, so it
                // never triggers navigation.
                if (value != null)
                {
                    // Clearing the field first makes SetProperty see a change even when the same
                    // item is picked again, since it only returns true when the old and new values
                    // differ. Without this, re-selecting the last choice would not navigate.
                    _paymentModeSelected = null;

                    if (SetProperty(ref _paymentModeSelected, value))
                    {
                        // The search value and city come from OnNavigatedTo, so they are null if
                        // that page did not pass them.
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("SelectedSearch", _selectedSearch);
                        parameters.Add("PaymentModeSelected", _paymentModeSelected);
                        parameters.Add("SelectedCity", _city);

                        _navigationService.NavigateAsync("ExamSelectPage", parameters);                       
                    }
                }    
            }
        }

        Payment _paymentModeSelected;

        public ICommand TapBack
        {     
            get
            {
                 return new Command(async () => {
                    await _navigationService.GoBackAsync();
                });
            }
        }

        public ICommand TapSearch
        {
            get
            {
                // Search mode hides the title and header elements and shows the entry instead.
                // BarChange presumably switches the bar styling in the view.
                return new Command( () => {

                    HeaderElementsIsVisible = false;

                    BarChange = true;

                    TitleIsVisible = false;

                    EntrySearchingIsVisible = true;

                    SeachIconIsVisible = false;

                });
            }
        }

        public ICommand TapClose
        {
            get
            {
                // Restores title mode and resets SearchResult to empty, and that setter then
                // reloads the unfiltered list.
                return new Command(() => {
                    HeaderElementsIsVisible = true;

                    BarChange = false;

                    TitleIsVisible = true;

                    EntrySearchingIsVisible = false;

                    SeachIconIsVisible = true;

                    SearchResult = string.Empty;
                });
            }
        }

        public string SearchResult
        {
            get => _searchResult;
            set
            {
                SetProperty(ref _searchResult, value);

                // A reload runs only for text longer than three characters or for an empty string.
                // For example, "card" (4 chars) queries the service, "car" does nothing, and
                // clearing the entry reloads everything. Loads from here pass isAutoComplete true,
                // so no loading dialog appears while typing.
                if (_searchResult != null)
                {
                    if (_searchResult.Length > 3)
                    {
                        GetPaymentModeAsync(_searchResult, true);
                    }
                    else if (_searchResult == string.Empty)
                    {
                        GetPaymentModeAsync("", true);
                    }
                }
            }
        }

        string _searchResult;

        public IList<PaymentMode> Itens { get; set; }

        public List<ObservableCollection<string, PaymentMode>> GroupedData { get; set; }

        /// <summary>
        /// Holds the last successful result sorted by Text. It is rebuilt on every load that
        /// returns items.
        /// </summary>
        List<Payment> Payments { get; set; }

        /// <summary>
        /// Bound list of groups. It is cleared and refilled in place instead of being replaced, so
        /// the view keeps the same collection instance.
        /// </summary>
        public ObservableCollection<ObservableCollection<string, Payment>> GroupedPayments { get; set; }

        string _selectedSearch;

        public PaymentModePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Payments = new List<Payment>();

            GroupedPayments = new ObservableCollection<ObservableCollection<string, Payment>>();
        }

        /// <summary>
        /// Set only from the "SelectedCity" navigation parameter. Every service query uses it.
        /// </summary>
        CityInfo _city { get; set; }

        async Task GetPaymentModeAsync(string query = "", bool isAutoComplete = false)
        {
            // The token check runs before the try block, so an exception thrown here is not
            // handled by the catches below.
            await LoginHelper.CheckAccessToken(_navigationService, false);

            try
            {
                if (!isAutoComplete)
                {
                    UserDialogs.Instance.ShowLoading();
                }

                // A null query becomes an empty string before it is sent, so the service always
                // gets a string.
                if (query == null)
                {
                    query = "";
                }

                var source = await UserServices.GetPaymentMode(_city, query);

                if (source.Error == null)
                {
                    // The old groups are removed only when the service reports no error. After a
                    // failed call the previous list stays visible.
                    GroupedPayments.Clear();

                    if (source.Response.Items != null && source.Response.Items.Count > 0)
                    {
                        Payments = source.Response.Items.OrderBy(x => x.Text).ToList();

                        // Monta nova collection com os grupos + seus items respectivos ordenado pelo titulo
                        foreach (var o in Payments.OrderBy(p => p.Text).GroupBy(p => p.Group.ToString()).Select(p => new ObservableCollection<string, Payment>(p)).ToList().AsEnumerable().Reverse().ToList())
                        {
                            GroupedPayments.Add(o);
                        }
                    }

                    // HideLoading is called on every path, including autocomplete loads that never
                    // showed the dialog.
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();

                    await UserDialogs.Instance.AlertAsync(new AlertConfig()
                    {
                        Message = source.Error.Description,
                        Title = "Alerta"
                    });
                }
            }
            catch (WebException)
            {
                // Network-level failures only close the loading dialog and show no message. Other
                // exceptions also display their text in an alert.
                UserDialogs.Instance.HideLoading();
            }
            catch (HttpRequestException)
            {
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();

                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                {
                    Title = "Alerta",
                    Message = e.Message
                });
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Both keys are optional. Only the presence of "SelectedCity" starts a load, and that load
        /// shows the loading dialog.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("SelectedSearch"))
            {
                // Stored as text so it can be passed on unchanged when a payment is selected.
                _selectedSearch = parameters["SelectedSearch"].ToString();
            }

            if (parameters.ContainsKey("SelectedCity"))
            {
                _city = (CityInfo)parameters["SelectedCity"];
                GetPaymentModeAsync("", false);
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
