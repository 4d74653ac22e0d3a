/*
 * Runs the attachments screen, from choosing a document to sending it to the clinical record. The
 * plus icon opens a category popup. OpenDescriptionMenuAsync and OpenDescriptionSubMenuExamAsync
 * store the category and exam subtype, then offer the user and their dependents as owners.
 * OpenOptionMenuAsync or CheckEhr then fix the file type, the description and the target EHR, and
 * let the user take a photo, pick from the gallery or choose a document. Each source ends in
 * UploadDocumentAsync, which reads the shared fields _type, _description, dependentEhrId,
 * _typeSubMenuExamChose and UserImage, so those calls must come first. After a network error the
 * picture is kept locally, and SendErrorImages retries it when the page is next built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Controls;
using DalvaRio.Helpers;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using static DalvaRio.Utils.Enums;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Debug = System.Diagnostics.Debug;
using Color = Xamarin.Forms.Color;
using Command = Xamarin.Forms.Command;
using DependencyService = Xamarin.Forms.DependencyService;
using Device = Xamarin.Forms.Device;
using ImageSource = Xamarin.Forms.ImageSource;
using StreamImageSource = Xamarin.Forms.StreamImageSource;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Prism view model implementing INavigationAware, so OnNavigatedTo can receive a chosen
    /// document. Its public menu methods such as OpenDescriptionMenuAsync and CheckEhr are not
    /// called from inside this class; they are the entry points for the popups.
    /// </summary>
    public class AttachmentPageViewModel : BindableBase, INavigationAware
    {
        #region Private Attributes

        private bool _isVisibleImageUser;
        #endregion

        #region Public Attributes
        /// <summary>
        /// Defaults for the header: title text and the colours of the bar, back chevron, title and
        /// plus icon. Prism's SetProperty raises a change only when the new value differs.
        /// </summary>
        private string _title = "Anexos";
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _chevronBackColor = Color.White;
        private Color _titleColor = Color.White;
        private Color _plusIconColor = Color.White;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public Color ChevronBackColor
        {
            get => _chevronBackColor;
            set => SetProperty(ref _chevronBackColor, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }
        public Color PlusIconColor
        {
            get => _plusIconColor;
            set => SetProperty(ref _plusIconColor, value);
        }

        public bool IsVisibleImageUser
        {
            get { return _isVisibleImageUser; }
            set { SetProperty(ref _isVisibleImageUser, value); }
        }

        /// <summary>
        /// Platform services come from Xamarin's DependencyService in the constructor; only the
        /// navigation service is injected.
        /// </summary>
        private ICameraService _cameraService;
        private ISaveImageService _saveImageService;
        private IGalleryImageService _galleryImageService;
        private INavigationService _navigationService;

        /// <summary>
        /// File category sent with the upload and stored locally. OpenOptionMenuAsync sets it from
        /// _typeChose, and SendErrorImages sets it from each stored row.
        /// </summary>
        private FileType _type;
        /// <summary>
        /// Annotation copied into the upload request, the composition and the local AttachmentFile
        /// row.
        /// </summary>
        private string _description;
        /// <summary>
        /// Null or empty means the logged-in user's own EHR (DalvaRioApplication.EHRInfo.Id).
        /// Otherwise uploads, folders and local rows go to this dependent record.
        /// </summary>
        private string dependentEhrId;

        /// <summary>
        /// Category number from the first popup. Values 1 to 5 map to a FileType in
        /// OpenOptionMenuAsync; any other value leaves _type as it was.
        /// </summary>
        protected int _typeChose;
        /// <summary>
        /// Exam subtype from the subtype popup, 1 to 4. Its default of 0 makes
        /// FileSubtypedescription and FileSubtypei18n return empty strings.
        /// </summary>
        protected int _typeSubMenuExamChose;
        /// <summary>
        /// Rebuilt on each owner menu. It holds only dependents whose CreateEHR call came back
        /// without an Error.
        /// </summary>
        private List<DependentItem> _dependentItems;

        private ImageSource _userImage;

        /// <summary>
        /// Picture to upload. UploadDocumentAsync reads its bytes by casting it to
        /// StreamImageSource, so it must be set before a non-PDF upload starts.
        /// </summary>
        public ImageSource UserImage
        {
            get => _userImage;
            set
            {
                if (_userImage != value)
                {
                    _userImage = value;
                    RaisePropertyChanged(nameof(UserImage));
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves the camera, gallery and picture-storage services, then starts retrying pending
        /// uploads.
        /// </summary>
        public AttachmentPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _cameraService = DependencyService.Get<ICameraService>();
            _galleryImageService = DependencyService.Get<IGalleryImageService>();
            _saveImageService = DependencyService.Get<ISaveImageService>();
            // Not awaited: the constructor returns while retries are still running.
            // SendErrorImages catches its own exceptions.
            SendErrorImages();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public virtual ICommand TapBack => new Command(async () => { await _navigationService.GoBackAsync(); });

        public virtual ICommand TapPlusIcon =>
            new Command(async () =>
            {
                // The category popup opens only when connected; otherwise the user gets the
                // connection alert.
                if (InternetInfo.HasInternet())
                {
                    ObservableCollection<ModalItems> options = new ObservableCollection<ModalItems>();
                    // Option values 1 to 4 match the _typeChose cases in OpenOptionMenuAsync and
                    // the labels in GetDocumentTypeById. Type = 0 sets these apart from the exam
                    // subtype list, which uses Type = 1.
                    options.Add(new ModalItems() { Option = 1, IconImage = "examModal.png", Title = "Exame", Type = 0 });
                    options.Add(new ModalItems() { Option = 2, IconImage = "prescriptionModal.png", Title = "Receita", Type = 0 });
                    options.Add(new ModalItems() { Option = 3, IconImage = "attestationModal.png", Title = "Atestado", Type = 0 });
                    options.Add(new ModalItems() { Option = 4, IconImage = "othersModal.png", Title = "Outros", Type = 0 });
                    await PopupNavigation.Instance.PushAsync(new PopUps(options, "Escolha o tipo de anexo:"), true);
                }
                else
                {
                    InternetInfo.DisplayAlertCheckYourConnection();
                }
            });

        /// <summary>
        /// These six commands differ only in the FileType passed as "AttachmentType" to
        /// AttachmentListPage, which shows the stored documents of that category.
        /// </summary>
        public ICommand TapExam =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.Exam);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });

        public ICommand TapRecipe =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.Recipe);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });

        public ICommand TapAttestation =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.SickNote);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });

        public ICommand TapOthers =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.Others);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });

        public ICommand TapSharedWithMe =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.SharedWithMe);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });

        public ICommand TapReports =>
            new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("AttachmentType", FileType.Report);
                await _navigationService.NavigateAsync("AttachmentListPage", parameters);
            });
        #endregion

        #region Method

        /// <summary>
        /// Opens the PDF browser with its root path. Android gets the path asynchronously through
        /// ReturnRootPath, other platforms synchronously through GetRoothPath. The chosen file
        /// comes back as "PdfUri" in OnNavigatedTo.
        /// </summary>
        public async void GoToSelectPdf()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("ListOfPdfsUris", await DependencyService.Get<IFileService>().ReturnRootPath());
                await _navigationService.NavigateAsync("PdfFileNavigationPage", parameters);
            }
            else
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("ListOfPdfsUris", DependencyService.Get<IFileService>().GetRoothPath());
                await _navigationService.NavigateAsync("PdfFileNavigationPage", parameters);
            }

        }

        /// <summary>
        /// Opens the description sub menu exam asynchronous.
        /// </summary>
        public async void OpenDescriptionSubMenuExamAsync()
        {
            // Option numbers 1 to 4 are the subtype values that FileSubtypedescription and
            // FileSubtypei18n translate.
            ObservableCollection<ModalItems> options = new ObservableCollection<ModalItems>()
            {
                new ModalItems() {Option = 1, Title = "Laboratorial", Type = 1},
                new ModalItems() {Option = 2, Title = "Imagem", Type = 1},
                new ModalItems() {Option = 3, Title = "Medicina Personalizada (genoma)", Type = 1},
                new ModalItems() {Option = 4, Title = "Outro", Type = 1}
            };
            await PopupNavigation.Instance.PushAsync(new PopUps(options,
                "Escolha o tipo do exame:"), true);
        }

        /// <summary>
        /// Opens the option menu asynchronous.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="ehrId">The dependent's record; null for the user's own.</param>
        public async void OpenOptionMenuAsync(string description, string ehrId = null)
        {
            // Closes the owner popup. Any failure to pop is ignored so the source menu still
            // appears.
            try
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }

            // Kept in fields because the camera and gallery callbacks, and the navigation back
            // from the PDF page, bring no description or EHR with them.
            _description = description;
            dependentEhrId = ehrId;

            // For example, _typeChose 3 gives SickNote. No case sets Report, so a Report upload
            // cannot start from this menu.
            switch (_typeChose)
            {
                case 1:
                    _type = FileType.Exam;
                    break;
                case 2:
                    _type = FileType.Recipe;
                    break;
                case 3:
                    _type = FileType.SickNote;
                    break;
                case 4:
                    _type = FileType.Others;
                    break;
                case 5:
                    _type = FileType.SharedWithMe;
                    break;
            }

            // The camera and gallery callbacks call UploadDocumentAsync directly. "Selecionar
            // Documento" reaches it through GoToSelectPdf and OnNavigatedTo.
            var config = new ActionSheetConfig();
            config.Add("Tirar uma Foto", () => { OpenCamera(); });
            config.Add("Abrir Galeria de Imagens", () => { OpenGallery(); });
            config.Add("Selecionar Documento", () => { GoToSelectPdf(); });
            config.SetCancel("Cancelar");
            UserDialogs.Instance.ActionSheet(config);
        }

        /// <summary>
        /// Resolves the EHR for the chosen dependent and then opens the source menu. If CreateEHR
        /// returns an Error, dependentEhrId stays null and the file goes to the user's own record.
        /// </summary>
        public async void CheckEhr(DependentItem dependent, string description,
            SyncDataToAnalize syncDataToAnalize = null)
        {
            // Cleared first so an EHR left over from an earlier dependent is never reused after a
            // failed call.
            dependentEhrId = null;
            var createdEhr = await ClinicalServices.CreateEHR(dependent.UuidtRelatedPerson,
                DalvaRioApplication.SubjectNamespace, DalvaRioApplication.AccessTokenToLogin);
            if (createdEhr.Error == null)
            {
                // Debug-only bookkeeping, done only when IsDebug is set and a sync record was
                // passed. It stores that record's Id in the shared list and inserts the list into
                // the local database.
                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                {
                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                }

                dependentEhrId = createdEhr.Response.Id;
            }

            OpenOptionMenuAsync(description, dependentEhrId);
        }

        /// <summary>
        /// Opens the description menu asynchronous.
        /// </summary>
        /// <param name="type">The type.</param>
        public async void OpenDescriptionMenuAsync(int type, SyncDataToAnalize syncDataToAnalize = null)
        {
            // Closes the category popup before opening the next step, then stores the chosen
            // category for OpenOptionMenuAsync.
            await PopupNavigation.Instance.PopAsync(true);
            _typeChose = type;
            // Exams (1) go to the subtype popup first. Every other category goes straight to
            // choosing the owner.
            if (type == 1)
            {
                ObservableCollection<ModalItems> options = new ObservableCollection<ModalItems>()
                {
                    new ModalItems() {Option = 1, Title = "Laboratorial", Type = 1},
                    new ModalItems() {Option = 2, Title = "Imagem", Type = 1},
                    new ModalItems() {Option = 3, Title = "Medicina Personalizada (genoma)", Type = 1},
                    new ModalItems() {Option = 4, Title = "Outro", Type = 1}
                };
                await PopupNavigation.Instance.PushAsync(new PopUps(options,
                    "Escolha o tipo do exame:"), true);
            }
            else
            {
                try
                {
                    var dependentsResponse = await UserServices.GetDependents();
                    // The logged-in user is always the first entry, marked IsResponsable and with
                    // no DependentItem. Dependents follow in service order.
                    ObservableCollection<PersonAttachment> ownerAndDependents = new ObservableCollection<PersonAttachment>()
                    {
                        new PersonAttachment()
                        {
                          Name = DalvaRioApplication.LoginUserInfo.Name,
                          IsResponsable = true
                        }
                    };
                    _dependentItems = new List<DependentItem>();
                    _dependentItems.Clear();
                    // Any exception in this block, including a null Response, lands in the catch,
                    // which offers the user alone.
                    if (dependentsResponse.Response.Any())
                    {
                        foreach (var dependent in dependentsResponse.Response)
                        {
                            // One CreateEHR call per dependent, awaited one after another.
                            // Dependents whose call returns an Error are dropped. With three
                            // dependents where only the second fails, the popup lists the user,
                            // the first and the third.
                            var createdEhr = await ClinicalServices.CreateEHR(dependent.UuidtRelatedPerson,
                                DalvaRioApplication.SubjectNamespace, DalvaRioApplication.AccessTokenToLogin);
                            if (createdEhr.Error == null)
                            {
                                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                                {
                                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize =
                                        syncDataToAnalize.Id;
                                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                                }

                                _dependentItems.Add(dependent);
                            }
                        }
                    }

                    foreach (var item in _dependentItems)
                    {
                        ownerAndDependents.Add(new PersonAttachment()
                        {
                            Name = item.RelatedPersonName,
                            DependentItem = item
                        });
                    }

                    // The popup receives the owner list; the user's choice then leads to
                    // OpenOptionMenuAsync or CheckEhr.
                    await PopupNavigation.Instance.PushAsync(
                        new EntryAndSelectPopUp(ownerAndDependents, 1), true);
                }
                catch (Exception e)
                {
                    // Fallback owner list with the logged-in user only, so a service failure still
                    // lets them attach to their own record.
                    ObservableCollection<PersonAttachment> ownerAndDependents = new ObservableCollection<PersonAttachment>()
                    {
                        new PersonAttachment()
                        {
                          Name = DalvaRioApplication.LoginUserInfo.Name,
                          IsResponsable = true
                        }
                    };
                    await PopupNavigation.Instance.PushAsync(
                        new EntryAndSelectPopUp(ownerAndDependents, 1), true);
                }
            }
        }

        /// <summary>
        /// Opens the description sub menu exam asynchronous.
        /// </summary>
        /// <param name="type">The type.</param>
        public async void OpenDescriptionSubMenuExamAsync(int type, SyncDataToAnalize syncDataToAnalize = null)
        {
            // Same owner selection as the non-exam branch of OpenDescriptionMenuAsync. It is
            // reached after the exam subtype popup, whose choice is kept in _typeSubMenuExamChose.
            await PopupNavigation.Instance.PopAsync(true);
            _typeSubMenuExamChose = type;
            try
            {
                var dependentsResponse = await UserServices.GetDependents();
                ObservableCollection<PersonAttachment> ownerAndDependents = new ObservableCollection<PersonAttachment>()
                {
                    new PersonAttachment()
                    {
                        Name = DalvaRioApplication.LoginUserInfo.Name,
                        IsResponsable = true
                    }
                };
                _dependentItems = new List<DependentItem>();
                _dependentItems.Clear();
                if (dependentsResponse.Response.Any())
                {
                    foreach (var dependent in dependentsResponse.Response)
                    {
                        var createdEhr = await ClinicalServices.CreateEHR(dependent.UuidtRelatedPerson,
                            DalvaRioApplication.SubjectNamespace, DalvaRioApplication.AccessTokenToLogin);
                        if (createdEhr.Error == null)
                        {
                            if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                            {
                                DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                                await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                            }

                            _dependentItems.Add(dependent);
                        }
                    }
                }

                foreach (var item in _dependentItems)
                {
                    ownerAndDependents.Add(new PersonAttachment()
                    {
                        Name = item.RelatedPersonName,
                        DependentItem = item
                    });
                }

                await PopupNavigation.Instance.PushAsync(
                    new EntryAndSelectPopUp(ownerAndDependents, 1), true);
            }
            catch (Exception e)
            {
                ObservableCollection<PersonAttachment> ownerAndDependents = new ObservableCollection<PersonAttachment>()
                {
                    new PersonAttachment()
                    {
                       Name = DalvaRioApplication.LoginUserInfo.Name,
                       IsResponsable = true
                    }
                };
                await PopupNavigation.Instance.PushAsync(
                    new EntryAndSelectPopUp(ownerAndDependents, 1), true);
            }
        }

        /// <summary>
        /// Camera callback. UserImage is set before the upload because UploadDocumentAsync reads
        /// the bytes from it. The name is a fresh GUID plus ".jpg", and the upload is not awaited.
        /// </summary>
        private async void PictureTakenFunction(PictureTakenEventArgs e)
        {
            UserImage = e.ImageSource;
            Guid guid = Guid.NewGuid();
            string nameFile = guid + ".jpg";
            UploadDocumentAsync(nameFile, "jpg");
        }

        /// <summary>
        /// The extension is the text after the last dot of the gallery URI. "photo.PNG" gives
        /// "PNG", which FileTypeCode accepts because it lower-cases. A URI with no dot gives the
        /// whole URI as the extension, which ends in the unsupported-format alert.
        /// </summary>
        private async void GalleryImageSelected(ImageSourceEventArgs e)
        {
            UserImage = e.ImageSource;
            var names = e.Uri.Split('.');
            Guid guid = Guid.NewGuid();
            string nameFile = guid + "." + names.LastOrDefault();
            UploadDocumentAsync(nameFile, names.LastOrDefault());
        }

        /// <summary>
        /// Retries files kept locally with a false situation for the user's own record. Each is
        /// sent through UploadDocumentAsync with the extension after its last dot, one after
        /// another, as the upload reads the picture, type and description held by the page. Any
        /// failure, including the token check, is swallowed so the screen still opens.
        /// </summary>
        public async Task SendErrorImages()
        {
            // Without a connection nothing is retried; the rows stay for the next time the page is
            // built.
            if (InternetInfo.HasInternet())
            {
                try
                {
                    await LoginHelper.CheckAccessToken(_navigationService, false);
                    // Only rows for the logged-in user's own EHR are fetched. dependentEhrId is
                    // still null at construction, so the uploads also target that record.
                    var images = await App.Database.GetAttachmentFileBySituationAndEhrAsync(false, DalvaRioApplication.EHRInfo.Id);
                    foreach (var image in images)
                    {
                        // The picture kept in "temp" goes out again as it was filed; the old row gives way to the new one.
                        await App.Database.DeleteAttachmentAsync(image.Id);
                        // The stream factory reads the stored picture again each time the stream
                        // is opened, so the cast in UploadDocumentAsync sees a StreamImageSource.
                        UserImage = ImageSource.FromStream(() => new MemoryStream(_saveImageService.GetPicture(image.FileName)));
                        // The stored type name must match a FileType member. An unknown name
                        // throws, and the catch below ends the remaining retries.
                        _type = (FileType)Enum.Parse(typeof(FileType), image.FileType);
                        _description = image.Description;
                        // Awaited so each upload finishes before the next row overwrites
                        // UserImage, _type and _description.
                        await UploadDocumentAsync(image.FileName, image.FileName.Split('.').LastOrDefault());
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The camera and gallery services report back through PictureTakenFunction and
        /// GalleryImageSelected.
        /// </summary>
        private void OpenCamera()
        {
            _cameraService.TakePicture(PictureTakenFunction);
        }

        private void OpenGallery()
        {
            _galleryImageService.SelectImage(GalleryImageSelected);
        }

        /// <summary>
        /// Sends one file. The extension must have a format code. It reads the bytes, uploads them
        /// and creates a folder, and on success creates a composition, links it to the folder and
        /// saves a persisted local row. Web or HTTP errors keep the file in "temp" for
        /// SendErrorImages. The loading indicator is hidden on every path.
        /// </summary>
        public async Task UploadDocumentAsync(string fileName, string extension)
        {
            // Holds the bytes for the network catch below. It stays null if that catch is reached
            // before they are read.
            byte[] image = null;
            UserDialogs.Instance.ShowLoading("");
            try
            {
                // A null code means an unsupported format. Nothing is sent and only the alert at
                // the end of this block is shown.
                if (FileTypeCode(extension) != null)
                {
                    byte[] file = null;
                    Images images = new Images();
                    // Chosen by the file name, not the extension argument. "Exame.PDF" is
                    // lower-cased to match ".pdf" and is read from disk; all other names are read
                    // from UserImage.
                    if (!fileName.ToLower().EndsWith(".pdf", StringComparison.CurrentCulture))
                    {
                        try
                        {
                            // A failed read, such as UserImage not being a StreamImageSource, is
                            // only written to debug output and file stays null.
                            file = StreamHelper.StreamToByte(await ((StreamImageSource)UserImage).Stream(new System.Threading.CancellationToken(false)));
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine(e);
                        }
                    }
                    else
                    {

                        try
                        {
                            // Here fileName is a path on the device. iOS and Android read it the
                            // same way; other platforms leave file null.
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    using (Stream input = new FileStream(fileName, FileMode.Open))
                                    {
                                        using (var ms = new MemoryStream())
                                        {
                                            input.CopyTo(ms);
                                            file = ms.ToArray();
                                        }
                                    }
                                    break;
                                case Device.Android:
                                    using (Stream input = new FileStream(fileName, FileMode.Open))
                                    {
                                        using (var ms = new MemoryStream())
                                        {
                                            input.CopyTo(ms);
                                            file = ms.ToArray();
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine(e);
                        }
                    }

                    StringFunctions stringFunctions = new StringFunctions();
                    AttachmentRequest fileInfo = new AttachmentRequest()
                    {
                        AccessToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                        EHRId = string.IsNullOrEmpty(dependentEhrId) ? DalvaRioApplication.EHRInfo.Id : dependentEhrId,
                        Url = "docsup-docsup-uploadbytesarray",
                        Composition = "[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/" +
                                      "events[at0002]:0/data[at0003]/items[at0004]/value/uri",
                        TemplateId = "f4188d9c-ea30-4647-b6f6-9ead7d07e4fe",
                        TemplateName = "Multimedia with annotations",
                        TemplateDescription = "To record multimedia files (exams results, medical prescription, etc.) with annotations",
                        ApplicationRegisterId = "YOUR_APPLICATION_REGISTER_ID",
                        FileName = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') +
                                   "." + fileName.Split('.').LastOrDefault().ToLower(),
                        Appliance = "api.ehrvendor.example",
                        FileType = _type.ToString(),
                        Description = _description,
                    };

                    image = file;
                    var result = await DocsUpServices.DocsUpUploadAsync(file, fileInfo, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    string folderAttachment = null;

                    // The folder request is made whatever the upload result. Its type comes from
                    // GetFolderType, so a null is passed for SharedWithMe.
                    var folderCreated = await ClinicalServices.CreateFolder(string.IsNullOrEmpty(dependentEhrId) ? DalvaRioApplication.EHRInfo.Id : dependentEhrId, GetFolderType(_type.ToString()));

                    // When the folder call fails, folderAttachment stays null and that null goes
                    // to AssociateFolder later.
                    if (folderCreated.IsSuccessStatusCode)
                    {
                        var folderResponse = JObject.Parse(await folderCreated.Content.ReadAsStringAsync());
                        folderAttachment = (string)folderResponse.SelectToken("folderId");
                    }
                    
                    // Only a successful upload gets a composition, since the composition points to
                    // result.Response.Url.
                    if (result.Error == null)
                    {
                        DateTimeMethods date = new DateTimeMethods();
                        string originDate = date.ConvertDateTimeToISOStringFormat(DateTime.Now, false);
                        // FileFormat reuses the same code as the gate above. UuidPerson is always
                        // the logged-in user's, while the EHR argument below follows
                        // dependentEhrId.
                        PersonDailyHealthRequest personDailyHealthRequest = new PersonDailyHealthRequest()
                        {
                            FileNameAndExtension = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') +
                                                             "." + fileName.Split('.').LastOrDefault().ToLower(),
                            FileFormat = FileTypeCode(extension),
                            FileType = _type.ToString(),
                            FileTypei18n = FileTypei18n(_type.ToString()),
                            FileSubtype = FileSubtypedescription(_typeSubMenuExamChose),
                            FileSubtypei18n = FileSubtypei18n(_typeSubMenuExamChose),
                            FileDocsUpUri = result.Response.Url,
                            FileAnnotation = _description,
                            FileDateEvent = originDate,
                            UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                            UuidDomain = DalvaRioApplication.SubjectNamespace,
                            RefType = "PERSON",
                            LifeCycle = "true",
                            JsonFormat = "JSON_FLAT",
                            PartySelf = "true"
                        };
                        // Three timestamps from the same helper: one inside the request and two as
                        // separate arguments, with the boolean flag set to false and then true.
                        var createdComposition = await ClinicalServices.AttachmentDailyHealth(personDailyHealthRequest,
                            date.ConvertDateTimeToISOStringFormat(DateTime.Now, false),
                            date.ConvertDateTimeToISOStringFormat(DateTime.Now, true),
                            DalvaRioApplication.AccessTokenToLogin,
                            string.IsNullOrEmpty(dependentEhrId)
                                ? DalvaRioApplication.EHRInfo.Id
                                : dependentEhrId);
                        if (createdComposition.Error == null)
                        {
                            // Linking happens before the local save, so the stored row carries the
                            // composition Id and upload URL of a completed send.
                            await ClinicalServices.AssociateFolder(folderAttachment, createdComposition.Response.Id);
                            SaveFileLocaly(fileName, file, _type, true, createdComposition.Response.Id, result.Response.Url);
                            UserDialogs.Instance.Toast("Documento adicionado com sucesso.", TimeSpan.FromSeconds(2));
                        }
                        else
                        {
                            // The composition failed but the file is already uploaded. The local
                            // row keeps the upload URL with IsPersisted false, and the service's
                            // error text is shown.
                            SaveFileLocaly(fileName, file, _type, false, createdComposition.Response.Id, result.Response.Url);
                            await UserDialogs.Instance.AlertAsync(new AlertConfig()
                            {
                                Message = createdComposition.Error.Description
                            });
                        }
                    }
                    else
                    {
                        // The upload failed: the row is kept with an empty composition Id and a
                        // generic alert is shown.
                        SaveFileLocaly(fileName, file, _type, false, "", result.Response.Url);
                        await UserDialogs.Instance.AlertAsync(new AlertConfig()
                        {
                            Title = "Alerta",
                            Message = "Houve um erro ao fazer upload do documento."
                        });
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Formato de imagem ou arquivo não suportado.");
                }
            }
            catch (Exception e) when (e is WebException || e is HttpRequestException)
            {
                await UserDialogs.Instance.AlertAsync("Parece que você está sem acesso à internet. Iremos armazenar as informações para enviá-las ao servidor quando possível.");
                Images images = new Images();
                StringFunctions stringFunctions = new StringFunctions();
                _saveImageService.SavePicture(stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') +
                                              "." + fileName.Split('.').LastOrDefault().ToLower(), image, "temp");
                DateTimeMethods date = new DateTimeMethods();
                var attachmentInfo = new AttachmentInfo()
                {
                    FileName = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') +
                            "." + fileName.Split('.').LastOrDefault().ToLower(),
                    ImageOriginDate = date.ConvertDateTimeToISOStringFormat(DateTime.Now, false)
                };
                // A separate AttachmentInfo row records the cleaned name and the time of the
                // failed attempt.
                await App.Database.SaveAttachmentAsync(attachmentInfo);
                // Kept as not persisted, so SendErrorImages sends it once the connection is back.
                SaveFileLocaly(fileName, image, _type, false, "", "");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                {
                    Title = "Alerta",
                    Message = "Houve um erro ao fazer upload do documento."
                });
            }
            finally
            {
                // Runs on every path, including the unsupported-format alert, so the loading
                // indicator never stays up.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Writes the AttachmentFile row and a local copy of the bytes. A persisted file also earns
        /// 3 points. The EHR and description come from the shared fields, not from parameters.
        /// </summary>
        public async void SaveFileLocaly(string fileName, byte[] file, FileType fileType, bool isPersisted, string compositionId, string docsUpImageHash = null)
        {
            Images images = new Images();
            StringFunctions function = new StringFunctions();
            DateTimeMethods date = new DateTimeMethods();
            AttachmentFile attachment = new AttachmentFile()
            {
                CompositionUuid = compositionId,
                FileName = function.RemoveAll(images.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') +
                           "." + fileName.Split('.').LastOrDefault().ToLower(),
                Description = _description,
                FileType = fileType.ToString(),
                IsPersisted = isPersisted,
                EhrID = string.IsNullOrEmpty(dependentEhrId) ? DalvaRioApplication.EHRInfo.Id : dependentEhrId,
                ImageOriginDate = date.ConvertDateTimeToISOStringFormat(DateTime.Now, false),
                DocsUpHashValue = docsUpImageHash.Split('/').LastOrDefault(),
                Uri = docsUpImageHash
            };
            await App.Database.SaveAttachmentFileAsync(attachment);
            // The local copy is named after that URL segment plus the lower-cased extension. With
            // "abc123" and "scan.PNG" the file is "abc123.png".
            images.SaveDocument(docsUpImageHash.Split('/').LastOrDefault() + "." + fileName.Split('.').LastOrDefault().ToLower(), file);
            if (isPersisted)
            {
                // A single 3-point Scoring row per persisted upload, marked unsynced. ScoreOf
                // reads the _type field, which every call in this class also passes as fileType.
                Scoring score = new Scoring()
                {
                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                    PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                    RegisterDate = DateTime.Now,
                    ScoreOfId = attachment.Id,
                    ScoreOf = _type.ToString(),
                    FileHash = docsUpImageHash.Split('/').LastOrDefault(),
                    ScoreValue = 3,
                    SyncStatus = false
                };
                await App.Database.SaveScoreAsync(score);
                // Running total per user. The first persisted upload creates it at 3; later ones
                // add 3, so 9 becomes 12.
                var analiticalScore = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                if (analiticalScore == null)
                {
                    AnaliticalScoring newScore = new AnaliticalScoring()
                    {
                        TotalScore = 3,
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                    };
                    await App.Database.SaveAnaliticalScoringAsync(newScore);
                }
                else
                {
                    analiticalScore.TotalScore += 3;
                    await App.Database.UpdateAnaliticalScoringAsync(analiticalScore);
                }
            }
        }

        /// <summary>
        /// Portuguese label for category numbers 1 to 5; any other number gives an empty string.
        /// </summary>
        public string GetDocumentTypeById(int type)
        {
            switch (type)
            {
                case 1:
                    return "Exame";
                case 2:
                    return "Receita";
                case 3:
                    return "Atestado";
                case 4:
                    return "Anexo";
                case 5:
                    return "Documento";
                default:
                    return "";
            }
        }

        #endregion

        #region Api call
        //Array de data type da OPENEHR
        /// <summary>
        /// Filetypecodes this instance.
        /// </summary>
        public string FileTypeCode(string extension)
        {
            switch (extension.ToLower())
            {
                case "cgm":
                    return "425";
                case "fig":
                    return "426";
                case "png":
                    return "427";
                case "tiff":
                    return "428";
                case "jpg":
                    return "429";
                case "jpeg":
                    return "429";
                case "txt":
                    return "418";
                case "pdf":
                    return "518";
                case "dcm":
                    return "637";
                case "doc":
                    return "517";
                case "docx":
                    return "517";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Filetypes the i18n.
        /// </summary>
        /// <param name="type">The type.</param>
        public string FileTypei18n(string type)
        {
            switch (type)
            {
                case "Exam":
                    return "TXA-0540";
                case "Recipe":
                    return "TXA-1095";
                case "SickNote":
                    return "TXA-1096";
                case "Others":
                    return "TXA-0086";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Folder code for a category. Report has one here though FileTypei18n has none;
        /// SharedWithMe and any other name give null.
        /// </summary>
        public string GetFolderType(string type)
        {
            switch (type)
            {
                case "Exam":
                    return "TXA-1138";
                case "Recipe":
                    return "TXA-1321";
                case "SickNote":
                    return "TXA-1320";
                case "Report":
                    return "TXA-1318";
                case "Others":
                    return "TXA-0463";
                default:
                    return null;
            }
        }

        

        /// <summary>
        /// Fileps the type of the subtype.
        /// </summary>
        /// <param name="subtype">The subtype.</param>
        public string FileSubtypei18n(int subtype)
        {
            switch (subtype)
            {
                case 1:
                    return "TXA-1097";
                case 2:
                    return "TXA-0496";
                case 3:
                    return "TXA-1098";
                case 4:
                    return "TXA-0086";
                case 6:
                    return "TXA-1317";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Filesubtypes the description.
        /// </summary>
        /// <param name="subtype">The subtype.</param>
        public string FileSubtypedescription(int subtype)
        {
            switch (subtype)
            {
                case 1:
                    return "Laboratorial";
                case 2:
                    return "Imagem";
                case 3:
                    return "Medicina Personalizada (genoma)";
                case 4:
                    return "Outro";
                default:
                    return "";
            }
        }

        #endregion

        /// <summary>
        /// Nothing happens when the page is left.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// A returned document comes as "PdfUri". Its Uri is both the path read in
        /// UploadDocumentAsync and the source of the extension: "/docs/report.pdf" gives "pdf". The
        /// upload is not awaited.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("PdfUri"))
            {
                UploadDocumentAsync(parameters.GetValue<TypeOfArchive>("PdfUri").Uri, parameters.GetValue<TypeOfArchive>("PdfUri").Uri.Split('.').LastOrDefault());
            }
        }

        /// <summary>
        /// Nothing happens before the page is shown.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
