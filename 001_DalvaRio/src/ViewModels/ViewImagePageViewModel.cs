/*
 * Shows one stored image attachment full screen and lets the user share or delete it.
 * OnNavigatedTo reads the navigation parameters: a composition id decides whether the first icon
 * is shown, and an image name plus URI locate the bytes. It looks in the local store first,
 * otherwise downloads the image and saves it locally. The loading dialog shown by the constructor
 * is hidden at the end of OnNavigatedTo on both the success and failure paths. The share command
 * uses the local path found while loading. The delete command removes the server composition, the
 * local files and the database row, then goes back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ViewImagePageViewModel : ViewModelBase
    {
        #region Atributos
        public Action<CachedImage> AddImage { get; set; }
        private INavigationService _navigationService;
        private Infra.IImageResizer _imageResizer;

        #region Variáveis

        /// <summary>
        /// Bytes fetched from the server when no local copy exists; they stay null when the image
        /// is found locally.
        /// </summary>
        public byte[] document = default(byte[]);
        /// <summary>
        /// Local file path resolved from the same file key as the image bytes; the share command
        /// shares this path.
        /// </summary>
        public string documentUri = default(string);
        /// <summary>
        /// Name received as "imageName". Its extension is appended to every local file key, and it
        /// serves as the share title and the fallback page title.
        /// </summary>
        public string documentName = default(string);
        /// <summary>
        /// Composition id received on navigation; the delete command uses it to look up the
        /// attachment and remove it on the server.
        /// </summary>
        public string compositionUuid = default(string);
        #endregion
        #endregion
        
        #region Propriedades

        ImageSource _source;
        public ImageSource Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        ImageSource _firstIcon = new FontImageSource { Glyph = "\ue92b", FontFamily = DalvaRioApplication.FontGoogleMaterial, Color = Color.White };
        public ImageSource FirstIcon
        {
            get { return _firstIcon; }
            set { SetProperty(ref _firstIcon, value); }
        }

        ImageSource _secondIcon = new FontImageSource { Glyph = "\ue80d", FontFamily = DalvaRioApplication.FontGoogleMaterial, Color = Color.White };
        public ImageSource SecondIcon
        {
            get { return _secondIcon; }
            set { SetProperty(ref _secondIcon, value); }
        }

        Color _navigationBarColor = Color.FromHex("#1b9ac8");

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        Color _chevronBackColor = Color.White;

        public Color ChevronBackColor
        {
            get { return _chevronBackColor; }
            set { SetProperty(ref _chevronBackColor, value); }
        }

        Color _titleColor = Color.White;

        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        Color _firstIconColor = Color.White;
        public Color FirstIconColor
        {
            get { return _firstIconColor; }
            set { SetProperty(ref _firstIconColor, value); }
        }

        Color _secondIconColor = Color.White;
        public Color SecondIconColor
        {
            get { return _secondIconColor; }
            set { SetProperty(ref _secondIconColor, value); }
        }

        string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// Starts false, so the first icon stays hidden until the attachment lookup in
        /// OnNavigatedTo sets it.
        /// </summary>
        bool _firstIconIsVisible;
        public bool FirstIconIsVisible
        {
            get { return _firstIconIsVisible; }
            set { SetProperty(ref _firstIconIsVisible, value); }
        }

        bool _secondIconIsVisible = true;
        public bool SecondIconIsVisible
        {
            get { return _secondIconIsVisible; }
            set { SetProperty(ref _secondIconIsVisible, value); }
        }

        bool _firstIconIsEnable = true;
        public bool FirstIconIsEnable
        {
            get { return _firstIconIsEnable; }
            set { SetProperty(ref _firstIconIsEnable, value); }
        }

        bool _secondIconIsEnable = true;
        public bool SecondIconIsEnable
        {
            get { return _secondIconIsEnable; }
            set { SetProperty(ref _secondIconIsEnable, value); }
        }
        #endregion

        #region Construtor
        /// <summary>
        /// Shows the loading dialog as soon as the page model is built; OnNavigatedTo hides it.
        /// </summary>
        public ViewImagePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            _imageResizer = DependencyService.Get<Infra.IImageResizer>();

            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading();
            });
        }
        #endregion
         
        #region Sobrescrita
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {

            try
            {
                if (parameters.ContainsKey("compositionUuid"))
                {
                    compositionUuid = parameters.GetValue<string>("compositionUuid");

                    // This lookup runs as its own main-thread task and is not awaited. It may
                    // finish after the image is shown, and the surrounding try does not cover its
                    // awaits.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var compositionTemp = await App.Database.GetAttachmentFileByCompositionUuidAsync(compositionUuid);

                        // FileType is compared by name: attachments of type SharedWithMe get no
                        // first icon, and every other type shows it.
                        if (compositionTemp.FileType.ToString() == Enums.FileType.SharedWithMe.ToString())
                        {
                            FirstIconIsVisible = false;
                        }
                        else
                        {
                            FirstIconIsVisible = true;
                        }
                    }); 
                }
                if (parameters.ContainsKey("imageName"))
                {
                    var image = new Images();

                    documentName = parameters.GetValue<string>("imageName");

                    var temp = image.GetByteArrayImageByName(parameters.GetValue<string>("imageUri")
                                                    .Split('/').LastOrDefault() + "." + documentName.Split('.').LastOrDefault());
                    documentUri = image.GetDocumentUriByName(parameters.GetValue<string>("imageUri")
                                                       .Split('/').LastOrDefault() + "." + documentName.Split('.').LastOrDefault());

                    if (parameters.ContainsKey("providerName"))
                    {
                        // An empty provider name falls back to the document name; when the key is
                        // absent, the title is left unset.
                        Title = !string.IsNullOrEmpty(parameters.GetValue<string>("providerName")) ? parameters.GetValue<string>("providerName") : documentName;
                    }

                    if (temp != null)
                    {
                        // FromStream takes a factory, so each time the image is loaded it reads a
                        // fresh stream over the same bytes.
                        Source = ImageSource.FromStream(() => new MemoryStream(temp));
                    }
                    else if (parameters.ContainsKey("imageUri"))
                    {
                        using (var wc = new WebClient())
                        {
                            // The access token is sent as a query parameter appended to the image
                            // URI.
                            document = await wc.DownloadDataTaskAsync(new Uri(parameters.GetValue<string>("imageUri") + "?accessTokenKey="
                                + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));

                            // The download is stored under the same key used for the lookup above,
                            // so a later visit finds it locally.
                            image.SaveDocument(parameters.GetValue<string>("imageUri")
                                             .Split('/').LastOrDefault() + "." + documentName.Split('.').LastOrDefault(), document);
                           
                            Source = ImageSource.FromStream(() => new MemoryStream(document));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while loading, local or network, ends here with an alert.
                // Execution then continues to hide the loading dialog.
                System.Diagnostics.Debug.WriteLine(ex);
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.Alert("Não foi possível carregar o arquivo.", "Atenção", "Ok");
                });
            }
            // Reached after both success and the caught failure, so the constructor's loading
            // dialog is dismissed either way.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.HideLoading();
            });
        }
        #endregion

        #region Comandos

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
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

        public ICommand TapSecondIcon
        {
            get
            {
                return new Command(async () =>
                {
                 
                    // Shares the path resolved in OnNavigatedTo; if loading failed before that
                    // assignment, documentUri is still null.
                    await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                    {
                        Title = documentName,
                        File = new ShareFile(documentUri)
                    });
                });
            }
        }

        public ICommand TapFirstIcon
        {
            get
            {
                return new Command(async () =>
                {

                    var config = new ConfirmConfig
                    {
                        Title = "Atenção",
                        Message = "Você realmente deseja realmente excluir o arquivo?",
                        OkText = "Ok",
                        CancelText = "Cancelar"

                    };

                    var result = await UserDialogs.Instance.ConfirmAsync(config);

                    // Nothing is deleted unless the user confirms.
                    if (result)
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading();
                            var attachment = await App.Database.GetAttachmentFileByCompositionUuidAsync(compositionUuid);

                            var parameters = new NavigationParameters();

                            // Each of the four known type names adds an AttachmentType parameter
                            // for the previous page. A type matching none of them, such as
                            // SharedWithMe, sends back no type.
                            if (Enums.FileType.Exam.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", Enums.FileType.Exam);
                            }
                            if (Enums.FileType.Others.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", Enums.FileType.Others);
                            }
                            if (Enums.FileType.Recipe.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", Enums.FileType.Recipe);
                            }
                            if (Enums.FileType.SickNote.ToString() == attachment.FileType)
                            {
                                parameters.Add("AttachmentType", Enums.FileType.SickNote);
                            }

                            // The server delete must succeed before anything local is removed. On
                            // a non-success status only the dialog is hidden, and the attachment
                            // stays as it was.
                            var removeTag = await ClinicalServices.DeleteComposition(compositionUuid, attachment.EhrID,
                            DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                            if (removeTag.IsSuccessStatusCode)
                            {
                                var images = new Images();
                                // Removes the thumbnail and the full file, named with the same key
                                // scheme OnNavigatedTo uses to store the image.
                                images.DeleteImage("thumb_" + attachment.Uri.Split('/').LastOrDefault());
                                images.DeleteImage(attachment.Uri.Split('/').LastOrDefault() + "." + documentName.Split('.').LastOrDefault());

                                // The database row is removed after both local files, and only
                                // then does the page navigate back.
                                await App.Database.DeleteAttachmentAsync(attachment.Id);

                                await _navigationService.GoBackAsync(parameters);

                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception just hides the dialog; the page stays open with no
                            // message.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                });
            }
        }
        #endregion
    }
}
