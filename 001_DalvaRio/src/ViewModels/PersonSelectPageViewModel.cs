/*
 * Builds a selectable list of the logged-in user and their dependents, limits how many can be
 * selected using a Schedule's service calendar, and hands the list back when the page is left.
 * OnNavigatedTo takes an earlier list under "PersonList", which starts LoadDependents, and a
 * Schedule under "Schedule". LoadDependents rebuilds PersonListMain from the dependents service.
 * It downloads each dependent's first document image and caches it on the device, and it restores
 * earlier selections from the list it was given. TapPerson reads the schedule's first service
 * calendar: it allows up to ConcomitantScheduleLimit selections when concomitant scheduling is
 * "1", and a single selection otherwise. OnNavigatedFrom puts the current list into the outgoing
 * parameters, so the other page receives the choices.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class PersonSelectPageViewModel : BindableBase, INavigationAware
    {
        #region " Fields & Properties "

        INavigationService _navigationService;

        private string _title = "Pessoas";
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _backButtonColor = Color.White;
        private Color _titleColor = Color.White;
        /// <summary>
        /// The file name is converted implicitly to a file ImageSource.
        /// </summary>
        private ImageSource _userImage = "DefaultImageProfile.png";
        private bool _isVisibleImageUser;
        private ObservableCollection<Person> _PersonListMain;
        private bool _thereAreDependents;

        public System.Windows.Input.ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public Color NavigationBarColor { get => _navigationBarColor; set => SetProperty(ref _navigationBarColor, value); }
        public Color BackButtonColor { get => _backButtonColor; set => SetProperty(ref _backButtonColor, value); }
        public Color TitleColor { get => _titleColor; set => SetProperty(ref _titleColor, value); }
        public bool IsVisibleImageUser { get => _isVisibleImageUser; set => SetProperty(ref _isVisibleImageUser, value); }

        /// <summary>
        /// Set only from the "Schedule" navigation parameter. While it is null, TapPerson changes
        /// no selection.
        /// </summary>
        private Schedule _schedule { get; set; }
        public ObservableCollection<Person> PersonListMain
        {
            get => _PersonListMain;
            set => SetProperty(ref _PersonListMain, value);
        }

        public Action LoadedPersonList { get; set; }

        public bool ThereAreDependents
        {
            get => _thereAreDependents;
            set => SetProperty(ref _thereAreDependents, value);
        }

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

        /// <summary>
        /// The navigation is started but not awaited, so errors it raises are not observed here.
        /// </summary>
        public ICommand TapPlusIcon
        {
            get
            {
                return new Command(() =>
                {
                    _navigationService.NavigateAsync("PersonAddPage");
                });
            }
        }

        /// <summary>
        /// A new Command is built on each read. Its parameter has to be an item that is already in
        /// PersonListMain, because it is located with IndexOf and then indexed.
        /// </summary>
        public ICommand TapPerson
        {
            get
            {
                return new Command((person) =>
                {
                    // If any link from schedule to service calendars is missing or empty, the tap
                    // leaves every selection unchanged and only the reassignment at the end runs.
                    if (_schedule != null
                        && _schedule.Professional != null
                        && _schedule.Professional.ServiceCalendars != null
                        && _schedule.Professional.ServiceCalendars.Any())
                    {
                        // Only the exact string "1" turns on multi-selection. Any other value uses
                        // the single-selection branch.
                        if (_schedule.Professional.ServiceCalendars.FirstOrDefault().AllowConcomitantSchedule == "1")
                        {

                            // When concomitant scheduling is on but the parsed limit is below 2,
                            // taps change nothing. A null limit converts to 0.
                            if (Convert.ToInt32(_schedule.Professional.ServiceCalendars.FirstOrDefault().ConcomitantScheduleLimit) >= 2)
                            {
                                // A tap on a selected person deselects it and reports the
                                // remaining room.
                                if (PersonListMain[PersonListMain.IndexOf(person as Person)].Selected)
                                {
                                    PersonListMain[PersonListMain.IndexOf(person as Person)].Selected = false;
                                    // Remaining room is the limit minus the people now selected.
                                    // For example, with a limit of 3 and one person still selected
                                    // after the deselect, the toast says 2.
                                    int personChosedPlus = Convert.ToInt32(_schedule.Professional.ServiceCalendars.FirstOrDefault().ConcomitantScheduleLimit)
                                                - PersonListMain.Where(arg => arg.Selected).ToList().Count();


                                    UserDialogs.Instance.Toast($"Voce pode selecionar mais {personChosedPlus}, dependentes", new TimeSpan(0, 0, 3));
                                }
                                else
                                {
                                    // A new person can be selected only while fewer than the limit
                                    // are selected. At the limit the tap is ignored and no toast
                                    // is shown.
                                    if (PersonListMain.Where(arg => arg.Selected).ToList().Count()
                                   < Convert.ToInt32(_schedule.Professional.ServiceCalendars.FirstOrDefault().ConcomitantScheduleLimit))
                                    {
                                        PersonListMain[PersonListMain.IndexOf(person as Person)].Selected = true;

                                        // Computed after the new selection. For example, with a
                                        // limit of 3 and two people now selected, the toast says
                                        // 1.
                                        int personChosedPlus = Convert.ToInt32(_schedule.Professional.ServiceCalendars.FirstOrDefault().ConcomitantScheduleLimit)
                                                - PersonListMain.Where(arg => arg.Selected).ToList().Count();

                                        UserDialogs.Instance.Toast($"Voce pode selecionar mais {personChosedPlus}, dependentes", new TimeSpan(0, 0, 3));
                                    }



                                }
                            }
                        }
                        else
                        {
                            // Single-selection mode: tapping the selected person clears it, which
                            // leaves nobody selected.
                            if (PersonListMain[PersonListMain.IndexOf(person as Person)].Selected)
                            {
                                PersonListMain[PersonListMain.IndexOf(person as Person)].Selected = false;

                            }
                            else
                            {
                                // If nobody is selected, the tapped person becomes the selection.
                                if (PersonListMain.Where(arg => arg.Selected).ToList().Count() < 1)
                                {
                                    PersonListMain[PersonListMain.IndexOf(person as Person)].Selected = true;
                                }
                                else
                                {
                                    // Otherwise every selection is cleared first, so exactly one
                                    // person stays selected, as with a radio button.
                                    PersonListMain.ToList().ForEach(x => x.Selected = false);
                                    PersonListMain[PersonListMain.IndexOf(person as Person)].Selected = true;

                                }
                            }
                        }


                    }
                    // Replacing the collection with a new one that holds the same items raises
                    // PropertyChanged for PersonListMain. The view then rebinds and shows the new
                    // Selected values. This new instance is also the one that OnNavigatedFrom
                    // hands on.
                    PersonListMain = new ObservableCollection<Person>(PersonListMain);

                });
            }
        }



        /// <summary>
        /// Goes back only when at least one person is selected. The list reaches the previous page
        /// through OnNavigatedFrom, and GoBackAsync is not awaited.
        /// </summary>
        public System.Windows.Input.ICommand TapConfirmar
        {
            get
            {
                return new Command(() =>
                {
                    Person TheSelected = PersonListMain.FirstOrDefault(x => x.Selected);
                    if (TheSelected != null)
                    {
                        _navigationService.GoBackAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Por favor, selecionar pelo menos uma pessoa na lista.", new TimeSpan(0, 0, 2));
                    }
                });
            }
        }

        #endregion

        #region " Constructor"

        public PersonSelectPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Starts with an empty collection, so the Clear and Add calls in LoadDependents and
            // OnNavigatedTo never act on null.
            PersonListMain = new ObservableCollection<Person>();
        }


        #endregion

        #region " Methods "
        /// <summary>
        /// listAux is the earlier list. It is used to reuse the user's own entry and to restore
        /// dependents' selections; without it everyone starts unselected. The method is async void
        /// and returns to its caller at the first await.
        /// </summary>
        public async void LoadDependents(List<Person> listAux = null)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("");
                // Cleared before the service call, so the old entries disappear while loading.
                PersonListMain.Clear();
                // When the response is null or empty nothing is added. PersonListMain stays empty
                // and ThereAreDependents keeps its earlier value.
                DependentListResponse dependentListResponse = await UserServices.GetDependents();
                Images images = new Images();
                // The user's picture is read from device storage under "perfilUsuario" followed by
                // the Uuid. The stream lambda runs only when the image is loaded.
                ImageSource userImage = ImageSource.FromStream(() => new MemoryStream(images.GetByteArrayImageByName("perfilUsuario" + DalvaRioApplication.LoginUserInfo.Uuid)));


                if (dependentListResponse.Response != null && dependentListResponse.Response.Any())
                {
                    ThereAreDependents = true;

                    if (listAux != null)
                    {
                        // The user's own entry is matched by UuidPerson and reused with its
                        // Selected state, and its birthday is refreshed from
                        // DalvaRioApplication.People.
                        var person = listAux.FirstOrDefault(x => x.UuidPerson == DalvaRioApplication.LoginUserInfo.UuidPerson);
                        if (person != null)
                        {
                            person.BirthDay = DalvaRioApplication.People.BirthDay.Value;
                            PersonListMain.Add(person);
                        }
                        else
                        {
                            // If the earlier list has no entry for the user, a fresh unselected
                            // entry is built, with its image taken from APIHelper's profile image
                            // URL instead of local bytes.
                            PersonListMain.Add(
                            new Person()
                            {
                                Name = DalvaRioApplication.LoginUserInfo.Name,
                                UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                                Selected = false,
                                BirthDay = DalvaRioApplication.People.BirthDay.Value,
                                UserImage = (ImageSource)APIHelper.GetProfileImageUrl(DalvaRioApplication.LoginUserInfo.Uuid, DalvaRioApplication.AccessTokenToLogin)
                            }


                        );
                        }

                    }
                    else
                    {
                        // With no earlier list, the user is added unselected with the locally
                        // stored picture.
                        PersonListMain.Add(
                         new Person()
                         {
                             Name = DalvaRioApplication.LoginUserInfo.Name,
                             UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                             Selected = false,
                             BirthDay = DalvaRioApplication.People.BirthDay.Value,
                             UserImage = userImage
                         }
                         );
                    }

                    Images image = new Images();
                    foreach (DependentItem item in dependentListResponse.Response)
                    {

                        string uriDependent = string.Empty;

                        // One document request is made for each dependent, and the response is
                        // disposed when the block ends.
                        using (var responseMessage = await ClinicalServices.GetPersonalDocuments(item.UuidtRelatedPerson))
                        {
                            if (responseMessage.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await responseMessage.Content.ReadAsStringAsync();
                                var documentos = JObject.Parse(responseBodyAsText);

                                // Only the first item's "number" value is used. It is the download
                                // address, and its last '/' segment is the name under which the
                                // image is cached. For example, "a/b/c.png" is cached as "c.png".
                                if (documentos.SelectToken("items").Any())
                                {
                                    //se imagem do dependente nao cadastrada no dispositivo
                                    if (image.GetByteArrayImageByName($"{((string)documentos.SelectToken("items").FirstOrDefault().SelectToken("number")).Split('/').LastOrDefault()}") == null)
                                    {

                                        try
                                        {

                                            // SaveDocument stores the downloaded bytes under that
                                            // name and returns the URI that is used as the image.
                                            // If the download fails, uriDependent stays empty and
                                            // the default image is used.
                                            using (var webClient = new WebClient())
                                            {
                                                // The access token is appended to the address as a
                                                // query parameter. The download is awaited until the
                                                // bytes arrive.
                                                var _stream = await webClient.DownloadDataTaskAsync(new Uri($"{((string)documentos.SelectToken("items").FirstOrDefault().SelectToken("number")).ToString()}?accessTokenKey={DalvaRioApplication.AccessTokenToLogin.AccessTokenKey}"));
                                                uriDependent = image.SaveDocument($"{((string)documentos.SelectToken("items").FirstOrDefault().SelectToken("number")).Split('/').LastOrDefault()}", _stream);
                                                _stream = null;
                                            }
                                        }
                                        catch (Exception)
                                        {

                                        }


                                    }
                                    else
                                    {
                                        // The image is already on the device, so its stored URI is
                                        // reused and nothing is downloaded.
                                        uriDependent = image.GetDocumentUriByName($"{((string)documentos.SelectToken("items").FirstOrDefault().SelectToken("number")).Split('/').LastOrDefault()}");
                                    }

                                }

                            }
                        }


                        //Se tem imagem do dependente coloca como Image da caixinha
                        if (!string.IsNullOrEmpty(uriDependent))
                        {
                            item.RelatedPersonImage = (ImageSource)uriDependent;

                        }
                        else
                        {
                            item.RelatedPersonImage = "DefaultImageProfile.png";
                        }


                        // A dependent keeps its selection only if the earlier list holds a
                        // selected entry with the same Name. Matching is by name, not UuidPerson,
                        // so two dependents with the same name share that state.
                        if (listAux == null)
                        {
                            PersonListMain.Add(new Person()
                            {
                                Name = item.RelatedPersonName,
                                UuidPerson = item.UuidtRelatedPerson,
                                BirthDay = DateTime.Parse(item.RelatedPersonBirthDate),
                                Selected = false,
                                UserImage = item.RelatedPersonImage
                            });
                        }
                        else
                        {
                            bool isPersonSelected = listAux.FirstOrDefault(x => x.Name == item.RelatedPersonName&&x.Selected) != null;

                            PersonListMain.Add(new Person()
                            {
                                Name = item.RelatedPersonName,
                                UuidPerson = item.UuidtRelatedPerson,
                                BirthDay = DateTime.Parse(item.RelatedPersonBirthDate),
                                Selected = isPersonSelected,
                                UserImage = item.RelatedPersonImage
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on success and on failure alike, so the loading dialog is always closed.
                UserDialogs.Instance.HideLoading();
            }
        }

        #endregion
        #region " INavigationAware "

        /// <summary>
        /// The current list is added under "PersonList", which is the same key OnNavigatedTo reads.
        /// This lets the list go back and forth between the pages.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add("PersonList", PersonListMain);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("PersonList"))
            {
                // The incoming list is copied before PersonListMain is cleared. This matters when
                // the parameter is the same collection instance that this page handed out.
                var paramList = (parameters["PersonList"] as ObservableCollection<Person>).ToList();

                PersonListMain.Clear();

                if (paramList == null)
                    LoadDependents(null);
                else
                    LoadDependents(paramList);
            }

            // Read after LoadDependents has already started. Because that method returns at its
            // first await, _schedule is set before the dependents finish loading.
            if (parameters.ContainsKey("Schedule"))
            {
                _schedule = (Schedule)parameters["Schedule"];
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        #endregion
    }
}
