/*
 * Lists the signed-in user's dependents and finds a profile image for each, either from a locally
 * cached document or by downloading it and caching it. OnNavigatedTo calls LoadDependents every
 * time the page is shown; it fetches the list, sets the paired list and no-results flags and
 * rebuilds Dependents. Each item gets a trash command bound to DeleteDependentRelation, which asks
 * for two confirmations, deletes the relation on the server and reloads the list. Selecting an
 * item opens EditDependentPage with the item passed as "Person"; the plus icon opens PersonAddPage
 * when online.
 */
using System;
using System.Linq;
using DLToolkit.Forms.Controls;
using DalvaRio.Helpers;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Service.APIResponseBase;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System.Net.Http;
using DalvaRio.Service.Services;
using Newtonsoft.Json.Linq;
using System.Net;
using DalvaRio.Utils;

namespace DalvaRio.ViewModels
{
    public class EditPersonsViewModel : BindableBase, INavigationAware
    {
        //Fields
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        private Color _chevronBackColor = Color.White;
        public Color ChevronBackColor
        {
            get { return _chevronBackColor; }
            set { SetProperty(ref _chevronBackColor, value); }
        }

        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        private Color _plusIconColor = Color.White;
        public Color PlusIconColor
        {
            get { return _plusIconColor; }
            set { SetProperty(ref _plusIconColor, value); }
        }

        /// <summary>
        /// Set together with NoResultsIsVisible, always to opposite values, by LoadDependents.
        /// </summary>
        private bool _listDependentsIsVisible;
        public bool ListDependentsIsVisible
        {
            get { return _listDependentsIsVisible; }
            set { SetProperty(ref _listDependentsIsVisible, value); }
        }

        private bool _noResultsIsVisible;
        public bool NoResultsIsVisible
        {
            get { return _noResultsIsVisible; }
            set { SetProperty(ref _noResultsIsVisible, value); }
        }

        private bool _isVisibleImageUser;
        public bool IsVisibleImageUser
        {
            get { return _isVisibleImageUser; }
            set { SetProperty(ref _isVisibleImageUser, value); }
        }

        //views
        private string _title = "Dependentes";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private ObservableCollection<DependentItem> _dependents;
        public ObservableCollection<DependentItem> Dependents
        {
            get { return _dependents; }
            set { SetProperty(ref _dependents, value); }
        }

        INavigationService _navigationService;

        public EditPersonsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Dependents = new ObservableCollection<DependentItem>();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; all exceptions are caught inside, and
        /// the loading dialog is hidden in the finally block.
        /// </summary>
        public async void LoadDependents()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();

                var userCompleteInformation = await UserServices.GetDependents();

                // Only a non-null, non-empty response shows the list; anything else shows the
                // no-results view instead.
                if (userCompleteInformation.Response != null && userCompleteInformation.Response.Count() > 0)
                {
                    NoResultsIsVisible = false;
                    ListDependentsIsVisible = true;

                    // Cleared before rebuilding so a reload after a deletion does not duplicate
                    // items; when the response is empty, the old items stay in the collection but
                    // the list is hidden.
                    Dependents.Clear();

                    // One Images helper serves every dependent, for both cache lookups and saves.
                    Images image = new Images();

                    foreach (var item in userCompleteInformation.Response)
                    {
                        // Stays empty unless a cached or downloaded document is found, which
                        // selects the default image below.
                        string _dependentImageUri = string.Empty;

                        // Documents are requested one dependent at a time, so loading time grows
                        // with the number of dependents.
                        using (var documentResponse = await ClinicalServices.GetPersonalDocuments(item.UuidtRelatedPerson))
                        {
                            if (documentResponse.IsSuccessStatusCode)
                            {
                                var content = await documentResponse.Content.ReadAsStringAsync();
                                var documents = JObject.Parse(content);

                                // Only the first entry in "items" is used for the profile image.
                                if (Enumerable.Any(documents.SelectToken("items")))
                                {
                                    // The "number" value is a URL; its last '/' segment becomes
                                    // the cache name, so ".../files/abc.png" gives "abc.png".
                                    var documentNameToArray = ((string)Enumerable.FirstOrDefault(documents.SelectToken("items")).SelectToken("number")).Split('/');
                                    var documentName = Enumerable.LastOrDefault(documentNameToArray).ToString();


                                    // A null result means the document is not cached yet and must
                                    // be downloaded.
                                    byte[] bytes = image.GetByteArrayImageByName(documentName);

                                    if (bytes == null)
                                    {
                                        try
                                        {
                                            using (WebClient webClient = new WebClient())
                                            {
                                                // The access token is appended as a query parameter,
                                                // and the data is saved under the same name so the
                                                // next load finds it in the cache.
                                                byte[] data = await webClient.DownloadDataTaskAsync(new Uri((string)Enumerable.FirstOrDefault(documents.SelectToken("items")).SelectToken("number") + "?accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey));
                                                _dependentImageUri = image.SaveDocument(documentName, data);

                                                data = null;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        _dependentImageUri = image.GetDocumentUriByName(documentName);
                                    }
                                }
                            }
                        }

                        // The default image covers a dependent with no documents, a failed
                        // document request, or a download that threw and was swallowed.
                        if (!string.IsNullOrEmpty(_dependentImageUri))
                        {
                            item.RelatedPersonImage = _dependentImageUri;
                        }
                        else
                        {
                            item.RelatedPersonImage = "DefaultImageProfile.png";
                        }

                        // The command parameter from the cell's binding is passed straight to
                        // DeleteDependentRelation.
                        item.TapCellTrash = new Command(e => { DeleteDependentRelation(e); });

                        Dependents.Add(item);
                    }
                }
                else
                {
                    // The catch below sets the same state when anything during loading throws.
                    NoResultsIsVisible = true;
                    ListDependentsIsVisible = false;
                }
            }
            catch (Exception) { NoResultsIsVisible = true; ListDependentsIsVisible = false; }
            finally { UserDialogs.Instance.HideLoading(); }
        }

        /// <summary>
        /// Deletes only after both dialogs are confirmed; cancelling either one leaves the
        /// dependent untouched.
        /// </summary>
        public async void DeleteDependentRelation(object e)
        {
            var dependentItem = e as DependentItem;
            if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Title = "Atenção",
                Message = "Você realmente deseja realmente excluir o dependente?",
                OkText = "Ok",
                CancelText = "Cancelar",
            }))
            {
                if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    Title = "Aviso",
                    Message = "Qualquer anexo atrelado a esse dependente também será apagado",
                    OkText = "Deletar mesmo assim",
                    CancelText = "Cancelar"
                }))
                {
                    try
                    {
                        // If this call throws, the exception is swallowed and the list is not
                        // reloaded, so the dependent stays visible.
                        await UserServices.DeleteRelation(dependentItem.Id.ToString());
                        // Not awaited, since LoadDependents is async void; the reload finishes in
                        // the background.
                        LoadDependents();
                    }
                    catch (Exception) { }
                }
            }
        }

        //Commands
        public ICommand SelectedPerson
        {
            get
            {
                // The tapped DependentItem is passed under the "Person" key for the edit page to
                // read.
                return new Command(async (value) => {
                    var person = value as DependentItem;
                    var navegationParams = new NavigationParameters();
                    navegationParams.Add("Person", person);
                    await _navigationService.NavigateAsync("EditDependentPage", navegationParams);
                });
            }
        }

        public ICommand TapPlusIcon
        {
            get
            {
                return new Command(() => {
                    // Without a connection, the add page is not opened and only the no-connection
                    // notice is shown.
                    if (CheckInternetHelper.InternetOk())
                    { _navigationService.NavigateAsync("PersonAddPage"); }
                    else { CheckInternetHelper.NoConnection(); }
                });
            }
        }

        public ICommand TapBack
        {
            get
            {
                return new Command(async () => {
                    await _navigationService.GoBackAsync();
                });
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Reloads on every arrival, including returning from the edit or add pages, so changes
        /// made there are shown.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            LoadDependents();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
