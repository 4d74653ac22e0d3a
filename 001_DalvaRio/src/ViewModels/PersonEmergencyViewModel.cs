/*
 * Loads the signed-in user's emergency contacts from the local database into a bindable list, and
 * lets the page open, add or delete them. LoadData wraps each row with a delete command and a
 * shortened display name. It appends to PersonEmergency without clearing it, so the delete path
 * clears the collection before reloading. Deleting asks for confirmation, removes the relation
 * through the user service, removes the matching local row, then rebuilds the list. The edit and
 * add commands navigate only while a connection is present, and show a connection alert otherwise.
 */
using Acr.UserDialogs;
using DalvaRio.Controls;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Utils;
using DalvaRio.Service;

namespace DalvaRio.ViewModels
{
    public class PersonEmergencyViewModel : BindableBase, INavigationAware
    {
        #region " Fields & Properties "

        /// <summary>
        /// Injected once in the constructor and used by all three navigation commands.
        /// </summary>
        INavigationService _navigationService;
        bool _listPersonEmergencyHasAny;
        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        private Color _chevronBackColor = Color.White;
        private Color _titleColor = Color.White;
        private Color _plusIconColor = Color.White;
        private bool _isVisibleImageUser;
        private string _title = "Contatos de Emergência";

        /// <summary>
        /// Created in the constructor and changed in place through Add and Clear, so the
        /// collection's own change notifications update the bound list.
        /// </summary>
        public ObservableCollection<PersonToNotifyWithTrash> PersonEmergency { get; set; }

        public bool ListPersonEmergencyHasAny
        {
            get => _listPersonEmergencyHasAny;
            set => SetProperty(ref _listPersonEmergencyHasAny, value);
        }

        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        public Color ChevronBackColor
        {
            get => _chevronBackColor;
            set => SetProperty(ref _chevronBackColor, value);
        }

        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        public Color PlusIconColor
        {
            get => _plusIconColor;
            set => SetProperty(ref _plusIconColor, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsVisibleImageUser
        {
            get => _isVisibleImageUser;
            set => SetProperty(ref _isVisibleImageUser, value);
        }

        #endregion

        #region " Constructor "

        public PersonEmergencyViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            PersonEmergency = new ObservableCollection<PersonToNotifyWithTrash>();
            
        }



        #endregion

        #region " Methods "
        /// <summary>
        /// Callers cannot await this async void method. The loading dialog covers the whole
        /// database read, and with no connection the list flag is set false and an alert is shown
        /// instead.
        /// </summary>
        public async void LoadData()
        {
            if (InternetInfo.HasInternet())
            {
                UserDialogs.Instance.ShowLoading("");
                try
                {
                    // Rows are selected by the logged-in user's Uuid, so only that user's contacts
                    // are listed.
                    var listOfPersonToNotify = await App.Database.GetListOfPersonToNotifyTableAsync(DalvaRioApplication.LoginUserInfo.Uuid);
                    
                    if (listOfPersonToNotify != null )
                    {
                        foreach (var item in listOfPersonToNotify)
                        {
                            if (item != null)
                            {
                                // The row is serialized to JSON and deserialized as
                                // PersonToNotifyTable, so the wrapper gets its own object built
                                // from the row's JSON fields.
                                var jsonPersonEmergency = JsonConvert.SerializeObject(item);
                                var itemToList = new PersonToNotifyWithTrash();
                                itemToList.personToNotifyTable = JsonConvert.DeserializeObject<PersonToNotifyTable>(jsonPersonEmergency);
                                // DeletePersonEmergencyAsync casts its argument to
                                // PersonToNotifyWithTrash, so the command parameter bound in the
                                // view has to be this wrapper item.
                                itemToList.TapCellTrash = new Command(e => DeletePersonEmergencyAsync(e));


                                // The name is split on single spaces and only the first and last
                                // words are kept. For example, "x y z" gives "x z", and a one-word
                                // name is kept as it is.
                                string[] ListOfNames = itemToList.personToNotifyTable.RelatedPersonName.Split(' ');
                                itemToList.NameReduced = ListOfNames.Count() > 1 ? ListOfNames.First() + " " + ListOfNames.Last() : ListOfNames.First();
                                
                                PersonEmergency.Add(itemToList);
                            }

                        }

                        // The flag follows the list that was returned, with null entries counted,
                        // not the number of items actually added.
                        if (listOfPersonToNotify.Any())
                            ListPersonEmergencyHasAny = true;
                        else
                            ListPersonEmergencyHasAny = false;

                    }
                }
                catch (Exception)
                {

                }
                UserDialogs.Instance.HideLoading();


            }else
            {
                ListPersonEmergencyHasAny = false;
                InternetInfo.DisplayAlertCheckYourConnection(); 
            }
            

        }

        /// <summary>
        /// The argument is the tapped wrapper, and only its inner table row is used for the
        /// deletion.
        /// </summary>
        private async void DeletePersonEmergencyAsync(object e)
        {
            var item = (e as PersonToNotifyWithTrash).personToNotifyTable;
            ConfirmConfig confirmConfig = new ConfirmConfig()
            {
                Title = "Atenção",
                Message = "Você realmente deseja realmente excluir o contato?",
                OkText = "Ok",
                CancelText = "Cancelar"
            };

            if (await UserDialogs.Instance.ConfirmAsync(confirmConfig))
            {
                try
                {
                    // The remote relation is deleted first. If that call throws, the local row is
                    // kept and the list is not reloaded.
                    await UserServices.DeleteRelation(item.Id.ToString());
                    // The local row is read again by user Uuid and contact id, and then deleted by
                    // its own Id.
                    var personEmergency = await App.Database.GetPersonToNotifyTableAsync(DalvaRioApplication.LoginUserInfo.Uuid, item.Id);
                    await App.Database.DeletePersonToNotifyByIdAsync(personEmergency.Id);
                    // Cleared first because LoadData only appends. Without this step every contact
                    // would show up twice.
                    PersonEmergency.Clear();
                    LoadData();
                }
                catch(Exception)
                {

                }
            }

        }

        #endregion

        #region " INavigationAware "

        /// <summary>
        /// None of the navigation hooks does any work, and LoadData is not called from them.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
           
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
           
        }

        #endregion

        #region " Commands "
        /// <summary>
        /// Each read of the property builds a new Command. The inner PersonToNotifyTable, not the
        /// wrapper, is passed under the key "PersonEmergency" to the edit page.
        /// </summary>
        public System.Windows.Input.ICommand SelectedPerson
        {
            get
            {
                return new Command(async (value) =>
                {
                    if (DalvaRio.Utils.InternetInfo.HasInternet())
                    {
                        var personEmergency = ((PersonToNotifyWithTrash)value).personToNotifyTable;

                        var navigationParam = new NavigationParameters
                        {
                            { "PersonEmergency", personEmergency }
                        };

                        await _navigationService.NavigateAsync("EditPersonEmergency", navigationParam);
                    }
                    else
                    {
                        DalvaRio.Utils.InternetInfo.DisplayAlertCheckYourConnection();
                    }

                });
                
            }
        }

        /// <summary>
        /// Opens the add page only while a connection is present.
        /// </summary>
        public System.Windows.Input.ICommand TapPlusIcon
        {
            get
            {
                return new Command(async () =>
                {
                    if (DalvaRio.Utils.InternetInfo.HasInternet())
                    {
                        await _navigationService.NavigateAsync("PersonEmergencyAdd");
                    }
                    else
                    {
                        DalvaRio.Utils.InternetInfo.DisplayAlertCheckYourConnection();
                    }
                });
            }
        }

        /// <summary>
        /// Goes back without checking for a connection.
        /// </summary>
        public System.Windows.Input.ICommand TapBack
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.GoBackAsync();
                });
            }
        }
        #endregion
    }
}
