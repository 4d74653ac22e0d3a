/*
 * Collects a new dependent's sex, name, birth date, e-mail and optional photo. On confirm, it
 * creates the dependent on the server and links the logged-in person to it as RESPONSIBLE. If the
 * user picked a photo, it then uploads the photo and sets its URL on the dependent. A timing
 * record is inserted into the local database before the calls and is completed afterwards only
 * when DalvaRioConfiguration.IsDebug is set and a custom photo was processed. Camera and gallery
 * services are resolved through DependencyService, and their callbacks replace DependentImage.
 * PersonList arrives in the navigation parameters and is handed back when leaving the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Helpers;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class PersonAddPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        /// <summary>
        /// Either received from navigation or created empty, then returned in OnNavigatedFrom.
        /// Nothing in this class adds to it.
        /// </summary>
        public ObservableCollection<Person> PersonList;
        public Person ThePerson;

        #region Propriedades Privadas
        private ICameraService _cameraService;
        private IGalleryImageService _galleryImageService;
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        private string _userSex;
        /// <summary>
        /// The two choices validateFields and TapAddButton work with. TapAddButton turns each
        /// choice into a gender code.
        /// </summary>
        private ObservableCollection<string> _sexs = new ObservableCollection<string>() { "Masculino", "Feminino" };
        private INavigationService _navigationService;
        /// <summary>
        /// TapAddButton checks whether DependentImage's text still contains this file name to
        /// decide whether a photo must be uploaded, so the two must stay in sync.
        /// </summary>
        private ImageSource _dependentImage = "DefaultImageProfile.png";
        private string _title = "Novo Dependente";
        /// <summary>
        /// Captured once at construction, so it does not advance while the page stays open.
        /// </summary>
        private DateTime _maximumDate = DateTime.Now;
        private string _nameText = "";
        private DateTime _birthDayDate = DateTime.Now;
        private string _emailText = "";

        #endregion

        #region Construtor
        public PersonAddPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Both services are resolved once here and reused by OpenCamera and OpenGallery.
            _cameraService = DependencyService.Get<ICameraService>();
            _galleryImageService = DependencyService.Get<IGalleryImageService>();
        }
        #endregion

        #region Propriedades Publicas
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }
        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }
        public string UserSex
        {
            get { return _userSex; }
            set { SetProperty(ref _userSex, value); }
        }
        public ObservableCollection<string> Sexs
        {
            get { return _sexs; }
            set { SetProperty(ref _sexs, value); }
        }
        public ImageSource DependentImage
        {
            get { return _dependentImage; }
            set { SetProperty(ref _dependentImage, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public DateTime MaximumDate
        {
            get { return _maximumDate; }
            set { SetProperty(ref _maximumDate, value); }
        }
        public string NameText
        {
            get { return _nameText; }
            set { SetProperty(ref _nameText, value); }
        }
        public DateTime BirthDayDate
        {
            get { return _birthDayDate; }
            set { SetProperty(ref _birthDayDate, value); }
        }
        public string EmailText
        {
            get { return _emailText; }
            set { SetProperty(ref _emailText, value); }
        }
        #endregion


        #region Eventos para Abrir Cãmera e Galeria
        /// <summary>
        /// Callback for the camera service. Replacing DependentImage is what later makes
        /// TapAddButton upload a photo.
        /// </summary>
        private void PictureTakenFunction(PictureTakenEventArgs e)
        {
            DependentImage = e.ImageSource;
        }

        private void GalleryImageSelected(ImageSourceEventArgs e)
        {
            DependentImage = e.ImageSource;
        }

        private void OpenCamera()
        {
            _cameraService.TakePicture(new PictureTaken(PictureTakenFunction));
        }

        private void OpenGallery()
        {
            _galleryImageService.SelectImage(new ImageSelected(GalleryImageSelected));
        }
        #endregion


        #region Commands
        public ICommand TapCancelButton
        {
            get
            {
                return new Command(() =>
                {
                    _navigationService.GoBackAsync();
                });
            }
        }
        public ICommand TapBack
        {
            get
            {
                return new Command(() =>
                {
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
                    // Clears every FFImageLoading cache entry for the current image before a new
                    // one is chosen. The action sheet shown below is not awaited; the user's
                    // choice starts the camera or the gallery.
                    await FFImageLoading.Forms.CachedImage.InvalidateCache(DependentImage, FFImageLoading.Cache.CacheType.All, true);
                    ActionSheetConfig actionConfig = new ActionSheetConfig();
                    actionConfig.Title = "Escolha sua imagem";

                    actionConfig.Add("Tirar uma Foto", () =>
                    {
                        OpenCamera();

                    });
                    actionConfig.Add("Abrir Galeria de Imagens", () =>
                    {
                        OpenGallery();
                    });
                    actionConfig.SetCancel("Cancelar");
                    UserDialogs.Instance.ActionSheet(actionConfig);
                });
            }
        }

        public ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    // When validation fails, validateFields has already shown a toast, and no
                    // loading dialog or record is created.
                    if (validateFields())
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading();
                            var connectionProfiles = Connectivity.ConnectionProfiles;
                            string connectionType = string.Empty;
                            // Wi-Fi wins when both profiles are present. With neither, Rede stays
                            // empty.
                            if (connectionProfiles.Contains(ConnectionProfile.WiFi))
                            {
                                connectionType = "Wifi";
                            }
                            else if (connectionProfiles.Contains(ConnectionProfile.Cellular))
                            {
                                connectionType = "3G/4G";
                            }
                            // Inserted before any network call, so the row has an Id that the
                            // debug branch can later update and link the item list to.
                            SyncDataToAnalize syncDataToAnalize = new Service.AsyncOff.Models.SyncDataToAnalize
                            {
                                Ambiente = DalvaRioConfiguration.Environment,
                                Dispositivo = $"{Device.RuntimePlatform}_{DeviceInfo.Manufacturer}_{DeviceInfo.Model}",
                                QualProcesso = @"CreatedDependent",
                                Rede = connectionType,
                                InicioProcesso = DateTime.Now
                            };

                            await App.Database.InsertObjectAsync(syncDataToAnalize);

                            string sexSavingIndex = "";

                            // validateFields guarantees UserSex is non-empty. Any value other than
                            // the two listed ones falls to the last code. Example: "Feminino"
                            // gives "at0311".
                            if (UserSex.Equals("Feminino"))
                            {
                                sexSavingIndex = "at0311";
                            }
                            else if (UserSex.Equals("Masculino"))
                            {
                                sexSavingIndex = "at0310";
                            }
                            else
                            {
                                sexSavingIndex = "at0313";
                            }

                            var personToAdd = new DependentRequest
                            {
                                Name = NameText,
                                BirthDay = BirthDayDate.Date.ToShortDateString(),
                                Gender = sexSavingIndex,
                                Unknown = "Unknown",
                                CodeAc007 = "ac007",
                                Email = "{\"at0024\":\"" + EmailText + "\"}",
                                Patient = "patient",
                                NameAndDomain = "{ \"name\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\", \"domain\": \"" + DalvaRioApplication.LoginUserInfo.DomainUsed + "\" }"
                            };
                            var createdDependent = await ClinicalServices.CreateDependent(personToAdd);
                            // A null Error means creation succeeded, and Response.subjectId is
                            // then the new dependent's id used in every later call.
                            if (createdDependent.Error == null)
                            {
                                var personToRelationship = new SaveRelationshipRequest
                                {
                                    UuidPerson = DalvaRioApplication.People.UuidPerson.ToString(),
                                    UuidRelatedPerson = createdDependent.Response.subjectId,
                                    RelationshipType = "RESPONSIBLE",

                                    IdDomainAlternative = DalvaRioApplication.LoginUserInfo.DomainUsed
                                };
                                var addRelationshipRequest = await ClinicalServices.CreateRelationshipWithDependent(personToRelationship);
                                if (addRelationshipRequest)
                                {
                                    // The photo steps do not affect the outcome. An upload that
                                    // fails or returns null still ends with the success toast and
                                    // the page closing.
                                    if (!DependentImage.ToString().Contains("DefaultImageProfile.png"))
                                    {
                                        var imageUpdated = await ImageToByte(DependentImage);
                                        // Null bytes mean the image could not be read as a stream,
                                        // so the upload is skipped.
                                        AttachmentUploadResponse newAttachmentUploaded = imageUpdated == null ? null : await UpdateImageFunctionAsync(imageUpdated, createdDependent.Response.subjectId);
                                        if (newAttachmentUploaded != null && newAttachmentUploaded.Error == null)
                                            await ClinicalServices.UpdateDependent(createdDependent.Response.subjectId, newAttachmentUploaded.Response.Url, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                                        // The timing record is completed only inside the
                                        // custom-photo branch. Otherwise the row inserted above
                                        // keeps no end time.
                                        if (DalvaRioConfiguration.IsDebug && syncDataToAnalize != null)
                                        {
                                            syncDataToAnalize.TerminoProcesso = DateTime.Now;
                                            await App.Database.UpdateSyncDataToAnalizes(syncDataToAnalize);
                                            DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = syncDataToAnalize.Id;
                                            await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                                        }
                                    }

                                    UserDialogs.Instance.Toast("Dependente criado com sucesso!");
                                    await _navigationService.GoBackAsync();
                                }
                                else
                                {
                                    // Creation succeeded but the link failed. The dependent stays
                                    // created, and the page remains open.
                                    UserDialogs.Instance.Toast("Não foi possível criar o dependente.");
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("Não foi possível criar o dependente.");
                            }
                        }
                        catch (Exception)
                        {
                            UserDialogs.Instance.Toast("Não foi possível criar o dependente.");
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

        /// <summary>
        /// Returns the server's upload response, or null after showing an alert when any step
        /// throws. The hash bytes are formatted as lowercase hex without dashes, e.g. AB-01 becomes
        /// "ab01". The file name is built from the dependent's id.
        /// </summary>
        public async Task<AttachmentUploadResponse> UpdateImageFunctionAsync(byte[] image, string dependentPersonUuid)
        {
            try
            {
                HashCalculator _hashCalculator = new HashCalculator();
                var hashFile = BitConverter.ToString(_hashCalculator.CalcularHash(image)).Replace("-", string.Empty).ToLower();
                AttachmentRequest attachmentToUpload = new AttachmentRequest
                {
                    AccessToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                    Url = "docsup-docsup-uploadbytesarray",
                    Composition = "[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri",
                    TemplateId = "9264ff55-b36b-4bef-907b-d33526983f56",
                    TemplateName = "Image capture with clinical observation I",
                    TemplateDescription = "To record images with clinical observation",
                    ApplicationRegisterId = "my-mobile",
                    FileName = $"dependent_{dependentPersonUuid}",
                    Appliance = "clinical.provider.example",
                    FileHash = hashFile
                };

                return await ClinicalServices.UploadAttachment(image, attachmentToUpload, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = ex.Message });
            }

            return null;
        }

        /// <summary>
        /// Works only for a StreamImageSource. Any other ImageSource subtype makes the cast throw,
        /// and the catch turns that into null.
        /// </summary>
        private async Task<byte[]> ImageToByte(ImageSource imageSource)
        {
            try
            {
                // A default CancellationToken never cancels, so the stream read cannot be
                // cancelled.
                return StreamHelper.StreamToByte(await ((StreamImageSource)imageSource).Stream(new System.Threading.CancellationToken()));
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks sex, then name, then e-mail, and stops at the first failure with a toast. Only
        /// the exact empty string is rejected for name and e-mail, so whitespace passes, and the
        /// birth date is not checked.
        /// </summary>
        public bool validateFields()
        {
            if (string.IsNullOrEmpty(UserSex))
            {
                UserDialogs.Instance.Toast("O campo sexo é obrigatório.");
                return false;
            }
            if (NameText == string.Empty)
            {
                UserDialogs.Instance.Toast("O campo nome é obrigatório.");
                return false;
            }

            if (EmailText == string.Empty)
            {
                UserDialogs.Instance.Toast("O campo e-mail é obrigatório.");
                return false;
            }
            return true;
        }



        #region Prism Config
        /// <summary>
        /// Returns the received list to the previous page under the same key.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add("PersonList", PersonList);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing key, or a value that is not an ObservableCollection<Person>, leaves
            // PersonList as a new empty list or null respectively.
            if (parameters.ContainsKey("PersonList"))
            {
                PersonList = parameters["PersonList"] as ObservableCollection<Person>;
            }
            else
            {
                PersonList = new ObservableCollection<Person>();
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
        #endregion

    }
}
