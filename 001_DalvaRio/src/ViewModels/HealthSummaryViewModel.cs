/*
 * Fills a read-only health summary for the logged-in user from App.Database and the shared
 * DalvaRioApplication state, and offers commands that open the pages where each part is edited.
 * OnNavigatedTo starts LoadInfo, which first reads allergies, medicines, weights, heights and
 * contacts, then sets the bound text and visibility pairs one section at a time. Each display
 * section is set inside its own try block, so an exception there leaves that section's earlier
 * values and moves on to the next one. Sections with no data show "Adicionar" or swap the list for
 * an enter-new prompt.
 */
#region Using's
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

#endregion
namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Builds the health summary page from the local database and DalvaRioApplication state.
    /// LoadInfo runs when the page is navigated to.
    /// </summary>
    public class HealthSummaryViewModel : BindableBase, INavigationAware
    {
        #region Properties

        /// <summary>
        /// Read once when the model is built. A null profile image falls back to the bundled file
        /// name, which Xamarin.Forms converts implicitly to an image source.
        /// </summary>
        Xamarin.Forms.ImageSource _userImage = DalvaRioApplication.UserPerfilImage ?? "DefaultImageProfile.png";
        public Xamarin.Forms.ImageSource UserImage { get => _userImage; set => SetProperty(ref _userImage, value); }

        string _userName;
        public string UserName { get => _userName; set => SetProperty(ref _userName, value); }

        Xamarin.Forms.ImageSource _userSex;
        public Xamarin.Forms.ImageSource UserSex { get => _userSex; set => SetProperty(ref _userSex, value); }

        string _userAge;
        public string UserAge { get => _userAge; set => SetProperty(ref _userAge, value); }

        string _typeOfBlood;
        public string TypeOfBlood { get => _typeOfBlood; set { SetProperty(ref _typeOfBlood, value); RaisePropertyChanged("TypeOfBlood"); } }

        string _weightInfo;
        public string WeightInfo { get => _weightInfo; set => SetProperty(ref _weightInfo, value); }

        string _heightInfo;
        public string HeightInfo { get => _heightInfo; set => SetProperty(ref _heightInfo, value); }

        string _listOfDiseases;
        public string ListOfDiseases { get => _listOfDiseases; set => SetProperty(ref _listOfDiseases, value); }

        /// <summary>
        /// The list sections and the contacts section start visible and the enter-new prompts start
        /// hidden; LoadInfo flips each pair once the data is known.
        /// </summary>
        bool _listOfDiseasesIsVisible = true;
        public bool ListOfDiseasesIsVisible { get => _listOfDiseasesIsVisible; set => SetProperty(ref _listOfDiseasesIsVisible, value); }

        string _emergencyPersonName;
        public string EmergencyPersonName { get => _emergencyPersonName; set => SetProperty(ref _emergencyPersonName, value); }

        string _emergencyPersonPhone;
        public string EmergencyPersonPhone { get => _emergencyPersonPhone; set => SetProperty(ref _emergencyPersonPhone, value); }

        string _emergencyPersonEmail;
        public string EmergencyPersonEmail { get => _emergencyPersonEmail; set => SetProperty(ref _emergencyPersonEmail, value); }

        /// <summary>
        /// The contact shown on the summary; setting it fills the three contact lines.
        /// </summary>
        Models.PersonToNotifyWithTrash _emergencyPerson;
        /// <summary>
        /// Unlike the other properties, this one raises no change notification for itself. It
        /// copies the contact's name, phone and email into the three bound strings, which do
        /// notify. LoadInfo fills those strings directly and does not go through this setter.
        /// </summary>
        public Models.PersonToNotifyWithTrash EmergencyPerson
        {
            get => _emergencyPerson;
            set
            {
                _emergencyPerson = value;
                EmergencyPersonName = value.personToNotifyTable.RelatedPersonName;
                EmergencyPersonPhone = value.personToNotifyTable.Phone;
                EmergencyPersonEmail = value.personToNotifyTable.Email;
            }
        }

        string _listOfAllergy;
        public string ListOfAllergy { get => _listOfAllergy; set => SetProperty(ref _listOfAllergy, value); }

        string _listOfMedicines;
        public string ListOfMedicines { get => _listOfMedicines; set => SetProperty(ref _listOfMedicines, value); }

        bool _enterNewDiseaseIsVisible;
        public bool EnterNewDiseaseIsVisible { get => _enterNewDiseaseIsVisible; set => SetProperty(ref _enterNewDiseaseIsVisible, value); }

        bool _enterNewAllergyIsVisible;
        public bool EnterNewAllergyIsVisible { get => _enterNewAllergyIsVisible; set => SetProperty(ref _enterNewAllergyIsVisible, value); }

        bool _enterNewMedicineIsVisible;
        public bool EnterNewMedicineIsVisible { get => _enterNewMedicineIsVisible; set => SetProperty(ref _enterNewMedicineIsVisible, value); }

        bool _listOfAllergyIsVisible = true;
        public bool ListOfAllergyIsVisible { get => _listOfAllergyIsVisible; set => SetProperty(ref _listOfAllergyIsVisible, value); }

        bool _listOfMedicinesIsVisible = true;
        public bool ListOfMedicinesIsVisible { get => _listOfMedicinesIsVisible; set => SetProperty(ref _listOfMedicinesIsVisible, value); }

        bool _emergencyContactsIsVisible = true;
        public bool EmergencyContactsIsVisible { get => _emergencyContactsIsVisible; set => SetProperty(ref _emergencyContactsIsVisible, value); }

        bool _enterAccountPageIsVisible;
        public bool EnterAccountPageIsVisible { get => _enterAccountPageIsVisible; set => SetProperty(ref _enterAccountPageIsVisible, value); }

        #endregion
        #region Inits

        /// <summary>
        /// Kept for the navigation commands below.
        /// </summary>
        INavigationService _navigationService;

        public HealthSummaryViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Runs the whole load behind a loading dialog. When no user is logged in, only the dialog
        /// is shown and hidden. The reads that feed several sections happen first; the per-section
        /// blocks then only turn results into display strings and flags.
        /// </summary>
        public async Task LoadInfo()
        {
            UserDialogs.Instance.ShowLoading();

            if (DalvaRioApplication.LoginUserInfo != null)
            {
                //Lista de Alergias
                List<AllergyTable> listOfAllergy = await App.Database.GetListOfAllergyAsync();
                // Both tables are read whole; rows are narrowed to the current user further down.
                List<MedicineInfo> listOfMedicines = await App.Database.GetListOfMedicineInfoAsync();

                //Peso
                List<WeightInfo> listOfWeight = await App.Database.GetListOfWeightInfoAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                // The last row in the order the query returns it is treated as current. It is null
                // when the user has no entries, and the weight line then shows "Adicionar".
                DalvaRio.Service.AsyncOff.Models.WeightInfo weightInfo = listOfWeight.LastOrDefault();

                List<HeightTable> listOfHeight = await App.Database.GetListOfHeightTableByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                //Altura
                DalvaRio.Service.AsyncOff.Models.HeightTable heightInfo = listOfHeight.LastOrDefault();

                List<PersonToNotifyTable> listOfPerson = await App.Database.GetListOfPersonToNotifyTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                // This local has the same name as the EmergencyPerson property and hides it inside
                // the method, so the contact block below reads this database row and not the
                // property.
                DalvaRio.Service.AsyncOff.Models.PersonToNotifyTable EmergencyPerson = listOfPerson.LastOrDefault();

                try
                {
                    // The social name wins when it is set. If People is null the lookup throws,
                    // and the catch falls back to the login name.
                    if (string.IsNullOrEmpty(DalvaRioApplication.People.NameSocial))
                        UserName = DalvaRioApplication.LoginUserInfo.Name;
                    else
                        UserName = DalvaRioApplication.People.NameSocial;
                }
                catch (Exception) { UserName = DalvaRioApplication.LoginUserInfo.Name; }

                try
                {
                    // Only "F" and "M" pick an icon. Any other value, or a null People, leaves
                    // UserSex as it was.
                    if (DalvaRioApplication.People.Gender == "F")
                    {
                        UserSex = new FontImageSource { Glyph = "\uF221", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
                    }
                    else if (DalvaRioApplication.People.Gender == "M")
                    {
                        UserSex = new FontImageSource { Glyph = "\uF222", FontFamily = DalvaRioApplication.FontAwesomeSolid, Color = Color.Gray };
                    }
                }
                catch (Exception) { }

                try
                {
                    // Birthdays in 1900 or earlier are skipped. A null BirthDay throws inside
                    // Value and is caught, which leaves UserAge unchanged.
                    if (DalvaRioApplication.People.BirthDay.Value.Year > 1900)
                    {
                        int yearOfLife = DateTime.Now.Year - DalvaRioApplication.People.BirthDay.Value.Year;
                        // Subtracts one when this year's birthday is still ahead. For someone born
                        // in August and checked in March, 24 calendar years later, yearOfLife
                        // starts at 24. Now minus 24 years lands in March of the birth year,
                        // before the birthday, so the age shown is 23.
                        if (DalvaRioApplication.People.BirthDay.Value > DateTime.Now.AddYears(-(yearOfLife)))
                        {
                            yearOfLife = yearOfLife - 1;
                        }
                        UserAge = yearOfLife.ToString() + " anos";
                    }
                }
                catch (Exception) { }

                try
                {
                    // Histories are read for this user with the status argument false; only their
                    // descriptions are used below.
                    List<HealthHistoryTable> listOfHealthHistories = await App.Database.GetHealthHistoryByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false);
                    if (listOfHealthHistories.Any())
                    {
                        ListOfDiseases = "";
                        foreach (var item in listOfHealthHistories)
                        {
                            // Builds a comma-joined line. Descriptions "A" and "B" give "A,B,",
                            // and the check below trims the trailing comma to leave "A,B".
                            ListOfDiseases = ListOfDiseases + item.DiseaseDescription + ",";
                        }
                        if (ListOfDiseases.LastOrDefault().Equals(','))
                            ListOfDiseases = ListOfDiseases.Remove(ListOfDiseases.Length - 1);
                        // A non-empty history shows the list and hides the prompt for adding a
                        // first disease; the else branch does the reverse.
                        EnterNewDiseaseIsVisible = false;
                        ListOfDiseasesIsVisible = true;
                    }
                    else
                    {
                        EnterNewDiseaseIsVisible = true;
                        ListOfDiseasesIsVisible = false;
                    }
                }
                catch (Exception) { }

                try
                {
                    // The Any test counts rows of every user; only the loop keeps rows whose
                    // UserUuid matches the logged-in user.
                    if (listOfAllergy.Any())
                    {
                        ListOfAllergy = "";
                        foreach (var item in listOfAllergy.Where(arg => arg.UserUuid == DalvaRioApplication.LoginUserInfo.Uuid).ToList())
                        {
                            ListOfAllergy = ListOfAllergy + item.AllergyDescription + ",";
                        }
                        // If no row matched, ListOfAllergy is still an empty string. LastOrDefault
                        // then yields '\0', which is not a comma, so nothing is removed.
                        if (ListOfAllergy.LastOrDefault().Equals(','))
                            ListOfAllergy = ListOfAllergy.Remove(ListOfAllergy.Length - 1);
                        EnterNewAllergyIsVisible = false;
                        ListOfAllergyIsVisible = true;
                    }
                    else
                    {
                        EnterNewAllergyIsVisible = true;
                        ListOfAllergyIsVisible = false;
                    }
                }
                catch (Exception) { }

                try
                {
                    if (listOfMedicines.Any())
                    {
                        ListOfMedicines = "";
                        // Same join as for allergies, using each medicine's Name.
                        foreach (var item in listOfMedicines.Where(arg => arg.UserUuid == DalvaRioApplication.LoginUserInfo.Uuid).ToList())
                        {
                            ListOfMedicines = ListOfMedicines + item.Name + ",";
                        }
                        if (ListOfMedicines.LastOrDefault().Equals(','))
                            ListOfMedicines = ListOfMedicines.Remove(ListOfMedicines.Length - 1);

                        EnterNewMedicineIsVisible = false;
                        ListOfMedicinesIsVisible = true;
                    }
                    else
                    {
                        EnterNewMedicineIsVisible = true;
                        ListOfMedicinesIsVisible = false;
                    }
                }
                catch (Exception) { }

                try
                {
                    // When there are several blood type entries, the one with the latest
                    // RegisterDate is shown. With none, the prompt text appears in its place.
                    List<BloodType> listOfBlood = await App.Database.GetListOfBloodTypeByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                    if (listOfBlood.Any())
                        TypeOfBlood = listOfBlood.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault().Blood;
                    else
                        TypeOfBlood = "Adicionar";
                }
                catch (Exception) { }

                try
                {
                    // Weight is a value turned to text with ToString and given a kg suffix. Height
                    // below is already a string and gets cm appended.
                    if (weightInfo != null)
                        WeightInfo = weightInfo.Value.ToString().ToUpper() + "kg";
                    else
                        WeightInfo = "Adicionar";
                }
                catch (Exception) { }

                try
                {
                    if (heightInfo != null)
                        HeightInfo = heightInfo.Value.ToUpper() + "cm";
                    else
                        HeightInfo = "Adicionar";
                }
                catch (Exception) { }

                try
                {
                    // With a stored contact, its three lines are filled. Without one, the contacts
                    // block is hidden and EnterAccountPageIsVisible is raised.
                    if (EmergencyPerson != null)
                    {
                        EmergencyPersonName = EmergencyPerson.RelatedPersonName;
                        EmergencyPersonPhone = EmergencyPerson.Phone;
                        EmergencyPersonEmail = EmergencyPerson.Email;
                    }
                    else
                    {
                        EmergencyContactsIsVisible = false;
                        EnterAccountPageIsVisible = true;
                    }
                }
                catch (Exception) { }

            }
            // Reached whether or not a user was logged in, and closes the dialog opened at the
            // start.
            UserDialogs.Instance.HideLoading();
        }

        #endregion

        #region Command

        /// <summary>
        /// Each command property returns a new Command on every read. Prism's NavigateAsync
        /// resolves registered page names, so these strings must match the names the pages are
        /// registered under.
        /// </summary>
        public ICommand TapBack => new Command(async () => await _navigationService.GoBackAsync());

        public ICommand TapEmergencyPersonPage => new Command(async () => await _navigationService.NavigateAsync("PersonEmergency"));

        public ICommand TapExam => new Command(async () => await _navigationService.NavigateAsync("AttachmentPage"));

        public ICommand TapNewHealthHistory => new Command(async () => await _navigationService.NavigateAsync("AddHealthHistoryPage"));

        public ICommand TapNewAllergy => new Command(async () => await _navigationService.NavigateAsync("AddAllergyPage"));

        public ICommand TapNewMedicine => new Command(async () => await _navigationService.NavigateAsync("AddMedicinePage"));

        public ICommand TapListOfHealthHistory => new Command(async () => await _navigationService.NavigateAsync("HealthHistoryPage"));

        public ICommand TapListOfAllergy => new Command(async () => await _navigationService.NavigateAsync("AllergyPage"));

        public ICommand TapListOfMedicine => new Command(async () => await _navigationService.NavigateAsync("MedicinesPage"));

        public ICommand TapHeight => new Command(async () => await _navigationService.NavigateAsync("AddHeightPage"));

        public ICommand TapWeight => new Command(async () => await _navigationService.NavigateAsync("AddWeightPage"));

        /// <summary>
        /// The blood type entry opens AccountPage rather than a separate add page.
        /// </summary>
        public ICommand TapBlood => new Command(async () => await _navigationService.NavigateAsync("AccountPage"));

        public ICommand TapSettings => new Command(async () => await _navigationService.NavigateAsync("SettingsPage"));

        #endregion

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Called without await, so each arrival on the page, including a return from an edit
            // page, starts a fresh load while navigation finishes.
            LoadInfo();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
