/*
 * Help page model that offers two fixed menu entries, a contact page and an app-data page, each
 * carrying the name of the page to open. The view passes that name, or a web address, as a command
 * parameter. The commands then either navigate through Prism or hand the address to the device to
 * open. Title and colours are fixed defaults.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DalvaRio.Models;
using Prism.Navigation;
using Xamarin.Forms;
using DalvaRio.Service.Infra;

namespace DalvaRio.ViewModels
{
    public class HelpPageViewModel : BaseNavigationViewModel
    {
        INavigationService _navigationService;

        string _title = "Ajuda";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }

        Color _titleColor = Color.White;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }



        public HelpPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;

            // Only the first entry has a description, and HasDescription tells the view which
            // entry that is.
            HelpList = new ObservableCollection<HelpItem>();

            HelpList.Add(new HelpItem
            {
                Title = "Fale Conosco",
                Description = "Dúvidas? Precisa de Ajuda?",
                HasDescription = true,
                Page = "TalkToUs"
            });

            HelpList.Add(new HelpItem
            {
                Title = "Dados do App",
                HasDescription = false,
                Page = "AppInfoPage"
            });
        }

        public ICommand TapNavigateToWeb => new Command(url =>
        {
            // The parameter must be an absolute URL string; a null or relative value makes the Uri
            // constructor throw.
            Device.OpenUri(new Uri(url as string));
        });

        public ICommand TapNavigateToPage => new Command(async item =>
        {
            // Expects a page name such as a HelpItem's Page, for example "TalkToUs". A parameter
            // that is not a string becomes null before NavigateAsync is called.
            string page = item as string;
            await _navigationService.NavigateAsync(page);
        });

        public ICommand TapBack => new Command(async () => await _navigationService.GoBackAsync());

        public ObservableCollection<HelpItem> HelpList { get; set; }
    }
}
