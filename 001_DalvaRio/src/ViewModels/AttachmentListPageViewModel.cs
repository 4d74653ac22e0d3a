using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DalvaRio.Controls;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using static DalvaRio.Utils.Enums;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The documents of one attachment type, in the grid of GridListControl. Adding a document runs
    /// the upload of AttachmentPageViewModel for that type; its description popup answers with
    /// "ReturningDescriptionAndName2", which this page handles. The header's first icon starts the
    /// grid's selection (to delete), the second adds a document.
    /// </summary>
    public class AttachmentListPageViewModel : AttachmentPageViewModel, INavigationAware
    {
        public INavigationService _navigationService;

        private FileType _fileType;
        private ObservableCollection<AttachmentGalleryModel> _documents = new ObservableCollection<AttachmentGalleryModel>();
        private bool _gridControlIsVisible = true;
        private bool _firstIconIsVisible = true;
        private bool _secondIconIsVisible = true;
        private bool _firstIconIsEnable = true;
        private bool _secondIconIsEnable = true;
        private ImageSource _firstIcon = new FontImageSource
        {
            Glyph = "\uE92B",
            FontFamily = DalvaRioApplication.FontGoogleMaterial,
            Color = Color.White,
        };
        private ImageSource _secondIcon = new FontImageSource
        {
            Glyph = "\uE145",
            FontFamily = DalvaRioApplication.FontGoogleMaterial,
            Color = Color.White,
        };

        public AttachmentListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        #region Bindables
        public ObservableCollection<AttachmentGalleryModel> Documents
        {
            get => _documents;
            set => SetProperty(ref _documents, value);
        }

        public bool GridControlIsVisible
        {
            get => _gridControlIsVisible;
            set => SetProperty(ref _gridControlIsVisible, value);
        }

        public ImageSource FirstIcon
        {
            get => _firstIcon;
            set => SetProperty(ref _firstIcon, value);
        }

        public ImageSource SecondIcon
        {
            get => _secondIcon;
            set => SetProperty(ref _secondIcon, value);
        }

        public bool FirstIconIsVisible
        {
            get => _firstIconIsVisible;
            set => SetProperty(ref _firstIconIsVisible, value);
        }

        public bool SecondIconIsVisible
        {
            get => _secondIconIsVisible;
            set => SetProperty(ref _secondIconIsVisible, value);
        }

        public bool FirstIconIsEnable
        {
            get => _firstIconIsEnable;
            set => SetProperty(ref _firstIconIsEnable, value);
        }

        public bool SecondIconIsEnable
        {
            get => _secondIconIsEnable;
            set => SetProperty(ref _secondIconIsEnable, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Puts the grid in selection mode; its "Desistir" brings both icons back.
        /// </summary>
        public ICommand TapFirstIcon => new Command(() =>
        {
            FirstIconIsVisible = false;
            SecondIconIsEnable = false;
            MessagingCenter.Send("commandContext", "commandContext");
        });

        /// <summary>
        /// Adds a document of this page's type: an exam asks its kind first, the others go
        /// straight to the person and description.
        /// </summary>
        public ICommand TapSecondIcon => new Command(() =>
        {
            if (InternetInfo.HasInternet())
            {
                // The menu options of AttachmentPageViewModel are numbered as FileType: 1 Exam to
                // 5 SharedWithMe.
                _typeChose = (int)_fileType;
                if (_fileType == FileType.Exam)
                    OpenDescriptionSubMenuExamAsync();
                else
                    SelectDependent(0);
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
            }
        });
        #endregion

        #region Methods
        /// <summary>
        /// Closes the exam-kind popup, if open, and asks whose document it is and its description.
        /// </summary>
        public async void SelectDependent(int examSubtype)
        {
            _typeSubMenuExamChose = examSubtype;
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync(true);
            }

            var ownerAndDependents = new ObservableCollection<PersonAttachment>
            {
                new PersonAttachment
                {
                    Name = DalvaRioApplication.LoginUserInfo.Name,
                    IsResponsable = true
                }
            };
            // Without the dependents list only the user is offered.
            try
            {
                var dependentsResponse = await UserServices.GetDependents();
                foreach (var dependent in dependentsResponse.Response)
                {
                    ownerAndDependents.Add(new PersonAttachment
                    {
                        Name = dependent.RelatedPersonName,
                        DependentItem = dependent
                    });
                }
            }
            catch (Exception)
            {
            }

            await PopupNavigation.Instance.PushAsync(new EntryAndSelectPopUp(ownerAndDependents, 2), true);
        }

        /// <summary>
        /// Fills the grid with the documents of fileType kept for the user's record, one at a time
        /// so that each tile gets its tap. Online, the user's own documents (SharedWithMe: those
        /// shared with the user) are fetched from the server first. An empty type shows the grid's
        /// placeholder.
        /// </summary>
        public async Task LoadDataAsync(FileType fileType, SyncDataToAnalize syncDataToAnalize = null)
        {
            _fileType = fileType;
            var images = new Images();

            if (InternetInfo.HasInternet())
            {
                try
                {
                    await images.DownloadClinicalImagesAsync("f4188d9c-ea30-4647-b6f6-9ead7d07e4fe", fileType == FileType.SharedWithMe ? "shared" : "own");
                }
                catch (Exception)
                {
                }
            }

            var files = await App.Database.GetAttachmentFileByTypeAsyncByEhrId(fileType.ToString(), DalvaRioApplication.EHRInfo.Id);

            Documents.Clear();
            if (!files.Any())
            {
                Documents.Add(new AttachmentGalleryModel { IsNull = true, FileType = fileType.ToString() });
                return;
            }

            foreach (var file in files.OrderByDescending(arg => arg.ImageOriginDate))
            {
                Documents.Add(new AttachmentGalleryModel
                {
                    FileName = file.FileName,
                    FileType = file.FileType,
                    Description = file.Description,
                    ImageSource = GetThumbnail(images, file),
                    ImageUri = file.Uri ?? string.Empty,
                    ProviderName = file.ProviderName ?? string.Empty,
                    CompositionUuid = file.CompositionUuid ?? string.Empty
                });
            }
        }

        /// <summary>
        /// Rebuilds the tiles from the documents already loaded, so they open their file again
        /// when tapped.
        /// </summary>
        public void LoadOnlyThumbs()
        {
            var documents = Documents.ToList();
            Documents.Clear();
            foreach (var document in documents)
            {
                Documents.Add(document);
            }
        }

        /// <summary>
        /// Pictures show their downloaded thumbnail or else the picture itself (both are kept under
        /// the last segment of the document's Uri); PDFs and Word files show their icon.
        /// </summary>
        private ImageSource GetThumbnail(Images images, AttachmentFile file)
        {
            var extension = file.FileName.Split('.').LastOrDefault();
            if (extension == "pdf")
                return "GridPdfIcon";
            if (extension == "doc" || extension == "docx")
                return "DocIcon";

            var hash = file.Uri?.Split('/').LastOrDefault();
            var bytes = images.GetByteArrayImageByName($"thumb_{hash}") ?? images.GetByteArrayImageByName($"{hash}.{extension}");
            if (bytes == null)
                return "DefaultImageProfile.png";
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        private static string TitleOf(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Exam:
                    return "Exames";
                case FileType.Recipe:
                    return "Receitas";
                case FileType.SickNote:
                    return "Atestados";
                case FileType.SharedWithMe:
                    return "Compartilhados Comigo";
                case FileType.Report:
                    return "Relatórios";
                default:
                    return "Outros";
            }
        }
        #endregion

        /// <summary>
        /// "AttachmentType" names the type to list; coming back from a document or the PDF picker
        /// reloads the same type. The PDF picker's choice is uploaded as on AttachmentPage.
        /// </summary>
        public new async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("AttachmentType"))
            {
                _fileType = parameters.GetValue<FileType>("AttachmentType");
                Title = TitleOf(_fileType);
                SecondIconIsVisible = _fileType != FileType.SharedWithMe && _fileType != FileType.Report;
            }

            await LoadDataAsync(_fileType);
        }
    }
}
