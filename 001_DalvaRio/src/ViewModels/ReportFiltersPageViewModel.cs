/*
 * Runs a report-filter screen. The user ticks health-diary categories, picks a period (three
 * months, a year or a calendar range), and generates a PDF report that is uploaded and recorded.
 * ChangeStatus keeps a running count of ticked categories, and that count gates FilteringOk.
 * ChangeTypeFilter and DateChosen set the period flags and the BeginDate/LastDate strings, which
 * GeneratingAsync later parses back. TapGenerate loads each ticked category's records from the
 * local database into chart series and hands them to GeneratingAsync. GeneratingAsync draws the
 * PDF, reads its bytes, creates a folder, uploads and registers the file, then stores a local copy
 * through SaveFileLocaly on success and on failure.
 */
using Acr.UserDialogs;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using static DalvaRio.Utils.Enums;
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using XamForms.Controls;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Shares its period flags and date strings between the calendar handlers and report
    /// generation, so the generated PDF reflects whatever the filter controls last set.
    /// </summary>
    public class ReportFiltersPageViewModel : BaseNavigationViewModel, INavigationAware
    {

        #region PropertyPageModel
        /// <summary>
        /// Holds one entry per DiaryType value, named with the translated text. ChangeStatus looks
        /// entries up by that translated name, and TapGenerate maps it back with
        /// BackTranslateDiary.
        /// </summary>
        private List<Models.Category> categorys;

        /// <summary>
        /// Counts ticked categories. ChangeStatus adjusts it one step at a time and TapClean resets
        /// it, but it is never recomputed from Categorys. IsChecked therefore has to change only
        /// through those two members to keep the count in step.
        /// </summary>
        private int filtersSelecteds;

        /// <summary>
        /// True while at least one category is ticked. TapGenerate shows an alert instead of
        /// building a report when this is false.
        /// </summary>
        private bool _filteringOk;

        private bool _canClickOk;

        /// <summary>
        /// Assigned by the view to repaint the calendar. DateChosen calls it with no null check, so
        /// it must be set before any date is tapped.
        /// </summary>
        public Action PaintDays;

        /// <summary>
        /// Holds the highlighted calendar days. Index 0 is always the first day tapped in the
        /// current selection, and DateChosen relies on that position to fill and bound the range.
        /// </summary>
        private ObservableCollection<SpecialDate> attendances;

        /// <summary>
        /// Three months is the default period. GetPeriod and FillName treat the state where neither
        /// this nor IsYear is set as a calendar range.
        /// </summary>
        private bool _isThreeMonths = true;

        private bool _isPeriodSelected;

        private bool _isYear;

        private bool _showCalendar;

        private bool _isCalendar;

        /// <summary>
        /// Stored as dd/MM/yyyy text. GeneratingAsync parses it back with exactly that format, so
        /// any other format would make ParseExact throw.
        /// </summary>
        private string _beginDate = "";

        /// <summary>
        /// Stays empty while only one day is chosen. In that case GeneratingAsync uses BeginDate
        /// for both ends of the range.
        /// </summary>
        private string _lastDate = "";

        /// <summary>
        /// Label shown once a calendar range is confirmed by RangeSelectedCommand.
        /// </summary>
        private string _selectedPeriod = "";

        private Color _navigationBarColor = Color.FromHex("#1d9fc0");

        private INavigationService _navigationService;

        #endregion
        #region PropertyManipulation

        public bool IsThreeMonths
        {
            get { return _isThreeMonths; }
            set { SetProperty(ref _isThreeMonths, value); }
        }

        public bool FilteringOk
        {
            get { return _filteringOk; }
            set { SetProperty(ref _filteringOk, value); }
        }

        public bool CanClickOk
        {
            get { return _canClickOk; }
            set { SetProperty(ref _canClickOk, value); }
        }

        /// <summary>
        /// Raises the change by hand instead of using SetProperty, so replacing the whole
        /// collection rebinds the view. Individual additions notify through the
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<SpecialDate> Attendances
        {
            get { return attendances; }
            set
            {
                attendances = value;
                RaisePropertyChanged("Attendances");
            }
        }
        public bool IsPeriodSelected
        {
            get { return _isPeriodSelected; }
            set { SetProperty(ref _isPeriodSelected, value); }
        }

        public bool IsYear
        {
            get { return _isYear; }
            set { SetProperty(ref _isYear, value); }
        }

        public bool ShowCalendar
        {
            get { return _showCalendar; }
            set { SetProperty(ref _showCalendar, value); }
        }

        public bool IsCalendar
        {
            get { return _isCalendar; }
            set { SetProperty(ref _isCalendar, value); }
        }

        public string BeginDate
        {
            get => _beginDate;
            set => SetProperty(ref _beginDate, value);
        }

        public string LastDate
        {
            get => _lastDate;
            set => SetProperty(ref _lastDate, value);
        }

        public string SelectedPeriod
        {
            get => _selectedPeriod;
            set => SetProperty(ref _selectedPeriod, value);
        }

        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }
        #endregion

        public List<Models.Category> Categorys
        {
            get => categorys;
            set
            {
                categorys = value;
                RaisePropertyChanged("Categorys");
            }
        }

        /// <summary>
        /// Fills Categorys in the order Enum.GetValues returns, which is ascending underlying
        /// value. Every category starts unticked, matching the zero filtersSelecteds.
        /// </summary>
        public ReportFiltersPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;

            this.Categorys = new List<Models.Category>();

            this.Attendances = new ObservableCollection<SpecialDate>();

            foreach (DiaryType category in Enum.GetValues(typeof(DiaryType)))
            {
                // Stores the translated name, so every later lookup by name must use translated
                // text.
                this.Categorys.Add(new Models.Category(this.TranslateDiary(category.ToString())));
            }
        }

        /// <summary>
        /// Toggles the category whose translated name matches. With duplicate names only the first
        /// match changes, and an unknown name changes nothing. Example: ticking Weight then Sleep
        /// gives a count of 2; unticking Weight leaves 1, and FilteringOk stays true.
        /// </summary>
        public void ChangeStatus(string category)
        {
            Models.Category changeCategory = Categorys.FirstOrDefault((i => i.Name == category));
            if (changeCategory != null)
            {
                // The count moves according to the state before the toggle, so it always rises on
                // a tick and falls on an untick.
                if (changeCategory.IsChecked)
                    filtersSelecteds--;
                else
                    filtersSelecteds++;
                changeCategory.IsChecked = !changeCategory.IsChecked;
            }
            // Sits outside the null check, so even an unmatched name refreshes FilteringOk from
            // the current count.
            this.FilteringOk = filtersSelecteds > 0;
        }

        /// <summary>
        /// Compares the text against the Circle member names, and a string matching none of them
        /// leaves every flag as it was. A null argument throws on the ToString call.
        /// </summary>
        public void ChangeTypeFilter(String Type)
        {
            if (Type.ToString() == Circle.ThreeMonths.ToString())
            {
                this.IsThreeMonths = true;
                this.IsYear = false;
                this.IsCalendar = false;
                this.ShowCalendar = false;
                this.IsPeriodSelected = false;
            }
            else if (Type.ToString() == Circle.Year.ToString())
            {
                this.IsThreeMonths = false;
                this.IsYear = true;
                this.IsCalendar = false;
                this.ShowCalendar = false;
                this.IsPeriodSelected = false;
            }
            else if (Type.ToString() == Circle.Calendar.ToString())
            {
                this.IsThreeMonths = false;
                this.IsYear = false;
                this.IsCalendar = true;
                this.ShowCalendar = true;
            }
        }

        /// <summary>
        /// Each read builds a new Command. The lambda has no awaits, so it runs to the end
        /// synchronously. If LastDate is still empty, the label ends right after "a ".
        /// </summary>
        public ICommand RangeSelectedCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ShowCalendar = false;
                    SelectedPeriod = "De " + BeginDate + " a " + LastDate;
                    IsPeriodSelected = true;
                });
            }
        }

        /// <summary>
        /// The 300 ms wait starts only after GoBackAsync completes, so it only delays the
        /// completion of this command's task.
        /// </summary>
        public override ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await navigationService.GoBackAsync();
                    await Task.Delay(300);
                });
            }
        }

        /// <summary>
        /// Unticks every category and zeroes the count and FilteringOk together, keeping
        /// ChangeStatus's bookkeeping consistent.
        /// </summary>
        public ICommand TapClean
        {
            get
            {
                return new Command(async () =>
                {
                    foreach (var category in Categorys)
                    {
                        category.IsChecked = false;
                        FilteringOk = false;
                        filtersSelecteds = 0;
                    }
                });
            }
        }

        /// <summary>
        /// Expects the parameter to be a DateTime and acts on how many days are highlighted: zero
        /// starts a selection, one completes a range, and more start a new selection.
        /// BeginInvokeOnMainThread only queues the block, so the collection and dates change on the
        /// UI thread after this command's body has returned.
        /// </summary>
        public ICommand DateChosen
        {
            get
            {
                return new Command(async (obj) =>
                {
                    UserDialogs.Instance.ShowLoading();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // First tap of a selection. It highlights only that day and records it as
                        // BeginDate.
                        if (Attendances.Count == 0)
                        {
                            Attendances.Add(new SpecialDate(
                                    dateTime: (DateTime)obj
                                    )
                            {
                                BackgroundColor = Color.FromHex("#20aab2"),
                                TextColor = Color.White,
                                BorderColor = Color.FromHex("#20aab2"),
                                BorderWidth = 8,
                            });
                            BeginDate = ((DateTime)obj).ToString("dd/MM/yyyy");
                            CanClickOk = false;
                        }
                        else if (Attendances.Count == 1)
                        {
                            var lastDate = (DateTime)obj;
                            var firstDate = Attendances[0].Date;
                            // Tapped day earlier than the first. Example: first day 8, tap day 5.
                            // The loop adds 5, 6 and 7 and stops when the cursor reaches 8,
                            // leaving [8, 5, 6, 7]; BeginDate becomes day 5 and LastDate day 8.
                            if (firstDate.CompareTo(lastDate) > 0)
                            {
                                do
                                {
                                    Attendances.Add(new SpecialDate(
                                                     dateTime: (DateTime)lastDate
                                                     )
                                    {
                                        BackgroundColor = Color.FromHex("#20aab2"),
                                        TextColor = Color.White,
                                        BorderColor = Color.FromHex("#20aab2"),
                                        BorderWidth = 8,
                                    });
                                    lastDate = lastDate.AddDays(1);
                                } while (Attendances[0].Date.CompareTo(lastDate) != 0);
                                BeginDate = ((DateTime)obj).ToString("dd/MM/yyyy");
                                LastDate = Attendances[0].Date.ToString("dd/MM/yyyy");
                            }
                            else if (firstDate.CompareTo(lastDate) < 0)
                            {
                                do
                                {
                                    Attendances.Add(new SpecialDate(
                                                    dateTime: (DateTime)lastDate
                                                    )
                                    {
                                        BackgroundColor = Color.FromHex("#20aab2"),
                                        TextColor = Color.White,
                                        BorderColor = Color.FromHex("#20aab2"),
                                        BorderWidth = 8,
                                    });
                                    lastDate = lastDate.AddDays(-1);
                                } while (Attendances[0].Date.CompareTo(lastDate) != 0);

                                BeginDate = Attendances[0].Date.ToString("dd/MM/yyyy");
                                LastDate = ((DateTime)obj).ToString("dd/MM/yyyy");
                            }
                        }
                        else
                        {
                            Attendances.Clear();
                            Attendances.Add(new SpecialDate(
                                    dateTime: (DateTime)obj
                                    )
                            {
                                BackgroundColor = Color.FromHex("#20aab2"),
                                TextColor = Color.White,
                                BorderColor = Color.FromHex("#20aab2"),
                                BorderWidth = 8,
                            });
                            BeginDate = ((DateTime)obj).ToString("dd/MM/yyyy");
                            LastDate = "";
                            CanClickOk = false;
                        }
                        // Repaints after every branch so the calendar shows the highlighted days.
                        PaintDays();
                    });
                    UserDialogs.Instance.HideLoading();
                });
            }
        }

        /// <summary>
        /// Order of checks gives three months priority over year, and year over calendar.
        /// </summary>
        private Circle GetPeriod()
        {
            if (this.IsThreeMonths)
            {
                return Circle.ThreeMonths;
            }
            else if (this.IsYear)
            {
                return Circle.Year;
            }
            else
            {
                return Circle.Calendar;
            }
        }
        /// <summary>
        /// Prefixes the report name with the period label. Example: with IsYear set, "X" becomes
        /// "Anual - X".
        /// </summary>
        private string FillName(string name)
        {
            if (this.IsThreeMonths)
            {
                return "Trimestral - " + name;
            }
            else if (this.IsYear)
            {
                return "Anual - " + name;
            }
            else
            {
                return "Periodo - " + name;
            }
        }
        /// <summary>
        /// Requires the application's EHR info, access token and login user info to be set. An
        /// empty series list only shows a toast and returns before the loading dialog is opened.
        /// </summary>
        public async Task GeneratingAsync(List<ChartInformation> genericInformations, string name, ChartInformation extraInformation)
        {
            if (genericInformations.Any())
            {
                byte[] file = null;
                Images image = new Images();

                UserDialogs.Instance.ShowLoading();

                GeneratePDF pdf;

                if (this.GetPeriod() == Circle.Calendar)
                {
                    // For a calendar range the strings written as dd/MM/yyyy by the date handler
                    // are parsed back with that same format; a single tapped day serves as both
                    // ends.
                    pdf = new GeneratePDF(this.GetPeriod(), DateTime.ParseExact(this.BeginDate, "dd/MM/yyyy", CultureInfo.CurrentCulture), DateTime.ParseExact(string.IsNullOrEmpty(this.LastDate) ? this.BeginDate : this.LastDate, "dd/MM/yyyy", CultureInfo.CurrentCulture));
                }
                else
                {
                    pdf = new GeneratePDF(this.GetPeriod());
                }

                // The name gets its period prefix and the current time in " dd/MM/yyyy HH:mm"
                // format. The result also serves as the upload description, the record annotation
                // and the local description.
                name = FillName(name);
                name = name + DateTime.Now.ToString(" dd/MM/yyyy HH:mm");

                // DrawCharts returns the path of the PDF it wrote. That path is read into bytes,
                // used to build file names, passed to the viewer page and deleted at the end.
                var fileName = pdf.DrawCharts(genericInformations, name, extraInformation);

                // Both platform branches copy the file into a byte array the same way. On any
                // other RuntimePlatform the array stays null.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                file = memoryStream.ToArray();
                            }
                        }
                        break;
                    case Device.Android:
                        using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                file = memoryStream.ToArray();
                            }
                        }
                        break;
                }

                // Stays null if the folder request does not return a success status. The value is
                // still passed to AssociateFolder later.
                string folderReport = null;
                using (HttpResponseMessage responseReport = await ClinicalServices.CreateFolder(DalvaRioApplication.EHRInfo.Id, "TXA-1318"))
                {
                    if (responseReport.IsSuccessStatusCode)
                    {
                        var jsonObjectReports = JObject.Parse(await responseReport.Content.ReadAsStringAsync());
                        // Reads the folder identifier from the JSON response body by its
                        // "folderId" token.
                        folderReport = (string)jsonObjectReports.SelectToken("folderId");
                    }
                }

                var stringFunctions = new StringFunctions();

                // FileName turns spaces into underscores and appends the text after the path's
                // last dot, lower-cased, so a path ending in .PDF gets .pdf. The same expression
                // is repeated for the registration body and SaveFileLocaly, keeping the names
                // identical.
                var Request = new AttachmentRequest
                {
                    AccessToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey,
                    EHRId = DalvaRioApplication.EHRInfo.Id,
                    Url = "docsup-docsup-uploadbytesarray",
                    Composition = "[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri",
                    TemplateId = "f4188d9c-ea30-4647-b6f6-9ead7d07e4fe",
                    TemplateName = "Multimedia with annotations",
                    TemplateDescription = "To record multimedia files (exams results, medical prescription, etc.) with annotations",
                    ApplicationRegisterId = "my-mobile",
                    FileName = stringFunctions.RemoveAll(image.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(),
                    Appliance = "clinical.health-records.example",
                    FileType = "TXA-1317",
                    Description = name
                };
                // A null Error marks success, and Response.Url then holds the uploaded file's
                // address, which every later step references.
                var resultado = await DocsUpServices.DocsUpUploadAsync(file, Request, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);
                if (resultado.Error == null)
                {
                    var dateTime = new DateTimeMethods();
                    // Takes the current time as an ISO string with the false flag and uses it as
                    // the file event date.
                    var now = dateTime.ConvertDateTimeToISOStringFormat(DateTime.Now, false);
                    // Links the person to the uploaded file through FileDocsUpUri and reuses the
                    // report name as the annotation.
                    PersonDailyHealthRequest requestBody = new PersonDailyHealthRequest
                    {
                        UuidPerson = DalvaRioApplication.LoginUserInfo.UuidPerson,
                        UuidDomain = DalvaRioApplication.SubjectNamespace,
                        RefType = "PERSON",
                        LifeCycle = "true",
                        JsonFormat = "JSON_FLAT",
                        PartySelf = "true",
                        FileNameAndExtension = stringFunctions.RemoveAll(image.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(),
                        FileFormat = "518",
                        FileType = FileType.Report.ToString(),
                        FileTypei18n = "TXA-1317",
                        FileDocsUpUri = resultado.Response.Url,
                        FileAnnotation = name,
                        FileDateEvent = now
                    };

                    // Passes the current time twice as ISO text, once with the flag false and once
                    // with true. The Id in the response identifies the created record used for
                    // folder association and local storage.
                    var result = await ClinicalServices.AttachmentDailyHealth(requestBody, dateTime.ConvertDateTimeToISOStringFormat(DateTime.Now, false), dateTime.ConvertDateTimeToISOStringFormat(DateTime.Now, true), DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo.Id);
                    if (result.Error == null)
                    {
                        // Files the new record under the folder created earlier.
                        await ClinicalServices.AssociateFolder(folderReport, result.Response.Id);

                        // Marks the local copy as persisted and stores it with the record Id.
                        // Because the URL is present, the local copy is named after the URL's last
                        // segment.
                        SaveFileLocaly(fileName, file, FileType.Report, true, result.Response.Id, name, resultado.Response.Url);

                        var config = new ConfirmConfig
                        {
                            Title = "Pronto",
                            Message = "Relatório gerado com sucesso, ir para a pagina de relatórios? ",
                            OkText = "Sim",
                            CancelText = "Depois"
                        };
                        // Closes the spinner before the confirmation prompt appears, since the
                        // prompt waits for the user.
                        UserDialogs.Instance.HideLoading();

                        // Only on "Sim" does the app open the PDF viewer, with the local path,
                        // display name, remote URL and record Id.
                        if (await UserDialogs.Instance.ConfirmAsync(config))
                        {
                            Images images = new Images();
                            NavigationParameters navigationParameters = new NavigationParameters();
                            navigationParameters.Add("SelectedPdf", fileName);
                            navigationParameters.Add("imageName", name + ".pdf");
                            navigationParameters.Add("imageUri", resultado.Response.Url);
                            navigationParameters.Add("providerName", "");
                            navigationParameters.Add("compositionUuid", result.Response.Id);
                            await _navigationService.NavigateAsync("PdfViewPage", navigationParameters);
                        }
                    }
                    else
                    {
                        // The upload succeeded but registration failed. The copy is kept locally
                        // as not persisted, with the uploaded URL, and the service's error
                        // description is shown.
                        SaveFileLocaly(fileName, file, FileType.Report, false, result.Response?.Id, name, resultado.Response.Url);
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = result.Error.Description });
                    }
                }
                else
                {
                    // The upload failed. The copy is saved with an empty Id and name, and with a
                    // null URL it falls back to the name derived from the path.
                    SaveFileLocaly(fileName, file, FileType.Report, false, "", "", resultado.Response?.Url);
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "Houve um erro ao fazer upload do documento." });

                }
                // Runs after every outcome of the non-empty branch. SaveFileLocaly works from the
                // byte array, not the path, so deleting the file here does not affect the copy it
                // writes.
                File.Delete(fileName);
            }
            else
            {
                // No series were built, so no file, upload or loading dialog is involved.
                UserDialogs.Instance.Toast("Não há dados.", TimeSpan.FromSeconds(2));
                return;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. GeneratingAsync continues as soon as
        /// the database save yields, and exceptions raised here do not reach it.
        /// </summary>
        public async void SaveFileLocaly(string fileName, byte[] file, FileType fileType, bool isPersisted, string compositionId, string name, string docsUpUriHash = null)
        {
            Images image = new Images();
            StringFunctions stringFunctions = new StringFunctions();
            DateTimeMethods dateTimeMethods = new DateTimeMethods();
            // FileName uses the same underscore and lower-case extension scheme as the upload.
            // DocsUpHashValue is the URI's last path segment, or null when no URI is given.
            var attachmentToSave = new AttachmentFile
            {
                FileName = stringFunctions.RemoveAll(image.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(),
                CompositionUuid = compositionId,
                Description = name,
                FileType = fileType.ToString(),
                IsPersisted = isPersisted,
                ImageOriginDate = dateTimeMethods.ConvertDateTimeToISOStringFormat(DateTime.Now, false),
                DocsUpHashValue = docsUpUriHash?.Split('/').LastOrDefault(),
                EhrID = DalvaRioApplication.EHRInfo.Id,
                Uri = docsUpUriHash
            };

            // The database record is saved before the bytes are written to storage.
            await App.Database.SaveAttachmentFileAsync(attachmentToSave);

            // Picks the stored file name. Without a URI the name comes from the path; with one it
            // is the URI's last segment plus the extension, so ".../abc123" and "r.pdf" give
            // "abc123.pdf".
            if (string.IsNullOrEmpty(docsUpUriHash))
            {
                image.SaveDocument(stringFunctions.RemoveAll(image.ReturnDocumentNameWithAccents(fileName)).Replace(' ', '_') + "." + fileName.Split('.').LastOrDefault().ToLower(), file);
            }
            else
            {
                image.SaveDocument(docsUpUriHash.Split('/').LastOrDefault() + "." + fileName.Split('.').LastOrDefault().ToLower(), file);
            }
        }

        /// <summary>
        /// Builds one series per ticked category, in Categorys order, then calls GeneratingAsync.
        /// With nothing ticked it shows an alert instead.
        /// </summary>
        public ICommand TapGenerate
        {
            get
            {
                return new Command(async () =>
                {
                    if (FilteringOk)
                    {
                        // Joins the first four ticked names with " ,". A fifth appends "Geral"
                        // with no separator, and later ones are not added. Example: A, B, C, D, E
                        // gives "A ,B ,C ,DGeral".
                        String filename = "";
                        var categorysChose = 0;
                        var chartInformations = new List<ChartInformation>();

                        var extraChartInformation = new ChartInformation();
                        foreach (var category in this.Categorys)
                        {
                            if (category.IsChecked)
                            {
                                var chartinformation = new ChartInformation();
                                chartinformation.Informations = new List<SoloInformation>();
                                // Starts at Single.MinValue so the first record always replaces
                                // it. A category with no records keeps that value.
                                chartinformation.MaxValue = Single.MinValue;
                                chartinformation.InformationTitle = this.BackTranslateDiary(category.Name);

                                if (categorysChose < 4)
                                {
                                    filename = categorysChose == 0 ? category.Name : filename + " ," + category.Name;
                                }
                                else if (categorysChose == 4)
                                {
                                    filename = filename + "Geral";
                                }
                                categorysChose++;

                                // Switches on the untranslated enum name. A name matching no case
                                // still adds its series, with no data and no color.
                                switch (this.BackTranslateDiary(category.Name))
                                {
                                    case "Water":
                                        var liquidInformation = await App.Database.GetListOfLiquidInfoAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                                        chartinformation.Color = SKColor.Parse("#4399ef");

                                        foreach (var liquid in liquidInformation)
                                        {
                                            // Water is converted by dividing by 1000 before both
                                            // the maximum and the plotted value, so 1500 becomes
                                            // 1.5. The unit string is copied unchanged.
                                            chartinformation.MaxValue = liquid.Value / 1000f > chartinformation.MaxValue ? liquid.Value / 1000f : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = liquid.RegisterDate,
                                                Value = liquid.Value / 1000f,
                                                Unit = liquid.Unit,
                                                Synced = liquid.SyncStatus
                                            });
                                        }
                                        break;
                                    case "Weight":
                                        var weightInformation = await App.Database.GetListOfWeightInfoAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);

                                        chartinformation.Color = SKColor.Parse("#f1c195");
                                        foreach (var weight in weightInformation)
                                        {
                                            chartinformation.MaxValue = weight.Value > chartinformation.MaxValue ? weight.Value : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = weight.RegisterDate,
                                                Value = weight.Value,
                                                Unit = weight.Unit,
                                                Synced = weight.SyncStatus
                                            });
                                        }

                                        break;
                                    case "PhysicalExercises":
                                        var physicalActivityInformation = await App.Database.GetListOfPhysicalActiviesAsyncByUserUuid(DalvaRioApplication.LoginUserInfo.Uuid);
                                        chartinformation.Color = SKColor.Parse("#58c9c9");
                                        foreach (var physicalExercise in physicalActivityInformation)
                                        {
                                            chartinformation.MaxValue = physicalExercise.ActivityValue > chartinformation.MaxValue ? physicalExercise.ActivityValue : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = physicalExercise.PhysicalActivityRegisterDate,
                                                Value = physicalExercise.ActivityValue,
                                                Unit = " Min - " + physicalExercise.Activity,
                                                Synced = physicalExercise.SyncStatus
                                            });
                                        }

                                        break;
                                    case "Glucose":
                                        var glucoseInformation = await App.Database.GetListOfGlucoseInfoByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                                        chartinformation.Color = SKColor.Parse("#aa058a");
                                        foreach (var glucose in glucoseInformation)
                                        {
                                            chartinformation.MaxValue = glucose.Value > chartinformation.MaxValue ? glucose.Value : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = glucose.RegisterDate,
                                                Value = glucose.Value,
                                                Unit = glucose.Unit,
                                                Synced = glucose.SyncStatus
                                            });
                                        }

                                        break;
                                    case "BloodPressure":
                                        var bloodPressureInformation = await App.Database.GetListOfBloodPressureInfoByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                                        // The diastolic series lives in the shared extra series
                                        // and is only created here. Without blood pressure ticked,
                                        // its Informations stays as ChartInformation's constructor
                                        // leaves it.
                                        extraChartInformation.Informations = new List<SoloInformation>();
                                        chartinformation.Color = SKColor.Parse("#FD6766");
                                        extraChartInformation.Color = SKColor.Parse("#ffa526");
                                        foreach (var bloodPressure in bloodPressureInformation)
                                        {
                                            // Takes the larger of the two readings so the axis
                                            // fits both lines. For 120/80 the candidate is 120.
                                            var maxBP = bloodPressure.DiastolicValue >= bloodPressure.SystolicValue ? bloodPressure.DiastolicValue : bloodPressure.SystolicValue;
                                            chartinformation.MaxValue = maxBP > chartinformation.MaxValue ? maxBP : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = bloodPressure.RegisterDate,
                                                Value = bloodPressure.SystolicValue,
                                                Unit = bloodPressure.SystolicUnit,
                                                Synced = bloodPressure.SyncStatus
                                            });

                                            extraChartInformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = bloodPressure.RegisterDate,
                                                Value = bloodPressure.DiastolicValue,
                                                Unit = bloodPressure.DiastolicUnit
                                            });
                                        }
                                        break;
                                    case "Sleep":
                                        var sleepInformation = await App.Database.GetListOfSleepInfoByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                                        chartinformation.Color = SKColor.Parse("#1f4b67");
                                        foreach (var sleep in sleepInformation)
                                        {
                                            chartinformation.MaxValue = sleep.Value > chartinformation.MaxValue ? sleep.Value : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = sleep.RegisterDate,
                                                Value = sleep.Value,
                                                Unit = sleep.Unit,
                                                Synced = sleep.SyncStatus
                                            });
                                        }
                                        break;
                                    case "Temperature":
                                        var temperatureInformation = await App.Database.GetListOfTemperatureInfoByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                                        chartinformation.Color = SKColor.Parse("#f35305");
                                        foreach (var temperature in temperatureInformation)
                                        {
                                            chartinformation.MaxValue = temperature.Value > chartinformation.MaxValue ? temperature.Value : chartinformation.MaxValue;
                                            // The lower bound of 30 is set inside the loop, so it
                                            // applies only when at least one temperature record
                                            // exists.
                                            chartinformation.MinValue = 30f;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = temperature.RegisterDate,
                                                Value = temperature.Value,
                                                Unit = temperature.Unit,
                                                Synced = temperature.SyncStatus
                                            });
                                        }
                                        break;
                                    case "HeartRate":
                                        var heartRateInformation = await App.Database.GetListOfHeartRateInfoByUserUuidAsync(DalvaRioApplication.LoginUserInfo.Uuid);

                                        chartinformation.Color = SKColor.Parse("#FF9090");
                                        foreach (var heartRate in heartRateInformation)
                                        {
                                            chartinformation.MaxValue = heartRate.Value > chartinformation.MaxValue ? heartRate.Value : chartinformation.MaxValue;
                                            chartinformation.Informations.Add(new SoloInformation
                                            {
                                                RegisterDate = heartRate.RegisterDate,
                                                Value = heartRate.Value,
                                                Unit = heartRate.Unit,
                                                Synced = heartRate.SyncStatus
                                            });
                                        }

                                        break;
                                }
                                // Every ticked category is added even with zero records.
                                // GeneratingAsync's emptiness check therefore sees series, not
                                // data points.
                                chartInformations.Add(chartinformation);
                            }
                        }
                        await this.GeneratingAsync(chartInformations, filename, extraChartInformation);
                    }
                    else
                    {
                        var config = new ConfirmConfig
                        {
                            Title = "Alerta",
                            Message = "Nenhum Item foi selecionado",
                            OkText = "Ok",
                            CancelText = ""
                        };
                        // Uses a confirm dialog with an empty cancel label as a plain alert, and
                        // ignores the answer.
                        await UserDialogs.Instance.ConfirmAsync(config);
                    }
                });
            }
        }

        /// <summary>
        /// Translates the passed untranslated diary name so it matches the names in Categorys.
        /// Going through ChangeStatus keeps the count and FilteringOk in step, but if that category
        /// is already ticked, the call unticks it.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("preSelectedCategory") && parameters.GetValue<string>("preSelectedCategory") != null)
            {
                this.ChangeStatus(this.TranslateDiary(parameters.GetValue<string>("preSelectedCategory")));
            }
        }

    }
}
