/*
 * Backs a page where the user enters a reason and cancels a scheduled service. On navigation the
 * view model takes the ServiceScheduled passed under the "Service" key. TapCancelar later sends
 * its UuidWhoConsumeService, together with Description and the stored login token and user info,
 * to ClinicalServices.DeleteServiceAsync. Around that call it writes a timing record to the local
 * database, and on success it navigates back with an "IsCancelService" flag so the previous page
 * can react. The remaining properties drive the page's bar colours, title and padding.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Plugin.Permissions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Mvvm;
using Prism.Navigation;
using static Xamarin.Essentials.Permissions;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.ViewModels
{
    public class CancelServicePageViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;
		
		/// <summary>
		/// Set only by OnNavigatedTo; it stays null if the page was opened without a "Service"
		/// parameter.
		/// </summary>
		private ServiceScheduled _service;

        public CancelServicePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get => _navigationBarColor;
            set => SetProperty(ref _navigationBarColor, value);
        }

        private Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get => _backButtonColor;
            set => SetProperty(ref _backButtonColor, value);
        }
        
        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }
        
        private string _title = "Qual motivo do cancelamento?";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Goes back without parameters, so the previous page gets no IsCancelService flag.
        /// </summary>
        public ICommand TapBack => new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        });

        private Thickness _customBottomPadding = new Thickness(18);
        public Thickness CustomBottomPadding
        {
            get
            {
                return _customBottomPadding;
            }
            set
            {
                // Raises the change event only when the new thickness differs from the stored one.
                if (_customBottomPadding != value)
                {
                    _customBottomPadding = value;
                    RaisePropertyChanged("CustomBottomPadding");
                }
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Service"))
            {
                // The as cast leaves _service null when the stored value is not a
                // ServiceScheduled.
                _service = parameters["Service"] as ServiceScheduled;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public ICommand TapCancelar => new Command(async () =>
        {
			try
			{
                // An empty or null reason stops here with an alert, so no request is sent and no
                // loading indicator is shown, though the finally block still calls HideLoading.
                if(!string.IsNullOrEmpty(Description))
                {
				    UserDialogs.Instance.ShowLoading();
                    
                        // Stays empty when neither Wi-Fi nor cellular is listed; Wi-Fi wins when
                        // both are present.
                        var networkState = string.Empty;

                        var connections = Connectivity.ConnectionProfiles;
                        if (connections.Contains(Xamarin.Essentials.ConnectionProfile.WiFi))
                            networkState = "Wifi";
                        else if (connections.Contains(Xamarin.Essentials.ConnectionProfile.Cellular))
                            networkState = "3G/4G";

                    // Timing record for this request, inserted before the call with only the start
                    // time, so a row exists even if the call throws.
                    var SyncDataToAnalize = new DalvaRio.Service.AsyncOff.Models.SyncDataToAnalize
                    {
                        Ambiente = DalvaRio.Service.Infra.DalvaRioConfiguration.Environment,
                        Dispositivo = Device.RuntimePlatform + "_" + DeviceInfo.Manufacturer + "_" + DeviceInfo.Model,
                        QualProcesso = "DeleteServiceAsync",
                        Rede = networkState,
                        InicioProcesso = DateTime.Now
                    };

                    await App.Database.InsertObjectAsync(SyncDataToAnalize);


                    var response = await ClinicalServices.DeleteServiceAsync(_service.UuidWhoConsumeService.ToString(),Description, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo);

                    // Only in the debug configuration does the record get its end time and have
                    // its Id linked to the shared items list before that list is stored.
                    if (DalvaRioConfiguration.IsDebug && SyncDataToAnalize != null)
                    {
                        SyncDataToAnalize.TerminoProcesso = DateTime.Now;
                        await App.Database.UpdateSyncDataToAnalizes(SyncDataToAnalize);
                        DalvaRioApplication.SyncDataToAnalizeItemsList.IdSyncDataToAnalize = SyncDataToAnalize.Id;
                        await App.Database.InsertObjectAsync(DalvaRioApplication.SyncDataToAnalizeItemsList);
                    }

                    if (response)
                    {
                        UserDialogs.Instance.Toast("Cancelamento efetuado com sucesso!", TimeSpan.FromSeconds(2));
					    // Going back carries IsCancelService = true to the previous page.
					    await _navigationService.GoBackAsync(new NavigationParameters() { { "IsCancelService", true } });
                    }

					else
                        UserDialogs.Instance.Alert("Houve um erro ao cancelar o agendamento.");
                }
                else
                    UserDialogs.Instance.Alert("Por favor, insira o motivo do cancelamento.");
			}
			catch (Exception)
			{
                // Any exception from the database, the request or navigation ends here with the
                // same message as a failed response.
                UserDialogs.Instance.Alert("Houve um erro ao cancelar o agendamento.");
			}
			finally
			{
				UserDialogs.Instance.HideLoading();
			}
        });

        public void ResetScreen()
        {
            CustomBottomPadding = CustomBottomPadding;
        }

        private string _description =  string.Empty;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
    }
}
