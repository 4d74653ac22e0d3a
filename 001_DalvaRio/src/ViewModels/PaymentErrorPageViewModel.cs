/*
 * Backs a payment-error screen that shows a description text and offers an OK command that goes
 * back one page. While the back navigation runs, the enabled flag is turned off.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class PaymentErrorPageViewModel : ViewModelBase
    {
        string _errorDescription;

        public string ErrorDescription
        {
            get => _errorDescription;
            set
            {
                SetProperty(ref _errorDescription, value);
                RaisePropertyChanged(nameof(ErrorDescription));
            }
        }

        public bool OkCommandIsEnable
        {
            get => _okCommandIsEnable;
            set
            {
                SetProperty(ref _okCommandIsEnable, value);
                RaisePropertyChanged(nameof(OkCommandIsEnable));
            }
        }
        bool _okCommandIsEnable = true;

        readonly INavigationService _navigationService;

        public PaymentErrorPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            ErrorDescription = "Lorem ipsum dolor sit amet, consectetur adipiscing elit.";
        }

        public ICommand OkCommand => new Command(async () =>
        {
            // Turning the flag off while navigation is pending lets a bound button ignore repeated
            // taps.
            OkCommandIsEnable = false;

            try
            {
                // Any exception from going back is caught, so the flag below is always restored.
                await _navigationService.GoBackAsync();
            }
            catch (Exception)
            {

            }

            OkCommandIsEnable = true;
        });
    }
}
