/*
 * Browses a device folder, listing PDF and Word files and its subfolders for selection. Tapping a
 * folder opens another instance of this page for that folder, so deeper folders stack up as pages.
 * Tapping a file goes back with the item under "PdfUri". When a page receives "PdfUri" on return
 * from a deeper page, it goes back again with it. This way the chosen file passes back through
 * every stacked folder page to the page that started browsing.
 */
using DalvaRio.Models;
using Acr.UserDialogs;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Prism.Navigation;

namespace DalvaRio.ViewModels
{
    public class PdfFileNavigationPageViewModel : ViewModelBase
    {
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

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        Color _titleColor = Color.White;

        public ObservableCollection<TypeOfArchive> ListOfArchives { get; set; }

        public string ActualyFolder { get; set; }

        INavigationService _navigationService { get; set; }

        public PdfFileNavigationPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            ListOfArchives = new ObservableCollection<TypeOfArchive>();
        }

        public async Task LoadItemsOnFolder(string folder)
        {
            // The list is rebuilt from scratch. Files come first and then subfolders, each in the
            // order the Directory calls return them.
            ListOfArchives.Clear();

            foreach (string file in Directory.GetFiles(folder))
            {
                // The type is the text after the last dot, compared case-sensitively.
                // "/docs/a.b.pdf" gives "pdf", while "scan.PDF" and names without a dot match
                // nothing and are skipped.
                string[] item = file.Split('.');
                string type = item.LastOrDefault().ToString();

                if (type == "pdf")
                {
                    // Name is the text after the last '/', so "/docs/a.b.pdf" shows as "a.b.pdf".
                    // Uri keeps the full path.
                    ListOfArchives.Add(new TypeOfArchive() {
                        Name = file.Split('/').LastOrDefault().ToString(),
                        Type = file.Split('.').LastOrDefault().ToString(),
                        IconItem = "GridPdfIcon",
                        Uri = file
                    });
                }
                else if(type == "doc" || type == "docx")
                {
                    ListOfArchives.Add(new TypeOfArchive()
                    {
                        Name = file.Split('/').LastOrDefault().ToString(),
                        Type = file.Split('.').LastOrDefault().ToString(),
                        IconItem = "DocIcon",
                        Uri = file
                    });
                }
            }

            foreach(string dir in Directory.GetDirectories(folder))
            {
                // The "dir" type is the marker NavigatingFolders checks to decide between opening
                // a folder and returning a file.
                ListOfArchives.Add(new TypeOfArchive()
                {
                    Name = dir.Split('/').LastOrDefault().ToString(),
                    Type = "dir",
                    IconItem = "PasteIcon",
                    Uri = dir
                });
            }
        }

        public async Task GoToViewPdfPage(TypeOfArchive typeOfArchive)
        {
            NavigationParameters parameters = new NavigationParameters();
            // The whole item is passed back, not just its path, so the receiving page gets name,
            // type and Uri together.
            parameters.Add("PdfUri", typeOfArchive);

            await _navigationService.GoBackAsync(parameters);
           
        }

        /// <summary>
        /// Entry point for a tapped item. Folders push a new page with the folder path, and
        /// anything else is returned to the previous page.
        /// </summary>
        public async Task NavigatingFolders(TypeOfArchive typeOfArchive)
        {
            if(typeOfArchive.Type == "dir")
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("folder", typeOfArchive.Uri);
                await _navigationService.NavigateAsync("PdfFileNavigationPage", parameters);
            }
            else
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("PdfUri", typeOfArchive);
                await _navigationService.GoBackAsync(parameters);
            }
        }

        public ICommand TapBack
        {
            get
            {
                return new Command(() => {
                    _navigationService.GoBackAsync();
                });
            }
        }
        /// <summary>
        /// If both "ListOfPdfsUris" and "folder" are present, the second load clears and replaces
        /// the first, so the folder contents win.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("ListOfPdfsUris"))
            {
                LoadItemsOnFolder(parameters.GetValue<string>("ListOfPdfsUris"));
            }

            if (parameters.ContainsKey("folder"))
            {
                LoadItemsOnFolder(parameters.GetValue<string>("folder"));
            }

            // Reached when a deeper folder page went back with a chosen file. Forwarding it
            // continues the return chain toward the page that opened the browser.
            if (parameters.ContainsKey("PdfUri"))
            {
                GoToViewPdfPage(parameters.GetValue<TypeOfArchive>("PdfUri"));
            }

        }
    }
}
