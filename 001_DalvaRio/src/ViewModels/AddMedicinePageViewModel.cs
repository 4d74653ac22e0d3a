/*
 * Lets the user pick a medicine from the public ANVISA medicine registry and store it locally.
 * SearchMedicine queries product names for the current MedicineName and fills Medicines with
 * suggestions. InsertValueOfMedicine takes a tapped name and starts SecondSearchSugestion, which
 * fetches each product's details into AnvisaObject and collects the distinct Builders. A chosen
 * manufacturer makes GetBuilders list its presentations, and GetApresentations decides whether a
 * patient leaflet link exists. TapAddButton builds a MedicineInfo from the chosen name, date and
 * any matching registry entry and saves it through App.Database; the picker flags, placeholder
 * selections and checkStatus are shared state that each step sets or resets in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Microcharts;
using DalvaRio.Models;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

using Acr.UserDialogs;
using DalvaRio.Service.Helpers;
using Prism.Navigation;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// Implements INavigationAware so that OnNavigatedTo can read the date passed in by the calling
    /// page.
    /// </summary>
    public class AddMedicinePageViewModel : BaseNavigationViewModel, INavigationAware
    {
        private INavigationService _navigationService;
        /// <summary>
        /// Handed back to the previous page under the key chartPageConfiguration by TapBack and
        /// Back; nothing in this class assigns it.
        /// </summary>
        public ChartPageConfiguration PageConfiguration;

        /// <summary>
        /// Set by GetApresentations when the matched entry has a leaflet code and opened by
        /// TapGetLeaflet. It keeps its last value after IsEnableLeaflet is reset, so TapGetLeaflet
        /// checks the flag first.
        /// </summary>
        public string uriLeaflet;

        /// <summary>
        /// True while a picked name is being resolved. A SearchMedicine call made while it is set
        /// returns without querying, so setting MedicineName to the picked name does not start a
        /// new suggestion search. SecondSearchSugestion sets it back to false when it ends.
        /// </summary>
        public bool checkStatus = false;
        private string _produto_nome;
        private string _apresentacoes_fabricante;
        private string _title = "Gráfico";
        private string _pdfIcon = "PdfIcon";
        private string _medicineName;
        private bool _isEnableLeaflet = false;
        private bool _searchReturn = false;
        private bool _buildersPickerIsEnable = false;
        private bool _apresentationsPickerIsEnable = false;
        /// <summary>
        /// These two placeholder texts also serve as the nothing-selected values; SearchMedicine
        /// and InsertValueOfMedicine write them back whenever the selection chain is reset.
        /// </summary>
        private string _apresentationSelected = "Apresentação";
        private string _builderSelected = "Fabricante";
        private Color _navigationBarColor = Color.FromHex("#24b4a1");
        private DateTime _selectedDate = DateTime.Now;
        /// <summary>
        /// Exposed for binding; this class only sets it once, to the time of construction.
        /// </summary>
        private DateTime _maxDate = DateTime.Now;
        public ObservableCollection<string> Medicines { get; set; }

        public ObservableCollection<string> Apresentations { get; set; }

        public ObservableCollection<string> Builders { get; set; }

        /// <summary>
        /// Holds one MedicineAnvisa per presentation of every product found by
        /// SecondSearchSugestion. GetBuilders, GetApresentations and TapAddButton all filter this
        /// list by name, manufacturer and presentation.
        /// </summary>
        public ObservableCollection<MedicineAnvisa> AnvisaObject { get; set; }

        /// <summary>
        /// Distinct product names from the last suggestion query, in API order; SearchMedicine
        /// filters it into Medicines.
        /// </summary>
        public List<string> anvisa_Medicines { get; set; }

        public AddMedicinePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Title = "Novo Medicamento";

            Medicines = new ObservableCollection<string>();
            Apresentations = new ObservableCollection<string>();
            Builders = new ObservableCollection<string>();
            AnvisaObject = new ObservableCollection<MedicineAnvisa>();
            anvisa_Medicines = new List<string>();
        }

        #region Properties

        public string Title
        {
            get => _title;
            set { SetProperty(ref _title, value); }
        }

        public string PdfIcon
        {
            get => _pdfIcon;
            set => SetProperty(ref _pdfIcon, value);
        }

        /// <summary>
        /// Assigned by the view. TapGetLeaflet calls it without a null check, so it must be set
        /// before that command runs.
        /// </summary>
        public Action<string> ShowAlert { get; set; }

        public string Produto_nome
        {
            get => _produto_nome;
            set => SetProperty(ref _produto_nome, value);
        }


        public string ApresentationSelected
        {
            get => _apresentationSelected;
            set => SetProperty(ref _apresentationSelected, value);
        }

        public string BuilderSelected
        {
            get => _builderSelected;
            set => SetProperty(ref _builderSelected, value);
        }

        public string Apresentacoes_fabricante
        {
            get => _apresentacoes_fabricante;
            set => SetProperty(ref _apresentacoes_fabricante, value);
        }

        public string MedicineName
        {
            get => _medicineName;
            set => SetProperty(ref _medicineName, value);
        }

        public bool IsEnableLeaflet
        {
            get => _isEnableLeaflet;
            set => SetProperty(ref _isEnableLeaflet, value);
        }

        public bool SearchReturn
        {
            get => _searchReturn;
            set => SetProperty(ref _searchReturn, value);
        }

        public bool BuildersPickerIsEnable
        {
            get => _buildersPickerIsEnable;
            set => SetProperty(ref _buildersPickerIsEnable, value);
        }

        public bool ApresentationsPickerIsEnable
        {
            get => _apresentationsPickerIsEnable;
            set => SetProperty(ref _apresentationsPickerIsEnable, value);
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DateTime MaxDate
        {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        #endregion

        /// <summary>
        /// Runs only with a connection, at least three characters in MedicineName (so "ab" does
        /// nothing) and checkStatus false. It resets the manufacturer, presentation and leaflet
        /// state, asks for up to ten matching products with the registration-status filter V, and
        /// rebuilds Medicines. As async void it cannot be awaited, and the empty catch swallows
        /// every exception, including the one a null MedicineName raises.
        /// </summary>
        public async void SearchMedicine()
        {
            try
            {
                if ((InternetInfo.HasInternet()) && (MedicineName.Count() >= 3) && (checkStatus == false))
                {
                    PdfIcon = "PdfIcon";
                    IsEnableLeaflet = false;
                    BuilderSelected = "Fabricante";
                    BuildersPickerIsEnable = false;
                    ApresentationSelected = "Apresentação";
                    ApresentationsPickerIsEnable = false;
                    HttpResponseMessage response = new HttpResponseMessage();
                    using (var client = new HttpClient())
                    {
                        // Each request sends guest as the Authorization header, passes the address
                        // through DalvaRioConfiguration.ServerUrl and goes through
                        // Requests.RetryOnFault with 2 as its second argument.
                        client.DefaultRequestHeaders.Add("Authorization", "guest");
                        var uri = "https://consultas.anvisa.gov.br/api/consulta/medicamento/produtos/?filter[nomeProduto]=" + MedicineName + "%&count=10&page=1&filter[situacaoRegistro]=V";
                        response = await Requests.RetryOnFault(() => client.GetAsync(DalvaRioConfiguration.ServerUrl(uri)), 2);
                    }
                    // Cleared before the status check, so a failed response leaves no names and
                    // the suggestion list ends empty.
                    anvisa_Medicines.Clear();
                    if (response.IsSuccessStatusCode)
                    {
                        var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                        var result = (JArray)json.SelectToken("content");
                        foreach (var content in result)
                        {
                            // The same name can come back under several registrations; only its
                            // first occurrence is kept.
                            if (!anvisa_Medicines.Contains((string)content.SelectToken("produto").SelectToken("nome")))
                            {
                                anvisa_Medicines.Add((string)content.SelectToken("produto").SelectToken("nome"));
                            }
                        }
                    }

                    Medicines.Clear();

                    List<string> results = new List<string>();

                    StringFunctions stringFunctions = new StringFunctions();

                    foreach (string med in anvisa_Medicines)
                    {
                        // String.Contains is ordinal and case sensitive. Only names that hold the
                        // accent-stripped input exactly as typed survive, and the API names
                        // themselves are not stripped.
                        if (med.Contains(stringFunctions.RemoveAccents(MedicineName)))
                        {
                            results.Add(med);
                        }
                    }

                    // Sorting a bool in descending order puts true first, and OrderBy is stable.
                    // Names that start with the input therefore come first, and both groups keep
                    // API order: input abc over [xabc, abcd] gives [abcd, xabc].
                    IOrderedEnumerable<string> orderedResults = results.OrderByDescending(x => x.StartsWith(stringFunctions.RemoveAccents(MedicineName)));

                    // SearchReturn tells the view whether any suggestion matched.
                    if (orderedResults.Any())
                    {
                        SearchReturn = true;
                    }
                    else
                    {
                        SearchReturn = false;
                    }

                    foreach (string med in orderedResults)
                    {
                        Medicines.Add(med);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called with the tapped suggestion. A non-blank value becomes MedicineName and starts the
        /// detail lookup. A null, empty or whitespace value clears the suggestions and resets the
        /// whole manufacturer, presentation and leaflet chain.
        /// </summary>
        public void InsertValueOfMedicine(object item)
        {
            if (!string.IsNullOrEmpty((string)item) && !string.IsNullOrWhiteSpace((string)item))
            {
                var tappedValue = (string)item;
                MedicineName = tappedValue;
                // SecondSearchSugestion is async void, so control returns here at its first await.
                // The flags below are therefore set while the lookup is still running, and the
                // lines after its catch set checkStatus back to false.
                SecondSearchSugestion(MedicineName);
                Medicines.Clear();
                BuildersPickerIsEnable = true;
                checkStatus = true;
            }
            else
            {

                Medicines.Clear();
                PdfIcon = "PdfIcon";
                IsEnableLeaflet = false;
                BuilderSelected = "Fabricante";
                BuildersPickerIsEnable = false;
                ApresentationSelected = "Apresentação";
                ApresentationsPickerIsEnable = false;
            }


        }

        /// <summary>
        /// Turns a chosen name into its presentations. It queries up to twenty matching products,
        /// then fetches each product's detail by process number, one after another, adding one
        /// MedicineAnvisa per presentation to AnvisaObject, and finally fills Builders. A loading
        /// dialog covers the run, and the lines after the catch run whether the requests succeed or
        /// throw.
        /// </summary>
        public async void SecondSearchSugestion(string SecondSugestion)
        {
            UserDialogs.Instance.ShowLoading();

            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                {
                    using (var client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Add("Authorization", "guest");
                        var uri = "https://consultas.anvisa.gov.br/api/consulta/medicamento/produtos/?filter[nomeProduto]=" + SecondSugestion + "%&count=20&page=1&filter[situacaoRegistro]=V";
                        response = await Requests.RetryOnFault(() => client.GetAsync(DalvaRioConfiguration.ServerUrl(uri)), 2);
                    }
                }
                // Clearing anvisa_Medicines here drops the names from the earlier search.
                // AnvisaObject, by contrast, is cleared only once the first response succeeds.
                anvisa_Medicines.Clear();
                if (response.IsSuccessStatusCode)
                {
                    var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                    AnvisaObject.Clear();
                    // One detail request per product found, so twenty products mean up to twenty
                    // sequential calls before Builders is filled.
                    foreach (JToken id_ref in json.SelectToken("content"))
                    {
                        HttpResponseMessage response2 = new HttpResponseMessage();
                        {
                            using (var client = new HttpClient())
                            {
                                client.DefaultRequestHeaders.Add("Authorization", "guest");
                                var uri = "https://consultas.anvisa.gov.br/api/consulta/medicamento/produtos/" + (string)id_ref.SelectToken("processo").SelectToken("numero");
                                response2 = await Requests.RetryOnFault(() => client.GetAsync(DalvaRioConfiguration.ServerUrl(uri)), 2);
                            }
                        }
                        if (response2.IsSuccessStatusCode)
                        {
                            var json2 = JObject.Parse(await response2.Content.ReadAsStringAsync());
                            foreach (JToken result in json2.SelectToken("apresentacoes"))
                            {
                                var anvisaobj = new MedicineAnvisa();

                                anvisaobj.Produto_nome = (string)json2.SelectToken("nomeComercial");
                                anvisaobj.processo_numero = (string)json2.SelectToken("processo").SelectToken("numero");
                                anvisaobj.Apresentacoes_fabricante = (string)result.SelectToken("apresentacao");
                                anvisaobj.Produto_numeroRegistro = (string)json2.SelectToken("numeroRegistro");
                                // The leaflet code is copied only when the detail JSON has
                                // codigoBulaPaciente; GetApresentations treats a null or empty
                                // code as no leaflet.
                                if (json2.ContainsKey("codigoBulaPaciente") == true)
                                {
                                    anvisaobj.codigo_bula = (string)json2.SelectToken("codigoBulaPaciente");
                                }

                                // Manufacturer precedence is the first national manufacturer of
                                // the presentation, then the first international one, then the
                                // registering company's razaoSocial.
                                if (result.SelectToken("fabricantesNacionais").Any() == true)
                                {
                                    anvisaobj.fabricante = (string)result.SelectToken("fabricantesNacionais").FirstOrDefault().SelectToken("fabricante");
                                }
                                else if (result.SelectToken("fabricantesInternacionais").Any() == true)
                                {
                                    anvisaobj.fabricante = (string)result.SelectToken("fabricantesInternacionais").FirstOrDefault().SelectToken("fabricante");
                                }
                                else
                                {
                                    anvisaobj.fabricante = (string)json2.SelectToken("empresa").SelectToken("razaoSocial");
                                }
                                AnvisaObject.Add(anvisaobj);
                            }
                        }
                    }
                    // Builders holds each manufacturer once, in the order it is first met in
                    // AnvisaObject.
                    Builders.Clear();

                    foreach (var medicineAnvisa in AnvisaObject)
                    {
                        if (!Builders.Contains(medicineAnvisa.fabricante))
                        {
                            Builders.Add(medicineAnvisa.fabricante);
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

            // Reached after success or a caught exception. The suggestions are hidden, checkStatus
            // is released so SearchMedicine works again, and the manufacturer picker is enabled
            // even if Builders stayed empty.
            Medicines.Clear();
            SearchReturn = false;
            checkStatus = false;
            BuildersPickerIsEnable = true;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Runs after a manufacturer is chosen. It lists into Apresentations the presentation of
        /// every AnvisaObject entry from BuilderSelected, without removing duplicates. It then
        /// enables the presentation picker and resets the leaflet state, so no leaflet from an
        /// earlier choice stays enabled.
        /// </summary>
        public void GetBuilders()
        {
            Apresentations.Clear();
            foreach (var medicineAnvisa in AnvisaObject)
            {
                if (BuilderSelected == medicineAnvisa.fabricante)
                {
                    Apresentations.Add(medicineAnvisa.Apresentacoes_fabricante);
                }
            }
            ApresentationsPickerIsEnable = true;
            PdfIcon = "PdfIcon";
            IsEnableLeaflet = false;

        }

        /// <summary>
        /// Sets the leaflet link from the AnvisaObject entries that match MedicineName and
        /// BuilderSelected; the chosen presentation is not compared. Each match overwrites the one
        /// before, so the last matching entry decides: with a code, uriLeaflet is built and the red
        /// icon shown, otherwise the leaflet is disabled. With no match, the earlier state stays.
        /// </summary>
        public void GetApresentations()
        {
            try
            {
                foreach (var medicineAnvisa in AnvisaObject)
                {
                    if ((medicineAnvisa.Produto_nome == MedicineName) && (BuilderSelected == medicineAnvisa.fabricante))
                    {
                        if (!string.IsNullOrEmpty(medicineAnvisa.codigo_bula))
                        {
                            uriLeaflet = "https://consultas.anvisa.gov.br/api/consulta/medicamentos/arquivo/bula/parecer/" + medicineAnvisa.codigo_bula + "/?Authorization=Guest";
                            IsEnableLeaflet = true;
                            PdfIcon = "PdfIconRed";
                        }
                        else
                        {
                            PdfIcon = "PdfIcon";
                            IsEnableLeaflet = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A new Command is created on each read. The link opens only when IsEnableLeaflet is true
        /// and uriLeaflet is set; when the flag is false, ShowAlert reports that no leaflet is
        /// available.
        /// </summary>
        public ICommand TapGetLeaflet
        {
            get
            {
                return new Command(() =>
                {
                    if (IsEnableLeaflet)
                    {
                        if (!string.IsNullOrEmpty(uriLeaflet))
                        {
                            Device.OpenUri(new Uri(DalvaRioConfiguration.ServerUrl(uriLeaflet)));
                        }
                    }
                    else
                    {
                        ShowAlert("Bula indisponível para esse medicamento");
                    }
                });
            }
        }

        /// <summary>
        /// Asks for confirmation before discarding. On Ok it goes back, passing PageConfiguration
        /// under chartPageConfiguration; Cancel keeps the page open.
        /// </summary>
        public override ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    ConfirmConfig a = new ConfirmConfig { Title = "Voltar", Message = "Descartar Alterações?", OkText = "Ok", CancelText = "Cancelar" };
                    if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(a))
                    {
                        NavigationParameters parameteres = new NavigationParameters();
                        parameteres.Add("chartPageConfiguration", PageConfiguration);
                        await _navigationService.GoBackAsync(parameteres);
                    }
                });
            }
        }

        /// <summary>
        /// Same navigation as TapBack, without the confirmation dialog.
        /// </summary>
        public void Back()
        {
            NavigationParameters parameteres = new NavigationParameters();
            parameteres.Add("chartPageConfiguration", PageConfiguration);
            _navigationService.GoBackAsync(parameteres);

        }

        /// <summary>
        /// Saves the chosen medicine locally. An empty MedicineName only shows an alert. Otherwise
        /// a MedicineInfo is built with the logged-in user's Uuid, the device details as JSON,
        /// Manual true and SyncStatus false, and saved through App.Database. Any exception only
        /// hides the loading dialog, with no message.
        /// </summary>
        public ICommand TapAddButton
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading();

                    try
                    {

                        if (!string.IsNullOrEmpty(MedicineName))
                        {

                            DeviceInfoRequest device = new DeviceInfoRequest()
                            {
                                Font = Device.RuntimePlatform,
                                Manufacturer = DeviceInfo.Manufacturer,
                                Model = DeviceInfo.Model,
                                Name = DeviceInfo.Name
                            };

                            DateTimeMethods dateTimeMethods = new DateTimeMethods();

                            MedicineInfo info = new MedicineInfo()
                            {
                                UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                                Name = MedicineName,
                                RegisterDate = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(DateTime.Now),
                                ImputDate = DateTime.Now,
                                Manual = true,
                                IsDeleted = false,
                                DeviceInfo = JsonConvert.SerializeObject(device)
                            };
                            // Registry numbers come from the entry matching name, manufacturer and
                            // presentation. With several matches the last one wins; with none, the
                            // two fields keep whatever MedicineInfo defaults to.
                            foreach (MedicineAnvisa medicineAnvisa in AnvisaObject)
                            {
                                if ((medicineAnvisa.Produto_nome == MedicineName) && (medicineAnvisa.fabricante == BuilderSelected) && (medicineAnvisa.Apresentacoes_fabricante == ApresentationSelected))
                                {
                                    info.AnvisaProcess = medicineAnvisa.processo_numero;
                                    info.AnvisaRegister = medicineAnvisa.Produto_numeroRegistro;
                                }
                            }

                            // StartDateConsumeMedicine uses the picked date while RegisterDate
                            // uses the current time. Both pass through
                            // ConvertDateTimePickerToDateTimeWithHour, whereas ImputDate keeps the
                            // raw DateTime.Now.
                            info.StartDateConsumeMedicine = dateTimeMethods.ConvertDateTimePickerToDateTimeWithHour(SelectedDate);

                            info.SyncStatus = false;

                            // When the save returns zero or less, no message is shown and the page
                            // stays open; the loading dialog is hidden in both cases.
                            if (await App.Database.SaveMedicineInfoAsync(info) > 0)
                            {
                                UserDialogs.Instance.Toast("Medicamento cadastrado com Sucesso.", TimeSpan.FromSeconds(3));

                                // Goes back without the chartPageConfiguration parameter that
                                // TapBack and Back send.
                                await _navigationService.GoBackAsync();
                            }
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(new AlertConfig { Title = "Alerta", Message = "O campo Medicamento deve ser preenchido." });
                        }
                    }
                    catch (Exception)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
        }
        #region Interface Implementation

        /// <summary>
        /// Copies the caller's currentDate into SelectedDate when the key is present and its value
        /// is not null. DateTime.Parse uses the current culture and throws on text it cannot read,
        /// and nothing here catches that.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("currentDate") && parameters.GetValue<string>("currentDate") != null)
            {
                SelectedDate = DateTime.Parse(parameters.GetValue<string>("currentDate"));
            }
        }

        #endregion
    }
}
