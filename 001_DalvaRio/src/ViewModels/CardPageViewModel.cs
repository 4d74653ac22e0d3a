/*
 * Backs the user's card page. LoadData fills the displayed name and a masked CPF from the stored
 * login data, then checks the access token. The commands open the partners, health summary and
 * diary pages. Navigation to partners and health summary happens only when the internet check
 * passes; otherwise the no-connection handler runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class CardPageViewModel : BaseNavigationViewModel
    {
        
        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _userID;
        public string UserID
        {
            get => _userID;
            set => SetProperty(ref _userID, value);
        }

        /// <summary>
        /// Falls back to the bundled default image file name when no profile image is stored; the
        /// string converts implicitly to an ImageSource.
        /// </summary>
        private ImageSource _userImage = DalvaRioApplication.UserPerfilImage ?? "DefaultImageProfile.png";
        public ImageSource UserImage
        {
            get => _userImage;
            set => SetProperty(ref _userImage, value);
        }

        INavigationService _navigationService;

        public CardPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public async Task LoadData()
        {
            try
            {
                try
                {
                    // The social name takes precedence; the login name is used when it is empty or
                    // when reading People throws.
                    if (string.IsNullOrEmpty(DalvaRioApplication.People.NameSocial))
                        UserName = DalvaRioApplication.LoginUserInfo.Name;
                    else
                        UserName = DalvaRioApplication.People.NameSocial;
                }
                catch (Exception)
                {
                    UserName = DalvaRioApplication.LoginUserInfo.Name;
                }
                
                // Any failure here, including in the fallback, is swallowed by the outer catch,
                // leaving UserID unchanged.
                UserID = MaskHelper.CpfMask(DalvaRioApplication.People.Cpf);
            }
            catch (Exception)
            {
            }
            // Runs even when the fields above failed to load.
            await LoginHelper.CheckAccessToken(_navigationService, false);
        }


        public override System.Windows.Input.ICommand CardTap => new Command(() =>
        {
            ResetScreen();
        });

        public ICommand TapPartners => new Command(() =>
        {
            if (CheckInternetHelper.InternetOk())
                _navigationService.NavigateAsync("PartnersListingPage");
            else
                CheckInternetHelper.NoConnection();

        });

        private bool _diaryTap;
        public override System.Windows.Input.ICommand DiaryTap => new Command(async () =>
        {
            // The flag is true while navigation is pending, and the canExecute delegate reports it
            // to block repeated taps.
            _diaryTap = true;
            await navigationService.NavigateAsync("ConsiergeAndDiaryPage");
            _diaryTap = false;
        }, () => !_diaryTap);

        public ICommand TapPerfil => new Command(() =>
        {
            if (CheckInternetHelper.InternetOk())
                _navigationService.NavigateAsync("HealthSummary");
            else
                CheckInternetHelper.NoConnection();
        });

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            PlusImage = "PlusImage";
        }

    }
}
