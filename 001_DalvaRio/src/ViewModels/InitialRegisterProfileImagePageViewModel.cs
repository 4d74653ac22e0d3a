/*
 * Drives the registration step where the user may choose a profile picture before entering
 * personal data. The constructor builds a blank Person and UserInfo, and OnNavigatedTo replaces
 * them with any that the previous page passed in. A photo from the camera or the gallery comes
 * through platform services resolved with DependencyService. Their callbacks store the image on
 * both UserImage and the Person and mark a picture as chosen. Moving forward hands the same Person
 * and UserInfo to PersonalDataRegisterPage, and asks for confirmation first when no picture was
 * chosen.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class InitialRegisterProfileImagePageViewModel : BaseNavigationViewModel, INavigationAware
    {
        /// <summary>
        /// Both services are platform implementations fetched through DependencyService in the
        /// constructor, which returns null when none is registered.
        /// </summary>
        private DalvaRio.Infra.ICameraService _cameraService;
        private DalvaRio.Infra.IGalleryImageService _galleryImageService;
        INavigationService _navigationService;
        private Person _person;
        private UserInfo _userInfo;
        /// <summary>
        /// Only the camera and gallery callbacks set this; TapGoForward reads it to decide whether
        /// to ask before moving on.
        /// </summary>
        private bool _pictureSelected;

        #region [PROPERTIES]
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        private Color _navigationBarColor = Color.Transparent;
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        private Color _backButtonColor = Color.DarkGray;
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        private Color _titleColor = Color.Transparent;

        #endregion

        public InitialRegisterProfileImagePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // Text fields start as empty strings rather than null, Sex and Validated stay null,
            // and BirthDay defaults to 25 years before the moment the page is built.
            _person = new DalvaRio.Models.Person();
            _person.CPF = "";
            _person.Name = "";
            _person.Email = "";
            _person.Telephone = "";
            _person.DDD = "";
            _person.BirthDay = DateTime.Now.AddYears(-25);
            _person.Sex = null;
            _person.SocialName = "";
            _person.Height = "";
            _person.Weight = "";
            _person.Validated = null;
            // Replaces the DefaultImageProfile.png from the field initializer, which runs before
            // this body; the string converts implicitly to an ImageSource and is copied into the
            // Person, so it carries a placeholder when no picture is chosen.
            this.UserImage = "user_icon_picture.png";
            _person.UserImage = this.UserImage;
            _userInfo = new DalvaRio.Service.APIObjects.UserInfo();
            _userInfo.Username = "";
            _userInfo.Password = "";
            _pictureSelected = false;
            this._cameraService = DependencyService.Get<Infra.ICameraService>();
            _galleryImageService = Xamarin.Forms.DependencyService.Get<Infra.IGalleryImageService>();
        }
        private ImageSource _userImage = "DefaultImageProfile.png";
        public ImageSource UserImage
        {
            set
            {
                // The comparison is by reference, so assigning the same ImageSource again raises
                // no notification.
                if (_userImage != value)
                {
                    _userImage = value;
                    RaisePropertyChanged("UserImage");
                }
            }
            get
            {
                return _userImage;
            }
        }
        /// <summary>
        /// A new Command is built on every read. When no picture is chosen, Continuar moves on and
        /// Voltar keeps the user on this page.
        /// </summary>
        public ICommand TapGoForward
        {
            get
            {
                return new Command(async () =>
                {
                    if (!_pictureSelected)
                    {
                        if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                        {
                            Title = "Imagem",
                            Message = "Deseja continuar sem selecionar uma imagem de perfil?",
                            OkText = "Continuar",
                            CancelText = "Voltar"
                        }))
                        {
                            NavigateForward();
                        }
                    }
                    else
                    {
                        NavigateForward();

                    }

                });
            }
        }

        public override ICommand TapBack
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
        /// <summary>
        /// NavigateAsync is not awaited. The next page gets these exact Person and UserInfo
        /// instances under the same keys that OnNavigatedTo reads.
        /// </summary>
        public void NavigateForward()
        {
            var parameters = new NavigationParameters();
            parameters.Add("Person", _person);
            parameters.Add("UserInfo", _userInfo);
            _navigationService.NavigateAsync("PersonalDataRegisterPage", parameters);
        }
        public ICommand TapImageSelect
        {
            get
            {
                return new Command(() =>
                {
                    UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                        .SetTitle("Escolha sua imagem")
                        .Add("Tirar uma Foto", () => OpenCamera())
                        .Add("Abrir Galeria de Imagens", () => OpenGallery())
                        .SetCancel("Cancelar")
                    );
                });
            }
        }

        /// <summary>
        /// Both callbacks set UserImage first and then copy it, so the bound image and
        /// Person.UserImage share one ImageSource.
        /// </summary>
        private void PictureTakenFunction(Infra.PictureTakenEventArgs e)
        {
            UserImage = e.ImageSource;
            _person.UserImage = UserImage;
            _pictureSelected = true;
        }

        private void GalleryImageSelected(Infra.ImageSourceEventArgs e)
        {
            UserImage = e.ImageSource;
            _person.UserImage = UserImage;
            _pictureSelected = true;
        }

        private void OpenCamera()
        {
            _cameraService.TakePicture(new DalvaRio.Infra.PictureTaken(PictureTakenFunction));
        }
        private void OpenGallery()
        {
            _galleryImageService.SelectImage(new Infra.ImageSelected(GalleryImageSelected));
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Person"))
            {
                // The as cast yields null when the value is not a Person, and that null then
                // replaces the blank Person from the constructor.
                _person = parameters["Person"] as Person;
            }
            if (parameters.ContainsKey("UserInfo"))
            {
                _userInfo = parameters["UserInfo"] as UserInfo;
            }
        }
    }
}
