/*
 * Drives a screen that loads one dependent's profile, lets the user change the name, birth date,
 * sex, e-mail and photo, and saves the changes through ClinicalServices. Navigation passes a
 * DependentItem under the "Person" key. OnNavigatedTo stores it in _person and starts
 * LoadPersonAsync, which fills the bound properties and records the current photo's file name in
 * _dependentUri. TapEditImage opens a camera or gallery picker whose callback replaces
 * DependentImage. TapAddButton validates the form and sends the demographic update. It then
 * uploads and links a new photo only when DependentImage no longer matches _dependentUri, writing
 * timing rows to App.Database along the way.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class EditDependentPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Dependent handed in by navigation and set in OnNavigatedTo. Its UuidtRelatedPerson is
        /// used by loading, saving and upload naming. It stays null until navigation supplies it.
        /// </summary>
        DependentItem _person;
        ICameraService _cameraService;
        IGalleryImageService _galleryImageService;
        private INavigationService _navigationService;

        /// <summary>
        /// Fills the sex options and resolves the camera and gallery services from
        /// DependencyService, so both pickers are available before any command runs.
        /// </summary>
        public EditDependentPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            LoadSex();
            _cameraService = DependencyService.Get<ICameraService>();
            _galleryImageService = DependencyService.Get<IGalleryImageService>();
        }

        #region -- Public Properties --
        string _emailText = "";
        public string EmailText
        {
            get => _emailText;
            set => SetProperty(ref _emailText, value);
        }

        string _userSex;
        public string UserSex
        {
            get => _userSex;
            set => SetProperty(ref _userSex, value);
        }

        /// <summary>
        /// File name of the photo shown when the page loaded; it starts equal to the default image
        /// name. TapAddButton checks the string form of DependentImage against it to tell whether a
        /// new photo was picked.
        /// </summary>
        private string _dependentUri = "DefaultImageProfile";

        ImageSource _dependentImage = "DefaultImageProfile";
        public ImageSource DependentImage
        {
            get => _dependentImage;
            set
            {
                // Raises PropertyChanged only on an actual change, so assigning an equal source
                // again does not refresh the bound image.
                if (_dependentImage != value)
                {
                    _dependentImage = value;
                    RaisePropertyChanged(nameof(DependentImage));
                }
            }
        }

        /// <summary>
        /// Captured once when the view model is built; it does not advance while the page stays
        /// open.
        /// </summary>
        DateTime _maximumDate = DateTime.Now;
        public DateTime MaximumDate
        {
            get => _maximumDate;
            set => SetProperty(ref _maximumDate, value);
        }

        string _nameText = "";
        public string NameText
        {
            get => _nameText;
            set => SetProperty(ref _nameText, value);
        }

        ObservableCollection<string> _sexs;
        public ObservableCollection<string> Sexs
        {
            get => _sexs;
            set => SetProperty(ref _sexs, value);
        }

        DateTime _birthDayDate = DateTime.Now;
        public DateTime BirthDayDate
        {
            get => _birthDayDate;
            set => SetProperty(ref _birthDayDate, value);
        }

        string _title = "Editar Dependente";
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

        public Action<int> ChangeSex { get; set; }

        #endregion

        #region -- Commands --

        public ICommand TapBack
        {
            get { return new Command(async () => { await _navigationService.GoBackAsync(); }); }
        }

        public ICommand TapCancelButton
        {
            get
            {
                return new Command(() =>
                {
                    // GoBackAsync is started here but not awaited, unlike in TapBack.
                    _navigationService.GoBackAsync();
                });
            }
        }

        public ICommand TapEditImage
        {
            get
            {
                return new Command(async () =>
                {

                    // Clears FFImageLoading's disk cache entry for the current image before
                    // offering a replacement.
                    await FFImageLoading.Forms.CachedImage.InvalidateCache(DependentImage, FFImageLoading.Cache.CacheType.Disk, true);

                    ActionSheetConfig a = new ActionSheetConfig();
                    a.Title = "Escolha sua imagem";
                    a.Add("Tirar uma Foto", () => OpenCamera());
                    a.Add("Abrir Galeria de Imagens", () => OpenGallery());
                    a.SetCancel("Cancelar");
                    // The sheet is not awaited. The chosen action later calls OpenCamera or
                    // OpenGallery, whose callbacks assign DependentImage.
                    UserDialogs.Instance.ActionSheet(a);
                });
            }
        }

        public ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                        // validateFields runs first, so UserSex is non-null and one of the two
                        // offered labels by the time it is compared below.
                        if (validateFields())
                        {
                            try
                            {
                                UserDialogs.Instance.ShowLoading();

                                string rede = string.Empty;

                                // Wi-Fi wins when both profiles are present; with neither, rede
                                // stays empty.
                                var profiles = Connectivity.ConnectionProfiles;
                                if (profiles.Contains(ConnectionProfile.WiFi))
                                {
                                    rede = "Wifi";
                                }
                                else if (profiles.Contains(ConnectionProfile.Cellular))
                                {
                                    rede = "3G/4G";
                                }

                                // Timing record for this save, stamped with its start time and
                                // stored at once. TerminoProcesso is filled in only on the debug
                                // path after a photo has been processed.
                                SyncDataToAnalize syncDataToAnalize = new SyncDataToAnalize
                                {
                                    Ambiente = DalvaRioConfiguration.Environment,
                                    Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                                    QualProcesso = "UpdateDemography or ImageFunction",
                                    Rede = rede,
                                    InicioProcesso = DateTime.Now
                                };

                                await App.Database.InsertObjectAsync(syncDataToAnalize);

                            // Maps the displayed label to the gender code sent to the service:
                            // Masculino becomes at0310, Feminino becomes at0311, and anything else
                            // becomes at0313.
                            string sex = "";
                            if (UserSex.Equals("Masculino"))
                            {
                                sex = "at0310";
                            }
                            else if (UserSex.Equals("Feminino"))
                            {
                                sex = "at0311";
                            }
                            else
                            {
                                sex = "at0313";
                            }

                            // Email and NameAndDomain are JSON text built by string concatenation;
                            // an EmailText of x gives {"at0024":"x"}. BirthDay uses the current
                            // culture's short date format, and DomainUsed fills both name and
                            // domain.
                            DependentRequest user = new DependentRequest
                            {
                                Name = NameText,
                                BirthDay = BirthDayDate.Date.ToShortDateString(),
                                Gender = sex,
                                Unknown = "Unknown",
                                CodeAc007 = "ac007",
                                Email = "{\"at0024\":\"" + EmailText + "\"}",
                                Patient = "patient",
                                NameAndDomain = "{ \"name\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\", \"domain\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\" }"
                            };

                            // This first call sends only the demographic fields. The photo is
                            // handled afterwards, and only if this call returns no Error.
                            var response = await ClinicalServices.UpdateDependent(_person.UuidtRelatedPerson, user, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                            if (response.Error == null)
                            {
                                
                                // A DependentImage whose string form still contains _dependentUri
                                // counts as the loaded photo, and nothing is uploaded.
                                if (!DependentImage.ToString().Contains(_dependentUri))
                                {
                                    var attachmentUpdateResponse = new AttachmentUploadResponse();
                                    byte[] imageByte;

                                    // Both branches convert the image the same way. The debug
                                    // branch also passes the timing record, so a failed upload
                                    // still writes the shared item list under that record's Id.
                                    if (DalvaRioConfiguration.IsDebug)
                                    {
                                        imageByte = await ImageToByte(DependentImage);
                                        attachmentUpdateResponse = await UpdateImageFunctionAsync(imageByte, _person.UuidtRelatedPerson, syncDataToAnalize);
                                    }
                                    else
                                    {
                                        imageByte = await ImageToByte(DependentImage);
                                        attachmentUpdateResponse = await UpdateImageFunctionAsync(imageByte, _person.UuidtRelatedPerson);
                                    }

                                   
                                // Second update, after the upload: it links the dependent to the
                                // URL returned for the uploaded photo. Demographics are always
                                // sent before the image. A failed upload (null after its alert, or
                                // an error answer) leaves the old photo.
                                if (attachmentUpdateResponse != null && attachmentUpdateResponse.Error == null)
                                    await ClinicalServices.UpdateDependent(_person.UuidtRelatedPerson, attachmentUpdateResponse.Response.Url, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                                // Sits inside the changed-photo branch, so the end time and item
                                // list are saved only when a new photo was processed.
                                if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                                {
                                    syncDataToAnalize.TerminoProcesso = System.DateTime.Now;
                                    await App.Database.UpdateSyncDataToAnalizes(syncDataToAnalize);
                                    DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                                    await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                                }
                            }
                                // Leaves the page after any successful demographic update, whether
                                // or not the photo step succeeded.
                                await _navigationService.GoBackAsync();
                            }
                            else
                            {
                                // On a service error the page stays open and shows the service's
                                // description.
                                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                                {
                                    Title = "Alerta",
                                    Message = response.Error.Description
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            await UserDialogs.Instance.AlertAsync(new AlertConfig()
                            {
                                Title = "Alerta",
                                Message = ex.Message
                            });
                        }
                        finally
                        {
                            // Runs on success, on an error answer and on an exception alike, so
                            // the spinner shown above is hidden in every case.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                });
            }
        }
        #endregion

        #region -- Private Helpers --
        /// <summary>
        /// Reads the whole stream of a StreamImageSource into a byte array via
        /// StreamHelper.StreamToByte. Any other ImageSource kind makes the cast throw, and every
        /// exception yields null instead of propagating.
        /// </summary>
        async Task<byte[]> ImageToByte(ImageSource imageSource)
        {
            try
            {
                byte[] data;
                using (var stream = await ((StreamImageSource)imageSource).Stream(new System.Threading.CancellationToken()))
                {
                    data = StreamHelper.StreamToByte(stream);
                }
                return data;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Camera callback: the taken picture becomes DependentImage, which TapAddButton later
        /// compares against _dependentUri to decide on an upload.
        /// </summary>
        private void PictureTakenFunction(PictureTakenEventArgs e)
        {
            DependentImage = e.ImageSource;
        }

        /// <summary>
        /// Gallery callback, handled the same way as a camera picture.
        /// </summary>
        private void GalleryImageSelected(ImageSourceEventArgs e)
        {
            DependentImage = e.ImageSource;
        }

        private void OpenCamera()
        {
            this._cameraService.TakePicture(new PictureTaken(this.PictureTakenFunction));
        }

        private void OpenGallery()
        {
            this._galleryImageService.SelectImage(new ImageSelected(this.GalleryImageSelected));
        }

        /// <summary>
        /// Uploads photo bytes as an attachment named dependent_ followed by the dependent's uuid
        /// and returns the service's response. After an exception it shows the message in an alert
        /// and returns null. The debug logging below is reached only on that exception path, since
        /// success returns from inside the try.
        /// </summary>
        public async Task<AttachmentUploadResponse> UpdateImageFunctionAsync(byte[] image, string dependentPersonUuid, SyncDataToAnalize syncDataToAnalize = null)
        {
            try
            {
                HashCalculator _hashCalculator = new HashCalculator();
                // FileHash is the CalcularHash result as lowercase hex with BitConverter's dashes
                // removed: bytes 0xAB, 0x01 give AB-01, then ab01.
                var sha256String = BitConverter.ToString(_hashCalculator.CalcularHash(image)).Replace("-", "").ToLower();

                AttachmentRequest documentRequest = new AttachmentRequest()
                {
                    AccessToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                    Url = "docsup-docsup-uploadbytesarray",
                    Composition = "[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri",
                    TemplateId = "9264ff55-b36b-4bef-907b-d33526983f56",
                    TemplateName = "Image capture with clinical observation I",
                    TemplateDescription = "To record images with clinical observation",
                    ApplicationRegisterId = "YOUR_APPLICATION_REGISTER_ID",
                    FileName = ("dependent_" + dependentPersonUuid),
                    Appliance = "clinical.vendor.example",
                    FileHash = sha256String
                };
                return await ClinicalServices.UploadAttachment(image, documentRequest, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig()
                {
                    Title = "Alerta",
                    Message = ex.Message
                });
            }

            if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
            {
                DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
            }

            return null;
        }


        /// <summary>
        /// Offers only the two labels that validateFields accepts. Nothing is awaited, so the list
        /// is set synchronously during construction.
        /// </summary>
        public async void LoadSex()
        {
            Sexs = new ObservableCollection<string>
            {
                "Masculino",
                "Feminino"
            };
        }

        /// <summary>
        /// Fills the form from the services for _person, which must already be set. Any exception
        /// is swallowed and leaves the fields as they were, and the spinner is hidden in finally.
        /// </summary>
        public async Task LoadPersonAsync()
        {
            try
            {

                UserDialogs.Instance.ShowLoading();

                PersonByUuidResponse dependent = await UserServices.GetPeopleByUuid(_person.UuidtRelatedPerson, DalvaRioApplication.AccessTokenToLogin);
                var image = new Images();

                // On a lookup error nothing is filled, and the form keeps its current values.
                if (dependent.Error == null)
                {
                    var responseDocument = await ClinicalServices.GetPersonalDocuments(_person.UuidtRelatedPerson);
                    if (responseDocument.IsSuccessStatusCode)
                    {
                       var findProfilePhoto = JObject.Parse(await responseDocument.Content.ReadAsStringAsync());
                        // Only the first item in the document list is used as the profile photo.
                        // Its file name is the last segment of its number path, so a/b/photo7
                        // gives photo7.
                        if (findProfilePhoto.SelectToken("items").Any())
                        {
                            // When GetByteArrayImageByName returns null for that name, the photo
                            // is downloaded and passed to SaveDocument, whose result is shown.
                            // Otherwise GetDocumentUriByName supplies the image.
                            if (image.GetByteArrayImageByName(findProfilePhoto.SelectToken("items").FirstOrDefault().SelectToken("number").ToString().Split('/').LastOrDefault().ToString()) == null)
                            {
                                try
                                {
                                    using (WebClient client = new WebClient())
                                    {
                                        // The access token is sent as the accessTokenKey query
                                        // parameter. A failed download is swallowed, and the image
                                        // shown stays as it was.
                                        byte[] data = await client.DownloadDataTaskAsync(new Uri(findProfilePhoto.SelectToken("items").FirstOrDefault().SelectToken("number") + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));

                                        DependentImage =
                                         image.SaveDocument(findProfilePhoto.SelectToken("items").FirstOrDefault().SelectToken("number").ToString().Split('/').LastOrDefault().ToString(), data);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    
                                }

                            }
                            else
                            {
                                DependentImage =
                                        image.GetDocumentUriByName(findProfilePhoto.SelectToken("items").FirstOrDefault().SelectToken("number").ToString().Split('/').LastOrDefault().ToString());
                            }

                            // Recording the name lets TapAddButton recognise this photo as
                            // unchanged. It is set even when the download above failed.
                            _dependentUri = findProfilePhoto.SelectToken("items").FirstOrDefault().SelectToken("number").ToString().Split('/').LastOrDefault().ToString();
                        }
                    }

                    NameText = dependent.Response.Name.Value;
                    BirthDayDate = DateTime.Parse(dependent.Response.BirthDate.Value);
                    // A missing Gender, or one other than F or M, leaves UserSex as it was, so
                    // validateFields will require a choice before saving.
                    if (dependent.Response.Gender?.IdAlternative == "F")
                    {
                        UserSex = "Feminino";
                    }
                    else if (dependent.Response.Gender?.IdAlternative == "M")
                    {
                        UserSex = "Masculino";
                    }

                    var response = await UserServices.GetPersonalContacts(_person.UuidtRelatedPerson,
                        "EMAILPESSOAL", DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);

                    if (response.Error == null)
                    {
                        // With no contact items EmailText becomes null, and validateFields then
                        // blocks saving until an e-mail is typed.
                        EmailText = response.Response.Items?.FirstOrDefault()?.Value;
                    }
                    else
                    {
                        // When the contact lookup returns an error, the e-mail falls back to
                        // DalvaRioApplication.People.Email.
                        EmailText = DalvaRioApplication.People.Email;
                    }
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

        /// <summary>
        /// Checks sex, then name, then e-mail, and toasts only the first failure. The name check
        /// rejects only an exact empty string, while the e-mail check rejects null or empty.
        /// </summary>
        public bool validateFields()
        {
            if (UserSex != "Feminino"
                    && UserSex != "Masculino")
            {
                UserDialogs.Instance.Toast(
                    "O campo sexo é obrigatório.");
                return false;
            }

            if (NameText == string.Empty)
            {
                UserDialogs.Instance.Toast(
                    "O campo nome é obrigatório.");
                return false;
            }

                        if (string.IsNullOrEmpty(EmailText))
                        {
                            UserDialogs.Instance.Toast(
                                "O campo e-mail é obrigatório.");
                            return false;
                        }

            return true;
        }
        #endregion

        #region -- Overrides --
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        /// <summary>
        /// LoadPersonAsync is started without await, so navigation completes while the form is
        /// still loading. A missing or null Person leaves _person unset, and nothing loads.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {
                var person = parameters.GetValue<DependentItem>("Person");
                if (person != null)
                {
                    _person = person;
                    LoadPersonAsync();
                }
            }
        }
        #endregion
    }
}
