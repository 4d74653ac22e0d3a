/*
 * Holds one scheduled service for display and routes its cancellation. OnNavigatedTo reads the
 * service when the page is opened from a list, and TapCancelService passes it on to
 * CancelServicePage. When that page comes back here with "IsCancelService", this page goes back
 * again at once and forwards the flag, so the list learns of the cancellation without the user
 * staying on the detail view.
 */
using System.Windows.Input;
using DalvaRio.Service.APIObjects;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Shows the service chosen in the schedule lists ("SelectedService") and offers its
    /// cancellation on CancelServicePage, which takes it as "Service". A cancellation made there
    /// goes straight back to the list, which reloads on "IsCancelService".
    /// </summary>
    public class ScheduledServiceDetailPageViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;

        public ScheduledServiceDetailPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        private ServiceScheduled _selectedService;
        public ServiceScheduled SelectedService
        {
            get => _selectedService;
            set => SetProperty(ref _selectedService, value);
        }

        /// <summary>
        /// The header colours start fixed: a blue bar with a white title and back button.
        /// </summary>
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        private Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }

        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        private string _title = "Detalhes do agendamento";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });

        /// <summary>
        /// Each read of the property builds a new Command; the service sent is whatever
        /// SelectedService holds when the user taps.
        /// </summary>
        public ICommand TapCancelService => new Command(async () =>
        {
            await _navigationService.NavigateAsync("CancelServicePage", new NavigationParameters { { "Service", SelectedService } });
        });

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("SelectedService"))
            {
                // A value of another type becomes null through the "as" cast, which leaves nothing
                // to show.
                SelectedService = parameters["SelectedService"] as ServiceScheduled;
            }

            if (parameters.ContainsKey("IsCancelService"))
            {
                // Only the key is checked, and the flag is always forwarded as true. The back
                // navigation's task isn't awaited, since this method returns void.
                _navigationService.GoBackAsync(new NavigationParameters { { "IsCancelService", true } });
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
