/*
 * Drives the main screen. It fills bindable summary strings from the local database, adds one
 * score point per day of use, and registers the step-counter and push-message handlers. It also
 * runs a backup sync when one is due and the network matches the stored preference, and keeps the
 * push token registered. LoadDataAsync is the entry point; the constructor starts it on iOS. It
 * checks the access token, runs the disease-to-health-history migration unless a preference marks
 * it done, then loads the profile, the daily score and the total score. After that it handles
 * connection config and sync, message subscriptions and the push token. The static onPedometer
 * flag, the paging fields used by Receive_Person_Problems and several user-preference keys are the
 * state shared between these steps. The commands mostly choose between a list or chart page and an
 * add page, depending on whether local records exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Models;
using DalvaRio.Views;
using DalvaRio.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Globalization;
using Prism.Events;
using DalvaRio.Service.APIRequest;
using Xamarin.Essentials;
using DalvaRio.Infra;
using Acr.UserDialogs;
using DalvaRio.Utils;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using DalvaRio.Service;
using Newtonsoft.Json.Linq;
using DalvaRio.Service.Infra;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIResponseBase;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Plugin.Permissions.Abstractions;
using static DalvaRio.Utils.Enums;
using DalvaRio.Service.AsyncOff.Models;
using Plugin.Permissions;
using DalvaRio.Service.Services;
using Plugin.Geolocator;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Every bindable property goes through SetProperty, so bound views are told of each change.
    /// Members such as UserImage, AmountMoneyText, PlusImage, person, ListOfAnotations and the
    /// lower-case navigationService are used here but declared outside this class.
    /// </summary>
    public class MainPageIOSViewModel : BaseNavigationViewModel, INavigationAware
    {
        #region Properties
        /// <summary>
        /// Assigned only in the constructor. LoadDataAsync hands it to LoginHelper and to the iOS
        /// diary view model, while the commands navigate through the lower-case navigationService.
        /// </summary>
        public INavigationService NavigationService { get; private set; }

        /// <summary>
        /// The appointment list starts visible and the exam and partner lists start hidden. No
        /// method in this class changes these three flags.
        /// </summary>
        private bool _appointmentListIsVisible = true;
        public bool AppointmentListIsVisible
        {
            get { return _appointmentListIsVisible; }
            set { SetProperty(ref _appointmentListIsVisible, value); }
        }

        private bool _examListIsVisible;
        public bool ExamListIsVisible
        {
            get { return _examListIsVisible; }
            set { SetProperty(ref _examListIsVisible, value); }
        }

        /// <summary>
        /// FlagImage, Column, Aligment and ColumnSpan keep their start values (true, 1,
        /// StartAndExpand and 2), because nothing in this class assigns them.
        /// </summary>
        private bool _flagimage = true;
        public bool FlagImage
        {
            get { return _flagimage; }
            set { SetProperty(ref _flagimage, value); }
        }
        private int _column = 1;
        public int Column
        {
            get { return _column; }
            set { SetProperty(ref _column, value); }
        }

        private LayoutOptions _aligment = LayoutOptions.StartAndExpand;
        public LayoutOptions Aligment
        {
            get { return _aligment; }
            set { SetProperty(ref _aligment, value); }
        }

        private int _columnSpan = 2;
        public int ColumnSpan
        {
            get { return _columnSpan; }
            set { SetProperty(ref _columnSpan, value); }
        }

        private bool _partnerListIsVisible;
        public bool PartnerListIsVisible
        {
            get { return _partnerListIsVisible; }
            set { SetProperty(ref _partnerListIsVisible, value); }
        }

        /// <summary>
        /// The query tint starts different from the exam and partner tints, which both start white.
        /// This pairs with AppointmentListIsVisible starting true.
        /// </summary>
        private Color _querySelectColor = Color.FromHex("#CACACA");
        public Color QuerySelectColor
        {
            get { return _querySelectColor; }
            set { SetProperty(ref _querySelectColor, value); }
        }

        private Color _examSelectColor = Color.White;
        public Color ExamSelectColor
        {
            get { return _examSelectColor; }
            set { SetProperty(ref _examSelectColor, value); }
        }

        private Color _partnerSelectColor = Color.White;
        public Color PartnerSelectColor
        {
            get { return _partnerSelectColor; }
            set { SetProperty(ref _partnerSelectColor, value); }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so a binding to it never receives null at
        /// startup.
        /// </summary>
        private string _searchText = "";
        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        /// <summary>
        /// LoadPerfilInfo sets this to the social name when one is present, and to the login name
        /// otherwise.
        /// </summary>
        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>
        /// BirthDate and UserAge are not assigned anywhere in this class.
        /// </summary>
        private string _birthDate;      
        public string BirthDate
        {
            get { return _birthDate; }
            set { SetProperty(ref _birthDate, value); }
        }

        private string _userAge;
        public string UserAge
        {
            get { return _userAge; }
            set { SetProperty(ref _userAge, value); }
        }

        /// <summary>
        /// Shown as "Tipo: " plus the newest stored blood type, or as "Tipo: Adicionar" when the
        /// user has none.
        /// </summary>
        private string _typeOfBlood;
        public string TypeOfBlood
        {
            get { return _typeOfBlood; }
            set { SetProperty(ref _typeOfBlood, value); }
        }

        /// <summary>
        /// WeightInfo, HeightInfo, GlucoseInfo and BloodPressureInfo all follow one pattern. Each
        /// holds "Label: value unit" when a record exists and "Label: Adicionar" when none does.
        /// </summary>
        private string _weightInfo;
        public string WeightInfo
        {
            get { return _weightInfo; }
            set { SetProperty(ref _weightInfo, value); }
        }

        private string _heightInfo;
        public string HeightInfo
        {
            get { return _heightInfo; }
            set { SetProperty(ref _heightInfo, value); }
        }

        private string _allergyInfo;
        public string AllergyInfo
        {
            get { return _allergyInfo; }
            set { SetProperty(ref _allergyInfo, value); }
        }

        /// <summary>
        /// No method in this class assigns PressureInfo; the pressure card text goes to
        /// BloodPressureInfo.
        /// </summary>
        private string _pressureInfo;
        public string PressureInfo
        {
            get { return _pressureInfo; }
            set { SetProperty(ref _pressureInfo, value); }
        }

        private string _glucoseInfo;
        public string GlucoseInfo
        {
            get { return _glucoseInfo; }
            set { SetProperty(ref _glucoseInfo, value); }
        }

        private string _diseaseInfo;
        public string DiseaseInfo
        {
            get { return _diseaseInfo; }
            set { SetProperty(ref _diseaseInfo, value); }
        }        

        /// <summary>
        /// Holds today's step total. LoadPerfilInfo writes it, and so does the RefreshSteps handler
        /// that LoadDataAsync registers.
        /// </summary>
        private string _stepInfo;
        public string StepInfo
        {
            get { return _stepInfo; }
            set { SetProperty(ref _stepInfo, value); }
        }

        private string _bloodpressureInfo;
        public string BloodPressureInfo
        {
            get { return _bloodpressureInfo; }
            set { SetProperty(ref _bloodpressureInfo, value); }
        }

        /// <summary>
        /// The disease and allergy badges are visible only while their lists have at least one row.
        /// The matching Info string then holds the count, capped at "9+".
        /// </summary>
        private bool _isVisibleDiseaseInfo;
        public bool IsVisibleDiseaseInfo
        {
            get { return _isVisibleDiseaseInfo; }
            set { SetProperty(ref _isVisibleDiseaseInfo, value); }
        }

        private bool _isVisibleAllergyInfo;
        public bool IsVisibleAllergyInfo
        {
            get { return _isVisibleAllergyInfo; }
            set { SetProperty(ref _isVisibleAllergyInfo, value); }
        }

        /// <summary>
        /// Static, so every instance shares one last-known pedometer state. initipedometer loads it
        /// from the config table, and SwitchToggle overwrites it when the user turns the pedometer
        /// on or off.
        /// </summary>
        private static bool onPedometer = false;
       
        public  ConfigPedometerTable onpedometer = new ConfigPedometerTable();

        /// <summary>
        /// Resolved once in the constructor. SendFcmToken reads the device push token through it.
        /// </summary>
        private IFcmService _fcmService;
        /// <summary>
        /// Paging state for Receive_Person_Problems. The first call sets the current and total
        /// page, and the recursive calls move the current page forward.
        /// </summary>
        private int _receiveCurrentPage;
        private int _receiveTotalPage;
        private bool _receiveHasMorePage;
        /// <summary>
        /// Both labels start in their "Adicionar" form. LoadPerfilInfo switches them to the plain
        /// title when records exist and back again when none do.
        /// </summary>
        private string _allergyLabel = "Alergia: Adicionar";
        public string AllergyLabel
        {
            get { return _allergyLabel; }
            set { SetProperty(ref _allergyLabel, value); }
        }
        private string _diseaseLabel = "Antecedentes de saúde: Adicionar";
        public string DiseaseLabel
        {
            get { return _diseaseLabel; }
            set { SetProperty(ref _diseaseLabel, value); }
        }
        /// <summary>
        /// Starts true. Only a resend failure in ChangeProblemToDiseaseAsync sets it to false, and
        /// nothing in this class sets it back to true. Once it is false, this instance no longer
        /// marks the migration as finished.
        /// </summary>
        private bool _stopChangeMethod = true;


        #endregion

        /// <summary>
        /// The base class receives the same navigation service. The property copy is kept for
        /// LoadDataAsync.
        /// </summary>
        public MainPageIOSViewModel(INavigationService navigationService) : base(navigationService)
        {
            NavigationService = navigationService;
            _fcmService = DependencyService.Get<IFcmService>();
            // Created empty before any load starts, so a view bound to the notifications list sees
            // a collection and not null.
            this.ListOfAnotations = new ObservableCollection<NotificationsObject>();
            // Android's MainPage loads on each appearance; a second load here would run its jobs twice.
            if (Device.RuntimePlatform == Device.iOS)
                Device.BeginInvokeOnMainThread(async () => await LoadDataAsync());
        }

        /// <summary>
        /// The method is async void, so callers cannot await it. Any exception, for example a null
        /// LoginUserInfo, is caught and the step is dropped. Values below 1 are ignored, and each
        /// accepted reading becomes one unsynced, non-manual StepTable row for the logged-in user.
        /// </summary>
        public async void SaveStep(StepObject sender)
        {
            try
            {
                if (sender.Value >= 1)
                {

                    // The platform and device details are serialized to JSON and stored with the
                    // row in its DeviceInfo column.
                    DeviceInfoRequest infoRequest = new DeviceInfoRequest()
                    {
                        Font = Device.RuntimePlatform,
                        Manufacturer = DeviceInfo.Manufacturer,
                        Model = DeviceInfo.Model,
                        Name = DeviceInfo.Name
                    };
                    StepTable step = new StepTable()
                    {
                        StepValue = sender.Value,
                        StepDistance = (float)(((float)sender.Value) * 0.82),
                        StepUnit = "m",
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        RegisterDate = sender.RegisterDate,
                        ManualImput = false,
                        SyncStatus = false,
                        DeviceInfo = JsonConvert.SerializeObject(infoRequest)
                    };
                    await App.Database.SaveStepTableAsync(step);

                }
            }
            catch (Exception ex)
            {
                
            }
        }
        

        /// <summary>
        /// Returns the pedometer state that results from the request. e is the requested state, and
        /// onFirst true means only report the stored state. For example, with e true, permission
        /// granted and onFirst false, it sends "Ative" and returns true. With onFirst true it
        /// returns the stored onPedometer value, even when permission is granted.
        /// </summary>
        public async Task<bool> SwitchToggle(bool e, bool onFirst, bool config)
        {
            // The stored state is loaded first, so onPedometer holds it when it is read below.
            await InitBoolean();

            if (e)
            {
                // From here on, e means both requested and permitted: a denied sensor permission
                // turns a request to switch on into false.
                e = await CheckSensorPermission();

                if (!e)
                {
                    ConfirmConfig config1 = new ConfirmConfig
                    {
                        Title = "Atenção",
                        Message = "Para utilização do pedometro é necessaria permissão a função Movimento e Preparo Físico do dispositivo. ",
                        OkText = "Ir para configurações",
                        CancelText = "Cancelar"
                    };

                    if (await UserDialogs.Instance.ConfirmAsync(config1))
                    {
                        // The "app-settings:" URI opens the app's page in iOS Settings. e stays
                        // false, so when onFirst is false the code below still reports the
                        // pedometer as off and shows the deactivated alert.
                        Device.OpenUri(new Uri("app-settings:"));
                        DependencyService.Get<IUserPreferences>().PutString("UPDATEPEDOMETERMSGISACTIVE", null);
                    }
                    else
                    {
                        // The sender is the string "DesativePedometer" and the message is
                        // "Desative". Subscribers must subscribe with type string and that message
                        // name. If the user cancels, this returns false at once, whatever onFirst
                        // is.
                        MessagingCenter.Send<string>("DesativePedometer", "Desative");

                        onPedometer = false;

                        return e;
                    }
                }
            }

            if (onFirst == false)
            {
                // Switching off, or a switch-on that lost its permission, shows the alert,
                // broadcasts the deactivation and clears the shared flag.
                if (!e)
                {
                    UserDialogs.Instance.Alert("Pedometro Desativado", "Alerta", "OK");
                    MessagingCenter.Send<string>("DesativePedometer", "Desative");
                    onPedometer = false;
                    return false;
                }
                else
                {
                    MessagingCenter.Send<string>("AtivePedometer", "Ative");
                    onPedometer = true;
                    return true;
                }
            }
            else
            {
                // On a first, query-only call no message is sent and the stored state is returned
                // as it is.
                return onPedometer;
            }

        }

        /// <summary>
        /// Sums TotalScore over every AnaliticalScoring row of the current person and shows it as
        /// text. For example, rows holding 3 and 5 give "8". When People is null, AmountMoneyText
        /// keeps its previous value.
        /// </summary>
        public async Task GetTotalScore()
        {
            try
            {
                if (DalvaRioApplication.People != null)
                {
                    List<AnaliticalScoring> analitica = await App.Database.GetAnaliticalScoringAsyncByPersonUuid(DalvaRioApplication.People.UuidPerson.ToString());

                    // The sum of an empty list is 0, so a person with no score rows sees "0".
                    AmountMoneyText = analitica.Sum(arg => (arg.TotalScore)).ToString();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Only checks the Sensors permission and never asks the user for it. Any status other than
        /// Granted, such as Denied or Unknown, counts as not permitted.
        /// </summary>
        private async Task<bool> CheckSensorPermission()
        {
            var status1 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Sensors);

            return status1 == PermissionStatus.Granted ? true : false;
        }


        public async Task InitBoolean()
        {
            await initipedometer();
        }


        /// <summary>
        /// When no config row exists, onPedometer keeps its current value, which is false in a new
        /// process.
        /// </summary>
        public async Task initipedometer()
        {
            var isInitialized = await App.Database.GetConfigTableAsync();

            if (isInitialized != null)
            {
                onPedometer = isInitialized.OnPedometer;
            }
        }

        /// <summary>
        /// Same logic as the StepObject overload, for the Models.Step values that the StepCounter
        /// subscription delivers.
        /// </summary>
        public async void SaveStep(Models.Step sender)
        {
            try
            {
                if (sender.Value >= 1)
                {
                    DeviceInfoRequest infoRequest = new DeviceInfoRequest()
                    {
                        Font = Device.RuntimePlatform,
                        Manufacturer = DeviceInfo.Manufacturer,
                        Model = DeviceInfo.Model,
                        Name = DeviceInfo.Name
                    };
                    StepTable step = new StepTable()
                    {
                        StepValue = sender.Value,
                        StepDistance = (float)(((float)sender.Value) * 0.82),
                        StepUnit = "m",
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        RegisterDate = sender.RegisterDate,
                        ManualImput = false,
                        SyncStatus = false,
                        DeviceInfo = JsonConvert.SerializeObject(infoRequest)
                    };
                    await App.Database.SaveStepTableAsync(step);
                }
            }
            catch (Exception ex)
            {
                

            }
        }

        /// <summary>
        /// Reads all the lists it needs first, then writes the display strings. An exception at any
        /// point is swallowed, and properties not yet assigned keep their previous text.
        /// </summary>
        public async Task LoadPerfilInfo()
        {
            try
            {
                // Falls back to the bundled default image name when no profile image is set.
                UserImage = DalvaRioApplication.UserPerfilImage ?? "DefaultImageProfile.png";

                List<WeightInfo> listOfWeight = await App.Database.GetListOfWeightInfoByUserUuidAndStatus(DalvaRioApplication.LoginUserInfo.Uuid, false);
                // The newest weight by RegisterDate, or null when the user has no matching rows.
                WeightInfo weightInfo = listOfWeight.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault();

                List<HeightTable> listOfHeight = await App.Database.GetListOfHeightTableByUserUuidAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);
                HeightTable heightInfo = listOfHeight.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault();

                List<StepTable> stepList = await App.Database.GetListOfStepTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                List<BloodPressureInfo> listOfBloodPressure = await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false);
                List<AllergyTable> listOfAllergy = await App.Database.GetListOfAllergyAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);
                List<HealthHistoryTable> listOfDisease = await App.Database.GetHealthHistoryByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false);
                List<GlucoseInfo> listOfGlucose = await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false);
                // If People is null or reading it throws, the catch falls back to the login name,
                // as it does for a null or empty social name.
                try
                {
                    if (String.IsNullOrEmpty(DalvaRioApplication.People.NameSocial))
                    {
                        UserName = DalvaRioApplication.LoginUserInfo.Name;
                    }
                    else
                    {
                        UserName = DalvaRioApplication.People.NameSocial;
                    }
                }
                catch (Exception ex)
                {
                    UserName = DalvaRioApplication.LoginUserInfo.Name;
                }

                var bloodT = await App.Database.GetListOfBloodTypeByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                if (bloodT.Any())
                {
                    // Only the newest blood type by RegisterDate is shown; older entries are
                    // ignored.
                    TypeOfBlood = $"Tipo: {bloodT.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault().Blood}";
                }
                else
                {
                    TypeOfBlood = "Tipo: Adicionar";
                }


                if (weightInfo != null)
                    WeightInfo = $"Peso: {weightInfo.Value.ToString().ToUpper()}kg";
                else
                    WeightInfo = $"Peso: Adicionar";

                if (heightInfo != null)
                    HeightInfo = $"Altura: {heightInfo.Value.ToUpper()}cm";
                else
                    HeightInfo = $"Altura: Adicionar";

                #region Cuidados essenciais

                if (listOfAllergy.Any())
                {
                    // The badge shows the exact count up to 9 and "9+" above that. For example, 4
                    // rows give "4" and 12 rows give "9+".
                    int cont = listOfAllergy.Count();
                    if (cont > 9)
                        AllergyInfo = "9+";
                    else
                        AllergyInfo = cont.ToString();
                    IsVisibleAllergyInfo = true;
                    AllergyLabel = "Alergias";
                }
                else
                {
                    IsVisibleAllergyInfo = false;
                    AllergyLabel = "Alergia: Adicionar";
                    IsVisibleAllergyInfo = false;
                }

                if (listOfDisease.Any())
                {
                    int cont = listOfDisease.Count();
                    if (cont > 9)
                        DiseaseInfo = "9+";
                    else
                        DiseaseInfo = cont.ToString();
                    IsVisibleDiseaseInfo = true;
                    DiseaseLabel = "Antecedentes de saúde";                    
                }
                else
                {
                    IsVisibleDiseaseInfo = false;
                    DiseaseLabel = "Antecedentes de saúde: Adicionar";
                    IsVisibleDiseaseInfo = false;
                }

                if (listOfGlucose.Any())
                    GlucoseInfo = $"Glicemia: {listOfGlucose.LastOrDefault().Value.ToString()}mg/DL";
                else
                    GlucoseInfo = $"Glicemia: Adicionar";
                #endregion

                if (stepList.Any())
                {
                    // Keeps rows whose date, formatted as dd/MM/yyyy, matches today's, then sums
                    // their values. For example, rows of 300 and 450 today and 1000 yesterday give
                    // "Passos: 750".
                    float itens = stepList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == DateTime.Now.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).Sum(arg => arg.StepValue);
                    StepInfo = $"Passos: {itens.ToString()}";
                }
                else
                    StepInfo = $"Passos: 0";

                if (listOfBloodPressure.Any())
                {
                    // Uses the first item in query order for both values, with systolic first. For
                    // example, 120 over 80 shows as "Pressão: 120X80".
                    var diastolicValue = listOfBloodPressure.FirstOrDefault().DiastolicValue;
                    var systolicValue = listOfBloodPressure.FirstOrDefault().SystolicValue;
                    BloodPressureInfo = $"Pressão: {systolicValue.ToString()}X{diastolicValue.ToString()}";
                }
                else
                    BloodPressureInfo = $"Pressão: Adicionar";
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Matches by substring (Contains), not by equality, and skips rows whose ObjectUuid is
        /// null. A stored "xabcx" counts as containing "abc". A null objectUuid makes
        /// string.Contains throw.
        /// </summary>
        public bool ContainsDiseaseByObjectUuid(string objectUuid, List<DiseaseTable> disease)
        {
            if (disease.Where(obj => ((obj.ObjectUuid != null) && (obj.ObjectUuid.Contains(objectUuid)))).ToList().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Runs the one-time migration from the old disease records to health history. It copies
        /// each downloaded disease into HealthHistoryTable unless a row copied from it (its
        /// IdOldComposition) already exists, then deletes the disease row. Next it re-sends each
        /// synced, not yet changed history entry as a new composition and deletes the old one. The
        /// "StopUpdateHealthHistory" preference is set only when no entry failed or threw during
        /// resend, so a failed run is retried on the next load.
        /// </summary>
        private async Task ChangeProblemToDiseaseAsync()
        {
            try
            {
                // The people group supplies the namespace for both the download and the resend
                // requests. Its Error field decides whether either of them runs.
                PeopleGroupResponse peopleGroupRequest = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);

                // After downloading every page, this returns all local disease rows of the user,
                // including rows stored before this call.
                List<DiseaseTable> listOfDisease = await Receive_Person_Problems(DateTime.Now, peopleGroupRequest, 0);

                List<HealthHistoryTable> listOfHealth = await App.Database.GetListOfHealthHistoryAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                foreach (var disease in listOfDisease)
                {
                    if (!listOfHealth.Any(arg => arg.IdOldComposition == disease.ObjectUuid))
                    {
                        await App.Database.SaveHealthHistoryAsync(new HealthHistoryTable()
                        {
                            UserUuid = disease.UserUuid,
                            DiseaseDescription = disease.DiseaseDescription,
                            RegisterDate = disease.RegisterDate,
                            ImputDate = disease.ImputDate,
                            IsDeleted = disease.IsDeleted,
                            ManualImput = disease.ManualImput,
                            DeviceInfo = disease.DeviceInfo,
                            SyncStatus = disease.SyncStatus,
                            IdOldComposition = disease.ObjectUuid
                        });
                    }
                    // Each disease row is deleted whether or not a copy was made. After this loop
                    // the user's disease table is empty.
                    await App.Database.DeleteDiseaseByIdAsync(disease.Id);
                }



                DateTimeMethods dateTimeMethods = new DateTimeMethods();
                List<HealthHistoryTable> listOfHealthHistory = await App.Database.GetListOfHealthHistoryAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                string folderDisease = null;
                // Creates a folder on each run. If the call fails, folderDisease stays null and is
                // still passed to AssociateFolder below.
                var responseFolder = await ClinicalServices.CreateFolder(DalvaRioApplication.EHRInfo.Id, "TXA-1319");
                if (responseFolder.IsSuccessStatusCode)
                {
                    var content = JObject.Parse(await responseFolder.Content.ReadAsStringAsync()) as JObject;
                    folderDisease = (string)content.SelectToken("folderId");
                }
                // When the people group lookup returns an error, the resend loop is skipped. The
                // completion preference is then still set if _stopChangeMethod has not been
                // cleared in this instance.
                if (peopleGroupRequest.Error == null)
                {
                    // One request object is reused for every entry. Only Value and RegisterDate
                    // are overwritten on each pass.
                    HealthHistoryRequest healthHistoryRequestDefault = new HealthHistoryRequest()
                    {
                        SubjectId = DalvaRioApplication.LoginUserInfo.UuidPerson,
                        SubjectNamespace = peopleGroupRequest.Response.Uuid.ToString(),
                        Type = "PERSON",
                        Party_Self = "true",
                        Definitive = "true",
                        EFormatTypeComposition = "JSON_FLAT"
                    };

                    foreach (var healthHistory in listOfHealthHistory)
                    {
                        // Only entries that are synced and not yet resent qualify. Rows copied
                        // from downloaded diseases carry SyncStatus true from those rows.
                        if (healthHistory.SyncStatus && !healthHistory.IsChanged)
                        {
                            try
                            {
                                healthHistoryRequestDefault.Value = healthHistory.DiseaseDescription;
                                healthHistoryRequestDefault.RegisterDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, false);
                                var request = await ClinicalServices.DailyHealthHealthHistory(healthHistoryRequestDefault, dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, false), dateTimeMethods.ConvertDateTimeToISOStringFormat(healthHistory.RegisterDate, true), new AccessTokenInfo { AccessTokenKey = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey }, DalvaRioApplication.EHRInfo);
                                if (request.Error == null)
                                {
                                    // The new server id replaces ObjectUuid, while
                                    // IdOldComposition still holds the old id, which the next call
                                    // deletes.
                                    healthHistory.ObjectUuid = request.Response.Id;
                                    healthHistory.SendDate = DateTime.Now;
                                    healthHistory.SyncStatus = true;
                                    await ClinicalServices.AssociateFolder(folderDisease, request.Response.Id);

                                    // The result of deleting the old composition is not checked.
                                    // The row is marked IsChanged and saved either way, so later
                                    // runs skip it.
                                    var problemRequest = await ClinicalServices.DeleteComposition(healthHistory.IdOldComposition, DalvaRioApplication.EHRInfo.Id, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                                    healthHistory.IsChanged = true;
                                    await App.Database.UpdateHealthHistoryAsync(healthHistory);
                                }
                                else
                                {
                                    // The first server error stops the whole loop, and the
                                    // remaining entries wait for a later run, so the migration is
                                    // not marked as finished.
                                    _stopChangeMethod = false;
                                    break;
                                }
                                // An entry already marked deleted has its new composition deleted
                                // too. The local row is removed only when that delete returns a
                                // success status.
                                if (healthHistory.IsDeleted)
                                {
                                    var req = await ClinicalServices.DeleteComposition(healthHistory.ObjectUuid, DalvaRioApplication.EHRInfo.Id, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                                    if (req.IsSuccessStatusCode)
                                    {
                                        await App.Database.DeleteHealthHistoryByIdAsync(healthHistory.Id);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any exception keeps the local row and blocks the completion
                                // flag, so the migration runs again on the next launch.
                                _stopChangeMethod = false;
                            }
                        }
                    }
                }
                if (_stopChangeMethod)
                {
                    DependencyService.Get<IUserPreferences>().PutBool("StopUpdateHealthHistory", true);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Downloads composition pages recursively and stores those not yet known locally. For
        /// example, with 25 total elements the total is 3 pages. The first call requests page 0,
        /// and the post-increment then passes 1 and 2 to the recursive calls, stopping when the
        /// current page reaches 3.
        /// </summary>
        private async Task<List<DiseaseTable>> Receive_Person_Problems(DateTime dateTime, PeopleGroupResponse peopleGroupRequest, int _page, bool fromPagination = false)
        {
            // Re-read on every call, so rows saved while handling earlier pages are found by
            // ContainsDiseaseByObjectUuid and not duplicated.
            List<DiseaseTable> listOfDisease = await App.Database.GetListOfDiseasesAsync(DalvaRioApplication.LoginUserInfo.Uuid);
            DateTimeMethods date = new DateTimeMethods();

            // Cleared before the request, so an error response ends the recursion.
            _receiveHasMorePage = false;
            if (peopleGroupRequest.Error == null)
            {
                CompositionListResponse compositionListRequest = await ClinicalServices.GetCompositionsByTemplate(
                new CompositionByTemplateRequest()
                {
                    EhrId = DalvaRioApplication.EHRInfo.Id,
                    Namespace = peopleGroupRequest.Response.Uuid.ToString(),
                    IsPartySelf = 1,
                    ContentJson = 1,
                    Page = _page,
                    Size = 9999,
                    Status = "complete"
                },
                DalvaRioApplication.AccessTokenToLogin,
                DalvaRioApplication.LoginUserInfo, "6c9d3f76-c8ca-45fa-93a0-099b766ad5ae");

                if (compositionListRequest.Error == null)
                {
                    if (!fromPagination)
                    {
                        // The total is computed only on the first call. Dividing by 10 and adding
                        // 1 gives 3 for both 25 and 20 elements.
                        _receiveTotalPage = Convert.ToInt32(Math.Truncate(Convert.ToDouble(compositionListRequest.Response.TotalElements / 10))) + 1;
                        _receiveCurrentPage = 1;
                    }
                    if (_receiveCurrentPage < _receiveTotalPage)
                    {
                        _receiveHasMorePage = true;
                    }
                    else
                    {
                        _receiveHasMorePage = false;
                    }


                    foreach (CompositionListItem composition in compositionListRequest.Response.Items)
                    {
                        if (!ContainsDiseaseByObjectUuid(composition.CompositionUuid, listOfDisease))
                        {
                            DiseaseTable disease = new DiseaseTable();
                            // The composition's JSON content is read as a DiseaseRequest, and its
                            // Disease field becomes the description.
                            var problem = JsonConvert.DeserializeObject<DiseaseRequest>(composition.Content);

                            disease.DiseaseDescription = problem.Disease;
                            disease.ReceiveDate = DateTime.Now;
                            disease.UserUuid = DalvaRioApplication.LoginUserInfo.Uuid;
                            disease.SyncStatus = true;
                            disease.ObjectUuid = composition.CompositionUuid;
                            disease.DeviceInfo = composition.Composition.ManualInputDevice;
                            disease.RegisterDate = date.ConvertStringToISODateTimeFormat(composition.DateRegister);
                            await App.Database.SaveDiseaseAsync(disease);
                        }
                    }
                }
            }

            if (_receiveHasMorePage)
            {
                // The list returned by the recursive call is discarded. The final read below
                // covers every page.
                await Receive_Person_Problems(dateTime, peopleGroupRequest, _receiveCurrentPage++, true);
            }
            return await App.Database.GetListOfDiseasesAsync(DalvaRioApplication.LoginUserInfo.Uuid);
        }

        /// <summary>
        /// Nothing past the token check runs when no user is logged in. The migration runs before
        /// LoadPerfilInfo so that the health-history badge counts migrated rows. DailyAccess runs
        /// before GetTotalScore so that a point added today is already stored when the total is
        /// summed.
        /// </summary>
        public async Task LoadDataAsync()
        {
            await LoginHelper.CheckAccessToken(NavigationService);

            if (DalvaRioApplication.LoginUserInfo != null)
            {                
                var userPreferences = DependencyService.Get<IUserPreferences>();
                if (!userPreferences.GetBool("StopUpdateHealthHistory"))
                {
                    await ChangeProblemToDiseaseAsync();
                }
                await LoadPerfilInfo();
                await DailyAccess();
                try
                {
                    await GetTotalScore();
                }
                catch
                {

                }
                

                // A null preference means the step handlers have not been registered yet in this
                // process. The preference is set to "false" once they are; App clears it at each
                // start, Sair when it stops the pedometer, and SwitchToggle when it sends the user
                // to settings.
                bool updateMsgIsActive2 = DependencyService.Get<IUserPreferences>().GetString("UPDATEPEDOMETERMSGISACTIVE") == null ? true : false;

                // People must be set here, since its Uuid is read directly. A missing row is
                // created with LastSync set to now, daily backup, WiFi only and a never-used
                // status, so no sync is due on the first run.
                if(await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString()) == null)
                {
                    await App.Database.InsertConnectionAsync(new ConfigConnectionTable
                    {
                        Error = (int)SyncStatus.NeverUsed,
                        PersonUuid = DalvaRioApplication.People.Uuid.ToString(),
                        LastSync = DateTime.Now,
                        BackupOptions = (int)PeriodOptions.Daily,
                        NetworkOptions = (int)NetworkOptions.WiFiOnly
                    });
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    // Only iOS takes this path. A sync here moves LastSync to now, so the block
                    // below finds nothing due in the same run.
                    var configtime = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                    // The stored BackupOptions value is used as a number of days. For example,
                    // with BackupOptions 7 and a LastSync 8 days ago, a sync is due.
                    if ((DateTime.Compare(configtime.LastSync.AddDays(configtime.BackupOptions), DateTime.Now)) < 0)
                    {
                        // IsSync is set as soon as a sync is due, even when the network check
                        // below then skips it.
                        DalvaRioApplication.IsSync = true;

                        var network = Connectivity.ConnectionProfiles;

                        var configsync = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                        DiaryPageIOSViewModel diaryPageView = new DiaryPageIOSViewModel(NavigationService);

                        // WifiAndPhone accepts either connection, WiFiOnly needs WiFi and
                        // PhoneOnly needs cellular. For example, a phone on cellular only with
                        // WiFiOnly stored does not sync.
                        if ((((network.Contains(ConnectionProfile.Cellular)
                                        || network.Contains(ConnectionProfile.WiFi)) & (configsync.NetworkOptions == (int)NetworkOptions.WifiAndPhone))
                                        || (network.Contains(ConnectionProfile.WiFi) & (configsync.NetworkOptions == (int)NetworkOptions.WiFiOnly))
                                        || (network.Contains(ConnectionProfile.Cellular) & (configsync.NetworkOptions == (int)NetworkOptions.PhoneOnly))))
                        {
                            DependencyService.Get<IServiceSyncIOS>().SyncIOS();

                            // The SyncAll result is stored as the Error status, and LastSync
                            // advances whatever that result is. "SyncOk" is then broadcast with
                            // the updated config as its sender.
                            configsync.Error = (int)await diaryPageView.SyncAll(true);
                            configsync.LastSync = DateTime.Now;
                            await App.Database.UpdateConnectionAsync(configsync);
                            MessagingCenter.Send(configsync, "SyncOk");
                        }




                    }
                }




                if (updateMsgIsActive2)
                {
                    // MessagingCenter keys subscriptions by subscriber, so this removes only this
                    // instance's earlier handler and keeps it from being registered twice.
                    // Handlers held by other instances stay in place.
                    MessagingCenter.Unsubscribe<string, Step>(this, "StepCounter");
                    // The sender is a string and the argument a Models.Step, so the Step overload
                    // of SaveStep handles each reading.
                    MessagingCenter.Subscribe<string, Step>(this, "StepCounter", (args, sender) =>
                    {
                        SaveStep(sender);
                    });

                    MessagingCenter.Unsubscribe<string>(this, "RefreshSteps");
                    MessagingCenter.Subscribe<string>(this, "RefreshSteps", async (obj) =>
                    {
                        if (DalvaRioApplication.LoginUserInfo != null)
                        {
                            List<StepTable> stepList = await App.Database.GetListOfStepTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                            if (stepList.Any())
                            {
                                DateTime date = new DateTime();
                                date = DateTime.Now;
                                // Recomputes today's total the same way LoadPerfilInfo does, each
                                // time "RefreshSteps" is received.
                                float itens = stepList.Where(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == date.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)).Sum(arg => arg.StepValue);
                                StepInfo = $"Passos: {itens.ToString()}";

                            }
                            else
                                StepInfo = $"Passos: 0";
                        }
                    });

                    // The view model unsubscribes itself from "StartSteps" before broadcasting it,
                    // so it never reacts to its own start message.
                    MessagingCenter.Unsubscribe<object>(this, "StartSteps");
                    MessagingCenter.Send<object>(this, "StartSteps");


                    userPreferences.PutString("UPDATEPEDOMETERMSGISACTIVE", "false");
                }

                if (await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString()) == null)
                {
                    await App.Database.InsertConnectionAsync(new ConfigConnectionTable
                    {
                        Error = (int)SyncStatus.NeverUsed,
                        PersonUuid = DalvaRioApplication.People.Uuid.ToString(),
                        LastSync = DateTime.Now,
                        BackupOptions = (int)PeriodOptions.Daily,
                        NetworkOptions = (int)NetworkOptions.WiFiOnly
                    });
                }
                else
                {
                    // The non-iOS sync path: it has the same due and network checks, but starts
                    // IServiceSync and uses DiaryPageViewModel.
                    var configtime = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                    if ((DateTime.Compare(configtime.LastSync.AddDays(configtime.BackupOptions), DateTime.Now)) < 0)
                    {
                        DalvaRioApplication.IsSync = true;

                        var network = Connectivity.ConnectionProfiles;

                        var configsync = await App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString());

                        DiaryPageViewModel diaryPageView = new DiaryPageViewModel(navigationService);

                        if ((((network.Contains(ConnectionProfile.Cellular)
                                        || network.Contains(ConnectionProfile.WiFi)) & (configsync.NetworkOptions == (int)NetworkOptions.WifiAndPhone))
                                        || (network.Contains(ConnectionProfile.WiFi) & (configsync.NetworkOptions == (int)NetworkOptions.WiFiOnly))
                                        || (network.Contains(ConnectionProfile.Cellular) & (configsync.NetworkOptions == (int)NetworkOptions.PhoneOnly))))
                        {
                            DependencyService.Get<IServiceSync>().StartService();

                            configsync.Error = (int)await diaryPageView.SyncAll(true);
                            configsync.LastSync = DateTime.Now;
                            await App.Database.UpdateConnectionAsync(configsync);
                            MessagingCenter.Send(configsync, "SyncOk");
                        }




                    }
                }


                // The push message handler is registered only once per process, controlled by the
                // "UPDATEFCMMSGISACTIVE" preference, which App clears at each start.
                if (userPreferences.GetString("UPDATEFCMMSGISACTIVE") == null)
                {
                    // The subscriber is the string literal "pushNotification", not this instance.
                    // Identical literals are interned, so Unsubscribe removes the same
                    // registration, and the handler outlives this view model.
                    MessagingCenter.Unsubscribe<String>("pushNotification", "UpdateMsg");
                    MessagingCenter.Subscribe<String>("pushNotification", "UpdateMsg", (sender) =>
                    {
                        
                        SaveFcmMessages.SaveMesage(sender);

                    });


                    userPreferences.PutString("UPDATEFCMMSGISACTIVE", "false");
                }

                // SendFcmToken is async void, so LoadDataAsync returns before token registration
                // has finished.
                SendFcmToken();

            }
        }

        /// <summary>
        /// Adds at most one "DailyAccess" point per calendar day for the user. For example, with
        /// only yesterday's entry stored, it saves a new Scoring row and raises the user's total
        /// from n to n+1. With today's entry already present, nothing changes.
        /// </summary>
        public async Task DailyAccess()
        {
            try
            {
                List<Scoring> scores = await App.Database.GetListOfScoresAsync();
                scores = scores.Where(arg => arg.ScoreOf == "DailyAccess" && arg.UserUuid == DalvaRioApplication.LoginUserInfo.Uuid).ToList();
                if (scores.Any())
                {
                    // The day is matched by comparing dates formatted as dd/MM/yyyy, so any time
                    // earlier today counts as already awarded.
                    if (scores.FirstOrDefault(arg => arg.RegisterDate.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture) == DateTime.Now.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)) == null)
                    {
                        Scoring scoring = new Scoring()
                        {
                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                            RegisterDate = DateTime.Now,
                            ScoreOf = "DailyAccess",
                            ScoreValue = 1,
                            SyncStatus = false
                        };
                        await App.Database.SaveScoreAsync(scoring);
                        // The running total is looked up by user uuid. It is created at 1 when
                        // missing and incremented otherwise.
                        AnaliticalScoring analiticalScoring1 = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                        if (analiticalScoring1 == null)
                        {
                            AnaliticalScoring analiticalScoring = new AnaliticalScoring()
                            {
                                TotalScore = 1,
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                            };
                            await App.Database.SaveAnaliticalScoringAsync(analiticalScoring);
                        }
                        else
                        {
                            analiticalScoring1.TotalScore += 1;
                            await App.Database.UpdateAnaliticalScoringAsync(analiticalScoring1);
                        }
                    }
                }
                else
                {
                    // With no earlier daily-access rows, the first point is saved straight away,
                    // with the same total handling as above.
                    Scoring scoring = new Scoring()
                    {
                        UserUuid =  DalvaRioApplication.LoginUserInfo.Uuid,
                        PersonUuid =  DalvaRioApplication.People.UuidPerson.ToString(),
                        RegisterDate = DateTime.Now,
                        ScoreOf = "DailyAccess",
                        ScoreValue = 1,
                        SyncStatus = false
                    };
                    await App.Database.SaveScoreAsync(scoring);
                    AnaliticalScoring analiticalScoring = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                    if (analiticalScoring == null)
                    {
                        AnaliticalScoring ana = new AnaliticalScoring()
                        {
                            TotalScore = 1,
                            UserUuid =  DalvaRioApplication.LoginUserInfo.Uuid,
                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString()
                        };
                        await App.Database.SaveAnaliticalScoringAsync(ana);
                    }
                    else
                    {
                        analiticalScoring.TotalScore += 1;
                        await App.Database.UpdateAnaliticalScoringAsync(analiticalScoring); 
                    }
                }

            }
            catch (Exception ex)
            {
                 
            }
        }

        /// <summary>
        /// Handles three cases. With no stored row, it registers a new device id. With a stored row
        /// that has no push token, it registers again. With a stored token that differs from the
        /// current one, it asks the server to change it. If GetFcmToken throws, token stays empty
        /// and is still passed to these calls.
        /// </summary>
        public async void SendFcmToken()
        {
            var fcm = await App.Database.GetFcmByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
            string token = "";
            try
            {
                token = _fcmService.GetFcmToken();
            }
            catch
            {

            }
            
            if (fcm == null)
            {
                Guid idDevice = Guid.NewGuid();
                try
                {
                    var result = await UserServices.RegisterFCM(token, idDevice.ToString(), "1");
                    JObject json = new JObject();

                    // The body is parsed whatever the status code. A body that is not JSON throws
                    // into the catch below.
                    json = JObject.Parse(await result.Content.ReadAsStringAsync());

                    FcmToken fcmToken = new FcmToken()
                    {
                        PushTokenClientUuid = (string)json.SelectToken("pushTokenClientUuid"),
                        PushTokenDeviceId = (string)json.SelectToken("pushTokenDeviceId"),
                        PushTokenFcmToken = (string)json.SelectToken("pushTokenFcmToken"),
                        PushTokenNotificationAllowed = (string)json.SelectToken("pushTokenNotificationAllowed"),
                        PushTokenUuid = (string)json.SelectToken("pushTokenUuid"),
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                    };
                    await App.Database.SaveFcmAsync(fcmToken);
                }
                catch (Exception ex)
                {
                    // When the first registration fails, a row holding only the device id is
                    // saved. Its push token is null, so the next run takes the second branch and
                    // reuses this device id.
                    FcmToken fcmToken = new FcmToken()
                    {
                        PushTokenDeviceId = idDevice.ToString(),
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid
                    };
                    await App.Database.SaveFcmAsync(fcmToken);
                }
            }
            else if (fcm.PushTokenFcmToken == null)
            {
                try
                {
                    string deviceId = null;
                    // A row without a device id gets a fresh GUID. In this branch the device id
                    // returned by the server is not copied back.
                    if (fcm.PushTokenDeviceId == null)
                    {
                        deviceId = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        deviceId = fcm.PushTokenDeviceId;
                    }

                    var result = await UserServices.RegisterFCM(token, deviceId, "1");
                    JObject json = new JObject();

                    json = JObject.Parse(await result.Content.ReadAsStringAsync());


                    fcm.PushTokenClientUuid = (string)json.SelectToken("pushTokenClientUuid");
                    fcm.PushTokenFcmToken = (string)json.SelectToken("pushTokenFcmToken");
                    fcm.PushTokenNotificationAllowed = (string)json.SelectToken("pushTokenNotificationAllowed");
                    fcm.PushTokenUuid = (string)json.SelectToken("pushTokenUuid");
                    await App.Database.UpdateFcmAsync(fcm);
                }
                catch
                {

                }
            }
            else if (token != fcm.PushTokenFcmToken)
            {
                try
                {
                    var result = await UserServices.ChangeFCM(token, fcm.PushTokenDeviceId, fcm.PushTokenNotificationAllowed, DalvaRioApplication.AccessTokenToLogin);
                    // The stored row changes only when the server answers with a success status;
                    // otherwise the old token remains and a later run tries again.
                    if (result.IsSuccessStatusCode)
                    {
                        JObject json = JObject.Parse(await result.Content.ReadAsStringAsync());
                        fcm.PushTokenClientUuid = (string)json.SelectToken("pushTokenClientUuid");
                        fcm.PushTokenDeviceId = (string)json.SelectToken("pushTokenDeviceId");
                        fcm.PushTokenFcmToken = (string)json.SelectToken("pushTokenFcmToken");
                        fcm.PushTokenNotificationAllowed = (string)json.SelectToken("pushTokenNotificationAllowed");
                        fcm.PushTokenUuid = (string)json.SelectToken("pushTokenUuid");
                        await App.Database.UpdateFcmAsync(fcm);
                    }
                }
                catch
                {

                }
            }

        }

        #region Commands

        /// <summary>
        /// Each access to a command getter builds a new Command. Scheduling needs a connection: the
        /// action sheet offers two search modes that call GoToLocationSelect with 1 or 3, and
        /// without internet it shows the no-connection message instead.
        /// </summary>
        public ICommand TapScheduling
        {
            get
            {
                return new Command(() =>
                {
                    if (CheckInternetHelper.InternetOk())
                    {
                        ActionSheetConfig actionSheetConfig = new ActionSheetConfig();
                        actionSheetConfig.Title = "Como deseja fazer sua Busca?";
                        actionSheetConfig.Add("Especialidade", () => GoToLocationSelect(1));
                        actionSheetConfig.Add("Últimos agendamentos", () => GoToLocationSelect(3));
                        actionSheetConfig.SetCancel("Cancelar");
                        UserDialogs.Instance.ActionSheet(actionSheetConfig);
                    }
                    else
                    {
                        CheckInternetHelper.NoConnection();
                    }
                });
            }
        }

        public ICommand TapAttachment
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("AttachmentPage");
                });
            }
        }

        public ICommand TapDiscount
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("PartnersListingPage");
                });
            }
        }

        public ICommand TapWeight
        {
            get
            {
                return new Command(async () =>
                {
                    List<WeightInfo> listOfWeight = await App.Database.GetListOfWeightInfoByUserUuidAndStatus(DalvaRioApplication.LoginUserInfo.Uuid, false);
                    // Users with at least one weight row go to the weight chart; the rest go to
                    // the add page.
                    if (listOfWeight.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault() != null)
                        await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWeightParameters(null));
                    else
                        await navigationService.NavigateAsync("AddWeightPage");
                });
            }
        }

        public ICommand TapBlood
        {
            get
            {
                return new Command(async () =>
                {
                    // With a blood type already stored, the tap opens the account page; otherwise
                    // the user picks a type and confirms it. Nothing here refreshes TypeOfBlood
                    // after the save.
                    if (App.Database.GetListOfBloodTypeByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid).Result.Any())
                    {
                        await navigationService.NavigateAsync("AccountPage");
                    }
                    else
                    {
                        ConfirmConfig confirmConfig = new ConfirmConfig
                        {
                            Title = "Deseja Confirmar?",
                            OkText = "Sim",
                            CancelText = "Não"
                        };
                        string tipo = await UserDialogs.Instance.ActionSheetAsync("Escolha o tipo sanguíneo!", "Cancelar", null, null, "O+", "O-", "A+", "A-", "AB+", "AB-", "B+", "B-");
                        // ActionSheetAsync returns the cancel text when the sheet is dismissed, so
                        // "Cancelar" means no type was chosen.
                        if (!tipo.Equals("Cancelar"))
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(confirmConfig))
                            {
                                DeviceInfoRequest infoRequest = new DeviceInfoRequest()
                                {
                                    Font = Device.RuntimePlatform,
                                    Manufacturer = DeviceInfo.Manufacturer,
                                    Model = DeviceInfo.Model,
                                    Name = DeviceInfo.Name
                                };
                                DateTimeMethods dateTimeMethods = new DateTimeMethods();
                                // Stored as a manual, unsynced entry. RegisterDate goes through
                                // the picker conversion, while ImputDate keeps the raw current
                                // time.
                                BloodType bloodType = new BloodType()
                                {
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    Blood = tipo,
                                    RegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                                    ImputDate = DateTime.Now,
                                    IsDeleted = false,
                                    ManualImput = true,
                                    DeviceInfo = JsonConvert.SerializeObject(infoRequest),
                                    SyncStatus = false
                                };
                                await App.Database.SaveBloodTypeAsync(bloodType);
                            }
                        }
                    }
                });
            }
        }

        public ICommand TapHeight
        {
            get
            {
                return new Command(async () =>
                {
                    // Uses a different height query from the one in LoadPerfilInfo. The page
                    // chosen depends on whether this query returns any row.
                    List<HeightTable> listOfHeight = await App.Database.GetListOfHeightByUserUuidAndStatusAsync(false, DalvaRioApplication.LoginUserInfo.Uuid);
                    if (listOfHeight.OrderByDescending(arg => arg.RegisterDate).FirstOrDefault() != null)
                        await navigationService.NavigateAsync("HeightPage");
                    else
                        await navigationService.NavigateAsync("AddHeightPage");
                });
            }
        }

        public ICommand TapAllergy
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The query runs twice, once for the null check and once for Any. Any
                        // exception is swallowed, and then the tap does nothing.
                        if (await App.Database.GetListOfAllergyAsync(false, DalvaRioApplication.LoginUserInfo.Uuid) != null
                            && (await App.Database.GetListOfAllergyAsync(false, DalvaRioApplication.LoginUserInfo.Uuid)).Any())
                            await navigationService.NavigateAsync("AllergyPage");
                        else
                            await navigationService.NavigateAsync("AddAllergyPage");
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        public ICommand TapPedometer
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetStepParameters(DateTime.Now.ToString()));
                });
            }
        }

        public ICommand TapPressure
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Both target pages receive the same blood-pressure parameters. Only the
                        // existence of rows decides which page opens.
                        if (await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false) != null
                            && (await App.Database.GetListOfBloodPressureInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false)).Any())
                            await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetBloodPressureParameters(null));
                        else
                            await navigationService.NavigateAsync("AddPressurePage", NavigationDiary.GetBloodPressureParameters(null));
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        public ICommand TapGlucose
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Both glucose pages receive today's short date string as their parameter.
                        if (await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false) != null
                            && (await App.Database.GetListOfGlucoseInfoByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false)).Any())
                            await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetGlucoseParameters(DateTime.Now.ToShortDateString()));
                        else
                            await navigationService.NavigateAsync("AddGlucosePage", NavigationDiary.GetGlucoseParameters(DateTime.Now.ToShortDateString()));
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        public ICommand TapProblem
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (await App.Database.GetHealthHistoryByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false) != null
                            && (await App.Database.GetHealthHistoryByUserUuidAndStatusAsync(DalvaRioApplication.LoginUserInfo.Uuid, false)).Any())
                            await navigationService.NavigateAsync("HealthHistoryPage");
                        else
                            await navigationService.NavigateAsync("AddHealthHistoryPage");
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Closing the search and the Home tab both call ResetScreen.
        /// </summary>
        public ICommand TapXCloseSearch
        {
            get
            {
                return new Command(() =>
                {
                    ResetScreen();
                });
            }
        }

        public override ICommand HomeTap
        {
            get
            {
                return new Command(() =>
                {
                    ResetScreen();
                });
            }
        }

        /// <summary>
        /// TapToday and DiaryTap both open DiaryPageIOS.
        /// </summary>
        public override ICommand TapToday
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("DiaryPageIOS");
                });
            }
        }

        public override ICommand DiaryTap
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("DiaryPageIOS");
                });
            }
        }

        public ICommand TapSummary
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("HealthSummary");
                });
            }
        }

        /// <summary>
        /// Opens the same step chart with the same parameters as TapPedometer.
        /// </summary>
        public ICommand TapSteps
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetStepParameters(DateTime.Now.ToString()));
                });
            }
        }

        #endregion

        /// <summary>
        /// Runs after the base handling on each navigation here. It sets PlusImage, goes back to
        /// the root when a "Scheduled" parameter arrives, and shows the welcome greeting once,
        /// guarded by the "FirstLogin" preference.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            PlusImage = "PlusImage";

            if (parameters.ContainsKey("Scheduled"))
            {
                // The returned task is not awaited, so the rest of this method runs while
                // navigation is still in progress.
                navigationService.GoBackToRootAsync();
            }

            var userPreferences = DependencyService.Get<IUserPreferences>();
            if (userPreferences.GetString("FirstLogin") == null)
            {
                userPreferences.PutString("FirstLogin", "false");

                string greeting = "Bom dia";
                // Hours 0 to 11 give "Bom dia" and 12 to 17 give "Boa tarde". Hour 18 meets both
                // tests, and the later one wins, so 18:30 gives "Boa noite", as do hours up to 23.
                if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour <= 18)
                    greeting = "Boa tarde";
                if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 24)
                    greeting = "Boa noite";

                // When the person's name is known it is put into the greeting, and the method
                // returns before the generic alert.
                if (person != null && person.Name != null)
                {
                    UserDialogs.Instance.Alert(greeting + ", " + person.Name + "! \n\nNo My People Health você ganha bônus diários ao acessar o app para cuidar da sua saúde e agendar as suas consultas. Com estes bônus você poderá adquirir descontos em futuras consultas. Não perca tempo e comece agora mesmo a cuidar e monitorar a sua saúde.");
                    return;
                }
                UserDialogs.Instance.Alert(greeting + "! \n\nNo My People Health você ganha bônus diários ao acessar o app para cuidar da sua saúde e agendar as suas consultas. Com estes bônus você poderá adquirir descontos em futuras consultas. Não perca tempo e comece agora mesmo a cuidar e monitorar a sua saúde.");
            }
        }
    }
}
