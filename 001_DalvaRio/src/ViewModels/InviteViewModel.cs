/*
 * Backs the invite screen. Its share command opens the platform share sheet with a fixed
 * Portuguese message, title and download link, and its back command returns to the previous page.
 */
using System;
using System.Windows.Input;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class InviteViewModel : ViewModelBase
    {
        INavigationService _navigationService;

        #region [PROPERTIES]
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        private Color _backButtonColor = Color.White;
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        private Color _titleColor = Color.White;

        #endregion

        public InviteViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Taken from the inherited NavigationService property, not from the parameter; TapBack
            // relies on this field.
            _navigationService = NavigationService;
        }
        public ICommand TapShareCommand
        {
            get
            {
                // The item parameter is ignored, and a new Command is built on every read.
                // ChooserTitle is the heading that Plugin.Share gives the share chooser on
                // Android.
                return new Command<object>(async (item) =>
                {

                    await CrossShare.Current.Share(new ShareMessage
                    {
                        Text = "Agende consultas, exames e acompanhe pelo o aplicativo.",
                        Title = "Conheça o MySaúde",
                        Url = "http://app-invite.example/download"
                    }, new ShareOptions
                    {
                        ChooserTitle = "Convidar um amigo via..."
                    });
                });
            }
        }

        public ICommand TapBack
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await _navigationService.GoBackAsync();
                    });
            }
        }
    }
}
