/*
 * Fills an about page with the app version and build number, read through DependencyService from
 * the platform's IAppVersion implementation, plus the configured environment name. LoadInfo runs
 * once in the constructor, and any text not yet set when something throws stays empty.
 */
using DalvaRio.Infra;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class AppInfoPageViewModel : ViewModelBase
    {
        private INavigationService _navigationService;

        /// <summary>
        /// Empty defaults are what the view shows if LoadInfo fails before setting them.
        /// </summary>
        private string _version = "";
        private string _buildAndEnvironment = "";
        private Color _navigationBarColor = Color.Transparent;
        private Color _backButtonColor = Color.Gray;
        private Color _titleColor = Color.White;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService"></param>
        public AppInfoPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            LoadInfo();
        }
        public string Version { get => _version; set => SetProperty(ref _version, value); }
        public string BuildAndEnvironment { get => _buildAndEnvironment; set => SetProperty(ref _buildAndEnvironment, value); }
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        public void LoadInfo()
        {
            try
            {
                // The platform service is resolved separately for each text. The build text adds
                // DalvaRioConfiguration.Environment in parentheses.
                this.Version = $"Versão: {DependencyService.Get<IAppVersion>().GetVersion()}";

                this.BuildAndEnvironment = $"build: {DependencyService.Get<IAppVersion>().GetBuild()} ({DalvaRioConfiguration.Environment})";
            }
            catch (Exception e)
            {}
        }
        /// <summary>
        /// A new Command is built on each read of this property, and it only pops the page.
        /// </summary>
        public ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });
    }
}
