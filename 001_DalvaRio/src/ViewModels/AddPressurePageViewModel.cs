/*
 * Backs a form for recording one blood pressure reading. The user taps one of four measurement
 * locations and one of three body positions, adjusts the systolic and diastolic counters, and
 * picks a date. The selection is kept only as image names: the Select methods reset a group and
 * then mark one image as selected, and the GetSelected methods recover the index by comparing
 * those names. The add command maps the two indexes to stored codes and saves the reading to the
 * local database. It then records a one-point score, creates or increments the user's running
 * total, and navigates back with the page configuration and the date.
 */
namespace DalvaRio.ViewModels {
    using Acr.UserDialogs;
    using DalvaRio.Models;
    using DalvaRio.Service.APIRequest;
    using DalvaRio.Service.AsyncOff.Models;
    using DalvaRio.Service.Infra;
    using DalvaRio.Utils;
    using Newtonsoft.Json;
    using Prism.Navigation;
    using System;
    using System.Windows.Input;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class AddPressurePageViewModel : BaseNavigationViewModel, INavigationAware {
        /// <summary>
        /// Assigned in OnNavigatedTo when a non-null configuration arrives, and handed back
        /// unchanged in the navigation parameters after a successful save. It stays null if no
        /// configuration was passed.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;
        /// <summary>
        /// Starts at the construction time. OnNavigatedTo replaces it when a currentDate parameter
        /// is present.
        /// </summary>
        private DateTime _selectedDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now;
        private string _title;
        private Color _navigationBarColor = Color.Transparent;
        private INavigationService _navigationService;
        /// <summary>
        /// Each location and position field holds an image name, and a name ending in SelectedImage
        /// marks that option as chosen. These strings are the only record of the user's selection,
        /// so GetSelectedLocation and GetSelectedPosition depend on the exact names set in the
        /// Select methods.
        /// </summary>
        private string wristLeftImage;
        private string wristRightImage;
        private string armRightImage;
        private string armLeftImage;
        private string _verticalImage;
        private string _horizontalImage;
        private string _seatedImage;
        private string _todayDateText;

        /// <summary>
        /// Backing values for the two counters. The constructor starts them at 100 and 80, the
        /// remove commands stop at 0, and nothing here sets an upper bound.
        /// </summary>
        private int sistolicaQuantity;
        private int diastolicaQuantity;

        public DateTime SelectedDate {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DateTime MaxDate {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        public Color NavigationBarColor {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public AddPressurePageViewModel(INavigationService navigationService)
            : base(navigationService) {
            // Resetting both groups makes every image name non-null, which the GetSelected methods
            // need because they call Equals on each name. It also leaves both selections at -1
            // until the user taps.
            ClearLocation();
            ClearPosition();
            // Built once from the clock at construction, so it does not follow later changes to
            // SelectedDate.
            TodayDateText = "Date: " + DateTime.Now.ToString("dd/MM/yyyy");
            DiastolicaQuantity = 80;
            SistolicaQuantity = 100;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Each command getter builds a new Command. This one goes back without parameters, so,
        /// unlike a successful save, it passes no configuration or date to the previous page.
        /// </summary>
        public override ICommand TapBack {
            get { return new Command(async () => { await _navigationService.GoBackAsync(); }); }
        }

        /// <summary>
        /// Location indexes are 0 left arm, 1 right arm, 2 left wrist and 3 right wrist.
        /// SelectLocation, GetSelectedLocation and GetMeasurementLocal all share this numbering.
        /// </summary>
        public ICommand TapArmLeftCommand {
            get { return new Command(() => { SelectLocation(0); }); }
        }

        public ICommand TapArmRightCommand {
            get { return new Command(() => { SelectLocation(1); }); }
        }

        public ICommand TapWristLeftCommand {
            get { return new Command(() => { SelectLocation(2); }); }
        }

        public ICommand TapWristRightCommand {
            get { return new Command(() => { SelectLocation(3); }); }
        }

        /// <summary>
        /// Position indexes are 0 vertical, 1 horizontal and 2 seated. SelectPosition,
        /// GetSelectedPosition and GetMeasurementPosition all share this numbering.
        /// </summary>
        public ICommand TapVerticalCommand {
            get { return new Command(() => { SelectPosition(0); }); }
        }

        public ICommand TapHorizontalCommand {
            get { return new Command(() => { SelectPosition(1); }); }
        }

        public ICommand TapSeatedCommand {
            get { return new Command(() => { SelectPosition(2); }); }
        }

        public ICommand RemoveSistolicaCommand {
            // The >= 1 check keeps the counter from going below 0. At 1 it drops to 0, and at 0
            // the tap does nothing.
            get { return new Command(() => { if(SistolicaQuantity >= 1) {
                        SistolicaQuantity -= 1;
                    } }); }
        }

        public ICommand AddSistolicaCommand {
            // No upper limit is checked, so repeated taps keep increasing the value.
            get { return new Command(() => { SistolicaQuantity += 1; }); }
        }

        public ICommand RemoveDiastolicaCommand {
            get { return new Command(() => { if(DiastolicaQuantity >= 1) {
                        DiastolicaQuantity -= 1;
                    } }); }
        }

        public ICommand AddDiastolicaCommand {
            get { return new Command(() => { DiastolicaQuantity += 1; }); }
        }

        public ICommand TapAddButton {
            get {
                return new Command(async () => {
                    // Every branch below, and the catch, hides this loading dialog before alerting
                    // or leaving.
                    UserDialogs.Instance.ShowLoading("");
                    try {

                        // Location is checked before position. If neither is selected, the user
                        // sees only the location alert.
                        if(GetSelectedLocation() != -1) {
                            if(GetSelectedPosition() != -1) {
                                // Platform and device details are serialized to a JSON string and
                                // stored with the reading.
                                var deviceInfo = new DeviceInfoRequest() {
                                    Font = Device.RuntimePlatform,
                                    Manufacturer = DeviceInfo.Manufacturer,
                                    Model = DeviceInfo.Model,
                                    Name = DeviceInfo.Name
                                };
                                var dateMethods = new DateTimeMethods();
                                // Both counters are stored as floats with the same unit string,
                                // and the selected indexes are translated into codes. RegisterDate
                                // comes from the picked date through
                                // ConvertDateTimePickerToDateTimeWithHour, while ImputDate is the
                                // current time. The remaining flags are fixed: manual entry,
                                // SyncStatus false and not deleted.
                                var bloodPressure = new BloodPressureInfo() {
                                    SystolicValue = (float)SistolicaQuantity,
                                    SystolicUnit = "mm[hg]",
                                    DiastolicValue = (float)DiastolicaQuantity,
                                    DiastolicUnit = "mm[hg]",
                                    MeasurementPosition = GetMeasurementPosition(GetSelectedPosition()),
                                    MeasurementLocal = GetMeasurementLocal(GetSelectedLocation()),
                                    UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                    RegisterDate = dateMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate),
                                    ImputDate = DateTime.Now,
                                    DeviceInfo = JsonConvert.SerializeObject(deviceInfo),
                                    ManualImput = true,
                                    SyncStatus = false,
                                    IsDeleted = false
                                };

                                // A result above 0 counts as a successful insert. The score below
                                // takes bloodPressure.Id, so it relies on the save having set the
                                // Id on this object.
                                if(await App.Database.SaveBloodPressureInfoAsync(bloodPressure) > 0) {

                                    // Each saved reading earns one point, linked back to the
                                    // reading through ScoreOf and ScoreOfId. RegisterDate here is
                                    // the raw SelectedDate, not the converted value stored on the
                                    // reading.
                                    var score = new Scoring {
                                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                        PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                        RegisterDate = SelectedDate,
                                        ScoreOf = "BloodPressure",
                                        ScoreOfId = bloodPressure.Id,
                                        ScoreValue = 1,
                                        SyncStatus = false
                                    };
                                    await App.Database.SaveScoreAsync(score);
                                    // The per-user running total is created at 1 on the first
                                    // score and raised by 1 after that. For example, a stored
                                    // total of 4 becomes 5.
                                    var analiticalScore = await App.Database.GetAnaliticalScoringAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                                    if (analiticalScore == null) {
                                        var novoAnaliticalScoring = new AnaliticalScoring() {
                                            TotalScore = 1,
                                            UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                            PersonUuid = DalvaRioApplication.People.UuidPerson.ToString(),
                                        };
                                        await App.Database.SaveAnaliticalScoringAsync(novoAnaliticalScoring);

                                    }
                                    else {
                                        analiticalScore.TotalScore += 1;
                                        await App.Database.UpdateAnaliticalScoringAsync(analiticalScore);
                                    }

                                    UserDialogs.Instance.Toast("Pressão adicionada com sucesso.", TimeSpan.FromSeconds(3));

                                    // The loading dialog is hidden before navigating so it does
                                    // not stay over the previous page.
                                    UserDialogs.Instance.HideLoading();

                                    var navigationParams = new NavigationParameters();
                                    // Sends back the configuration and SelectedDate as a
                                    // current-culture string. OnNavigatedTo in this class reads
                                    // the same two keys, parsing the date with DateTime.Parse.
                                    navigationParams.Add("chartPageConfiguration", PageConfiguration);
                                    navigationParams.Add("currentDate", SelectedDate.ToString());
                                    await _navigationService.GoBackAsync(navigationParams);

                                }
                                else {
                                    // A save that returns 0 or less only closes the loading
                                    // dialog. The page stays open and no message is shown.
                                    UserDialogs.Instance.HideLoading();
                                }

                            }
                            else {
                                UserDialogs.Instance.HideLoading();
                                await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "Selecione uma postura." });
                            }
                        }
                        else {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "Selecione uma localização." });
                        }
                    }
                    catch(Exception) {
                        // Any exception, including a database failure, only hides the loading
                        // dialog. No alert is shown and the page stays open.
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Puts all four location images back to their unselected names, which makes
        /// GetSelectedLocation return -1.
        /// </summary>
        public void ClearLocation() {
            ArmLeftImage = "ArmLeftImage";
            ArmRightImage = "ArmRightImage";
            WristLeftImage = "WristLeftImage";
            WristRightImage = "WristRightImage";
        }

        public void ClearPosition() {
            VerticalImage = "VerticalImage";
            HorizontalImage = "HorizontalImage";
            SeatedImage = "SeatedImage";
        }

        /// <summary>
        /// Clears the group first so that at most one location is selected. An index outside 0 to 3
        /// leaves every location cleared.
        /// </summary>
        public void SelectLocation(int index) {
            ClearLocation();
            switch(index) {
                case 0:
                    ArmLeftImage = "ArmLeftSelectedImage";
                    break;
                case 1:
                    ArmRightImage = "ArmRightSelectedImage";
                    break;
                case 2:
                    WristLeftImage = "WristLeftSelectedImage";
                    break;
                case 3:
                    WristRightImage = "WristRightSelectedImage";
                    break;
            }
        }

        /// <summary>
        /// Turns position index 0, 1 or 2 into the code stored in MeasurementPosition. Any other
        /// index returns null. The parameter holds a position index, not a location.
        /// </summary>
        public String GetMeasurementPosition(int local) {
            String result = null;
            switch(local) {
                case 0:
                    result = "at1000";
                    break;
                case 1:
                    result = "at1003";
                    break;
                case 2:
                    result = "at1001";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Turns location index 0 to 3 into the code stored in MeasurementLocal. Any other index
        /// returns null.
        /// </summary>
        public String GetMeasurementLocal(int local) {
            String result = null;
            switch(local) {
                case 0:
                    result = "at0026";
                    break;
                case 1:
                    result = "at0025";
                    break;
                case 2:
                    result = "at1021";
                    break;
                case 3:
                    result = "at1020";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as SelectLocation for the three position images. An index
        /// outside 0 to 2 leaves every position cleared.
        /// </summary>
        public void SelectPosition(int index) {
            ClearPosition();
            switch(index) {
                case 0:
                    VerticalImage = "VerticalSelectedImage";
                    break;
                case 1:
                    HorizontalImage = "HorizontalSelectedImage";
                    break;
                case 2:
                    SeatedImage = "SeatedSelectedImage";
                    break;
            }
        }

        /// <summary>
        /// Tests the selected names in index order and returns the first match, or -1 if none
        /// matches. Because SelectLocation leaves at most one selected, the order matters only if
        /// the image properties are set directly. Equals throws if an image property is null.
        /// </summary>
        public int GetSelectedLocation() {
            var result = -1;
            if(ArmLeftImage.Equals("ArmLeftSelectedImage")) {
                result = 0;
            }
            else if(ArmRightImage.Equals("ArmRightSelectedImage")) {
                result = 1;
            }
            else if(WristLeftImage.Equals("WristLeftSelectedImage")) {
                result = 2;
            }
            else if(WristRightImage.Equals("WristRightSelectedImage")) {
                result = 3;
            }
            return result;
        }

        /// <summary>
        /// Works the same way for positions: returns 0, 1 or 2 for the first selected name, or -1.
        /// </summary>
        public int GetSelectedPosition() {
            var result = -1;
            if(VerticalImage.Equals("VerticalSelectedImage")) {
                result = 0;
            }
            else if(HorizontalImage.Equals("HorizontalSelectedImage")) {
                result = 1;
            }
            else if(SeatedImage.Equals("SeatedSelectedImage")) {
                result = 2;
            }
            return result;
        }

        /// <summary>
        /// Reads PageConfiguration without a null check. OnNavigatedTo calls this method only after
        /// assigning a non-null configuration.
        /// </summary>
        public void LoadPageCaracteristics() {
            NavigationBarColor = PageConfiguration.NavigationColor;
            Title = "Novo Registro de Pressão";
        }

        public override void OnNavigatedTo(INavigationParameters parameters) {
            // Assigns the configuration and applies the colour and title only when the key exists
            // and its value is non-null. Otherwise the previous state is kept.
            if(parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null) {
                PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
                LoadPageCaracteristics();
            }
            // data de navegação para essa página
            if(parameters.ContainsKey("currentDate") && parameters.GetValue<string>("currentDate") != null) SelectedDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
        }

        public string WristLeftImage {
            get { return wristLeftImage; }
            set{ SetProperty(ref wristLeftImage, value); }
        }

        public string WristRightImage {
            get { return wristRightImage; }
            set{ SetProperty(ref wristRightImage, value); }
        }

        public string ArmRightImage {
            get { return armRightImage; }
            set{ SetProperty(ref armRightImage, value); }
        }

        public string ArmLeftImage {
            get { return armLeftImage; }
            set{ SetProperty(ref armLeftImage, value); }
        }

        public string VerticalImage {
            get => _verticalImage;
            set => SetProperty(ref _verticalImage, value);
        }

        public string HorizontalImage {
            get => _horizontalImage;
            set => SetProperty(ref _horizontalImage, value);
        }

        public string SeatedImage {
            get => _seatedImage;
            set => SetProperty(ref _seatedImage, value);
        }

        public string TodayDateText {
            get { return _todayDateText; }
            set { SetProperty(ref _todayDateText, value); }
        }

        /// <summary>
        /// The setter does no validation. Only the remove commands enforce the lower bound of 0.
        /// </summary>
        public int SistolicaQuantity {
            get => sistolicaQuantity;
            set { SetProperty(ref sistolicaQuantity, value); }
        }

        public int DiastolicaQuantity {
            get => diastolicaQuantity;
            set { SetProperty(ref diastolicaQuantity, value); }
        }
    }
}
