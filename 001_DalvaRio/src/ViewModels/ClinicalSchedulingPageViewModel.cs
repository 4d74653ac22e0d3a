/*
 * Drives a scheduling screen where the user adds or removes a consultation and picks a quantity,
 * with the total recomputed at a fixed unit price of 59. QuantityNumber holds the count, and
 * QuantityText and TotalPrice are the bindable strings derived from it. The checkout command
 * passes both the count and the price on to the checkout page.
 */
using Acr.UserDialogs;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ClinicalSchedulingPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Shows or hides the remove controls. TapAdd and TapRemove toggle it together with
        /// MarginGrid.
        /// </summary>
        bool _removeStackIsVisible;
        Thickness _marginGrid = new Thickness(5);
        public bool RemoveStackIsVisible
        {
            get => _removeStackIsVisible;
            set => SetProperty(ref _removeStackIsVisible, value);
        }
        public Thickness MarginGrid
        {
            get => _marginGrid;
            set => SetProperty(ref _marginGrid, value);
        }

        /// <summary>
        /// The initial text matches QuantityNumber = 1 at 59 per unit.
        /// </summary>
        string _totalPrice = "R$59,00";
        public string TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        string _quantityText = "1";
        public string QuantityText
        {
            get => _quantityText;
            set => SetProperty(ref _quantityText, value);
        }

        /// <summary>
        /// This property is not bindable itself, so the commands copy it into QuantityText after
        /// each change.
        /// </summary>
        public int QuantityNumber { get; set; }

        private INavigationService _navigationService;

        public ClinicalSchedulingPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            QuantityNumber = 1;
        }

        #region Commands

        public System.Windows.Input.ICommand TapAdd
        {
            get => new Command(() =>
            {
                // The guard makes the toast and margin change happen only when the state actually
                // flips, so repeated taps do nothing.
                if (RemoveStackIsVisible == false)
                {
                    UserDialogs.Instance.Toast("Consulta adicionada.");
                    RemoveStackIsVisible = true;
                    MarginGrid = new Thickness(5);
                }
            });
        }

        public System.Windows.Input.ICommand TapRemove
        {
            get => new Command(() =>
            {
                if (RemoveStackIsVisible == true)
                {
                    UserDialogs.Instance.Toast("Consulta removida.");
                    RemoveStackIsVisible = false;
                    // Thickness(45, 5) gives 45 on the left and right and 5 on the top and bottom.
                    MarginGrid = new Thickness(45, 5);
                }
            });
        }

        public System.Windows.Input.ICommand TapMore
        {
            get => new Command(() =>
            {
                QuantityNumber += 1;
                QuantityText = QuantityNumber.ToString();
                // For example, QuantityNumber 3 gives "R$177,00". The cents part is always the
                // literal ",00".
                TotalPrice = "R$" + (QuantityNumber * 59).ToString() + ",00";
            });
        }

        public System.Windows.Input.ICommand TapLess
        {
            get => new Command(() =>
            {
                // The quantity never drops below 1, and tapping at 1 leaves both texts unchanged.
                if (QuantityNumber != 1)
                {
                    QuantityNumber -= 1;
                    QuantityText = QuantityNumber.ToString();
                    TotalPrice = "R$" + (QuantityNumber * 59).ToString() + ",00";
                }

            });
        }

        public System.Windows.Input.ICommand TapAddAndCheckout
        {
            get => new Command(() =>
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                // Quantity is passed as an int and Price as the already formatted string, not as a
                // number.
                navigationParameters.Add("Quantity", QuantityNumber);
                navigationParameters.Add("Price", TotalPrice);

                _navigationService.NavigateAsync("CheckoutPage", navigationParameters);
            });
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
