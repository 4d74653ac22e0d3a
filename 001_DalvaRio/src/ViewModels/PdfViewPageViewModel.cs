/*
 * Displays a PDF attachment and offers to share or delete it. OnNavigatedTo builds a local file
 * path from the navigation parameters. If a saved copy exists, it is reused; otherwise the bytes
 * are downloaded with the stored access token and saved first. Either way, the resulting path is
 * published through MessagingCenter under "UpdatePdf". The loading dialog opened in the
 * constructor is closed at the end of OnNavigatedTo, whether loading succeeded, failed or was
 * skipped. The share and delete commands both depend on documentUri and compositionUuid, which are
 * filled during navigation, so they only work once that step has run.
 */
using System;
using System.Net;
using System.Windows.Input;
using DalvaRio.Infra;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Prism.Navigation;
using Acr.UserDialogs;
using Xamarin.Forms;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.APIRequest;
using System.Linq;
using Prism.Unity;
using System.Web;
using Xamarin.Essentials;
using static DalvaRio.Utils.Enums;
using DalvaRio.Service.AsyncOff;
using DalvaRio.Service.APIObjects;
using FFImageLoading.Forms;


namespace DalvaRio.ViewModels
{
    public class PdfViewPageViewModel : ViewModelBase
    {
        #region Propriedades Publicas
        /// <summary>
        /// Holds downloaded bytes. On Android it is reset to null right after the file is saved and
        /// sent, so only an iOS download leaves it filled.
        /// </summary>
        public byte[] document;
        /// <summary>
        /// Local path returned by Images.GetDocumentUriByName for "&lt;last segment of
        /// imageUri&gt;.&lt;extension of imageName&gt;". TapSecondIcon shares this path, and
        /// TapFirstIcon deletes the file named by its last segment.
        /// </summary>
        public string documentUri;
        /// <summary>
        /// Used as the share title and as the page title when providerName is empty.
        /// </summary>
        public string documentName;
        /// <summary>
        /// Identifies the attachment both in the local database lookups and in the server delete
        /// call.
        /// </summary>
        public string compositionUuid;
        #endregion

        #region Propriedades Privadas
        private INavigationService _navigationService;
        private string _title;
        private ImageSource _firstIcon = new FontImageSource
        {
            Glyph = "\uE92B",
            FontFamily = DalvaRioApplication.FontGoogleMaterial,
            Color = Color.White,
        };
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _chevronBackColor = Color.White;
        private Color _titleColor = Color.White;
        private ImageSource _secondIcon = new FontImageSource
        {
            Glyph = "\uE80D",
            FontFamily = DalvaRioApplication.FontGoogleMaterial,

            Color = Color.White,
        };
        private Color _firstIconColor = Color.White;
        private Color _secondIconColor = Color.White;
        /// <summary>
        /// Starts hidden and is only set after the database lookup in OnNavigatedTo finishes, so
        /// the delete icon never shows before the attachment type is known.
        /// </summary>
        private bool _firstIconIsVisible = false;
        private bool _secondIconIsVisible = true;
        private bool _firstIconIsEnable = true;
        private bool _secondIconIsEnable = true;
        #endregion

        #region Construtor
        public PdfViewPageViewModel(INavigationService navigationService)
            :base(navigationService)
        {
            _navigationService = navigationService;
            // Posted to the main thread so the dialog call runs on the UI thread. It is paired
            // with the HideLoading posted at the end of OnNavigatedTo.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("");
            });
        }
        #endregion

        #region Métodos Publicos
        /// <summary>
        /// Declared async void, so Prism does not await it. The type lookup below runs in its own
        /// main-thread callback and can finish before or after the PDF loads.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("compositionUuid"))
            {
                compositionUuid = parameters.GetValue<string>("compositionUuid");
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var attachment = await App.Database.GetAttachmentFileByCompositionUuidAsync(compositionUuid);
                    // Both sides are compared as strings because the stored FileType is text. A
                    // SharedWithMe file keeps the delete icon hidden; every other type shows it.
                    if (attachment.FileType.ToString() == FileType.SharedWithMe.ToString())
                    {
                        FirstIconIsVisible = false;
                    }
                    else
                    {
                        FirstIconIsVisible = true;
                    }
                });
            }

            // On platforms other than Android and iOS no file is loaded, but the loading dialog is
            // still hidden at the end.
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (parameters.ContainsKey("SelectedPdf"))
                    {
                        Images _image = new Images();
                        // Example: SelectedPdf "Exame" and imageName "scan.pdf" give "Exame.pdf".
                        // If imageName has no dot, the whole name becomes the extension, e.g.
                        // "Exame.scan".
                        documentName = _image.ReturnDocumentNameWithAccents($"{parameters.GetValue<string>("SelectedPdf")}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}");
                        documentUri = _image.GetDocumentUriByName($"{parameters.GetValue<string>("imageUri").Split('/').LastOrDefault()}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}");
                        
                        if (parameters.ContainsKey("providerName"))
                        {
                            // Title falls back to documentName when providerName is null or empty.
                            // If the key is absent, Title keeps its current value.
                            Title = !string.IsNullOrEmpty(parameters.GetValue<string>("providerName")) ? parameters.GetValue<string>("providerName") : documentName;
                        }

                        // A non-null result means a copy is already saved under "<id>.<ext>", so
                        // the path is sent without any network call.
                        if (_image.GetByteArrayImageByName($"{parameters.GetValue<string>("imageUri").Split('/').LastOrDefault()}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}") != null)
                        {
                            MessagingCenter.Send(_image.GetDocumentUriByName($"{parameters.GetValue<string>("imageUri").Split('/').LastOrDefault()}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}"), "UpdatePdf");
                        }
                        else
                        {
                            if (parameters.ContainsKey("imageUri"))
                            {
                                using (WebClient _webClient = new WebClient())
                                {
                                    // The token is appended as a query string, e.g. ".../abc123"
                                    // becomes ".../abc123?accessTokenKey=<token>".
                                    document = await _webClient.DownloadDataTaskAsync(new Uri(parameters.GetValue<string>("imageUri") + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));
                                    // The value SaveDocument returns for the written file is what
                                    // the "UpdatePdf" subscriber receives.
                                    MessagingCenter.Send(_image.SaveDocument($"{parameters.GetValue<string>("imageUri").Split('/').LastOrDefault()}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}", document), "UpdatePdf");
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        // Drops the array once it has been written to disk and
                                        // sent.
                                        document = null;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in this branch, whether from string handling, the download or
                    // the save, leads to this one generic alert. Execution then continues to the
                    // HideLoading call below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.Alert("Não foi possível carregar o arquivo.", "Atenção", "Ok");
                    });
                }
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (parameters.ContainsKey("SelectedPdf"))
                    {
                        Images _image = new Images();
                        documentName = _image.ReturnDocumentNameWithAccents($"{parameters.GetValue<string>("SelectedPdf")}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}");
                        documentUri = _image.GetDocumentUriByName($"{parameters.GetValue<string>("imageUri").Split('/').LastOrDefault()}.{parameters.GetValue<string>("imageName").Split('.').LastOrDefault()}");
                        
                        if (parameters.ContainsKey("providerName"))
                        {
                            Title = !string.IsNullOrEmpty(parameters.GetValue<string>("providerName")) ? parameters.GetValue<string>("providerName") : documentName;
                        }

                        // Unlike the Android branch, the file name for the lookup and the save is
                        // taken from the last segment of documentUri.
                        if (_image.GetByteArrayImageByName(documentUri.Split('/').LastOrDefault()) != null)
                        {
                            MessagingCenter.Send(documentUri, "UpdatePdf");
                        }
                        else
                        {
                            if (parameters.ContainsKey("imageUri"))
                            {
                                using (WebClient _webClient = new WebClient())
                                {
                                    document = await _webClient.DownloadDataTaskAsync(new Uri(parameters.GetValue<string>("imageUri") + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));
                                    MessagingCenter.Send( _image.SaveDocument(documentUri.Split('/').LastOrDefault(), document), "UpdatePdf");
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.Alert("Não foi possível carregar o arquivo.", "Atenção", "Ok");
                    });
                }
            }

            // Reached after either platform branch, including the caught-failure path, so the
            // constructor's loading dialog is always closed here.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.HideLoading();
            });
        }
        #endregion

        #region Eventos e Chamadas
        /// <summary>
        /// Each read of the property builds a new Command.
        /// </summary>
        public ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }

        /// <summary>
        /// Any failure from the share sheet is caught and ignored, leaving the page unchanged.
        /// </summary>
        public ICommand TapSecondIcon
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await Share.RequestAsync(new ShareFileRequest
                        {
                            Title = documentName,
                            File = new ShareFile(documentUri)
                        });
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Runs confirm, then server delete, then local cleanup. The local file and database row
        /// are only removed after the server call reports a success status, so a failed request
        /// keeps the local copy. Any exception is swallowed, and finally always hides the loading
        /// dialog.
        /// </summary>
        public ICommand TapFirstIcon
        {
            get
            {
                return new Command(async () =>
                {
                    var deleteDocument = new ConfirmConfig
                    {
                        Title = "Atenção",
                        Message = $"Você realmente deseja realmente excluir o arquivo?",
                        OkText = "Ok",
                        CancelText = "Cancelar"
                    };

                    if (await UserDialogs.Instance.ConfirmAsync(deleteDocument))
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading();
                            var attachment = await App.Database.GetAttachmentFileByCompositionUuidAsync(compositionUuid);
                            var parameters = new NavigationParameters();
                            // Maps the stored string to the enum value passed back to the previous
                            // page. Any type not listed here, SharedWithMe included, adds no
                            // AttachmentType parameter.
                            if (FileType.Exam.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", FileType.Exam);
                            }
                            else if (FileType.Others.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", FileType.Others);
                            }
                            else if (FileType.Recipe.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", FileType.Recipe);
                            }
                            else if (FileType.SickNote.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", FileType.SickNote);
                            }

                            var response = await Service.Services.ClinicalServices.DeleteComposition(compositionUuid, DalvaRioApplication.EHRInfo.Id, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                            if (response.IsSuccessStatusCode)
                            {
                                Images _images = new Images();
                                // Deletes by file name only, i.e. the last path segment of
                                // documentUri.
                                _images.DeleteImage($"{documentUri.Split('/').LastOrDefault()}");
                                await App.Database.DeleteAttachmentAsync(attachment.Id);
                                // Goes back only after both local deletions have completed.
                                await _navigationService.GoBackAsync(parameters);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        finally
                        {
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                });
            }
        }
        #endregion

        #region Bindables
        public ImageSource FirstIcon
        {
            get { return _firstIcon; }
            set { SetProperty(ref _firstIcon, value); }
        }
        public ImageSource SecondIcon
        {
            get { return _secondIcon; }
            set { SetProperty(ref _secondIcon, value); }
        }
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }
        public Color ChevronBackColor
        {
            get { return _chevronBackColor; }
            set { SetProperty(ref _chevronBackColor, value); }
        }
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }
        public Color FirstIconColor
        {
            get { return _firstIconColor; }
            set { SetProperty(ref _firstIconColor, value); }
        }
        public Color SecondIconColor
        {
            get { return _secondIconColor; }
            set { SetProperty(ref _secondIconColor, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public bool FirstIconIsVisible
        {
            get { return _firstIconIsVisible; }
            set { SetProperty(ref _firstIconIsVisible, value); }
        }
        public bool SecondIconIsVisible
        {
            get { return _secondIconIsVisible; }
            set { SetProperty(ref _secondIconIsVisible, value); }
        }
        public bool FirstIconIsEnable
        {
            get { return _firstIconIsEnable; }
            set { SetProperty(ref _firstIconIsEnable, value); }
        }
        public bool SecondIconIsEnable
        {
            get { return _secondIconIsEnable; }
            set { SetProperty(ref _secondIconIsEnable, value); }
        }
        #endregion
    }
}
