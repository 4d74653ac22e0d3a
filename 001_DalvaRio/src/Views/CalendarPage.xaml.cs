/*
 * Code-behind for the calendar page. When created, it hides the navigation bar and turns the
 * status bar white. Each time the page appears, it refreshes the score and, on iOS, fits the
 * header and footer to the safe area. As the list scrolls to its last item, it loads further pages
 * of scheduled services, and selecting a row hands that item to the view model for navigation. The
 * back button asks for confirmation; if the user accepts, the page clears the session and stored
 * preferences, stops step counting and local data on Android, and closes the app.
 */
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using DalvaRio.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Xamarin.Essentials;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage, IDestructible
    {
        public CalendarPage()
        {
            InitializeComponent();

            //ESCONDENDO A BARRA DE NAVEGAÇÃO:
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // The colour is passed by name to whatever IStatusBar implementation DependencyService
            // resolves for the running platform.
            var statusBar = DependencyService.Get<IStatusBar>();
            statusBar.ChangeStatusBarColor("White");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = BindingContext as CalendarPageViewModel;
            // Without a CalendarPageViewModel as BindingContext, neither the score refresh nor the
            // padding change happens.
            if (vm != null)
            {
                vm.GetTotalScore();
                
                //CORRIGIR O RODAPE PARA IPHONE
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    // The footer is hidden while its padding and the view model's bottom padding
                    // change, then shown again. A bottom inset of 34 gives CustomBottomPadding
                    // (0,5,0,39) and footer padding (0,5,0,34).
                    footerBar.IsVisible = false;
                    var safeAreaInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());
                    vm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + safeAreaInsets.Bottom);
                    vm.ResetScreen();
                    footerBar.Padding = new Thickness(0, 5, 0, safeAreaInsets.Bottom);
                    footerBar.IsVisible = true;
                    // Header content starts below the top safe-area inset.
                    header.Padding = new Thickness(0, safeAreaInsets.Top, 0, 0);
                }
            }
        }

        /// <summary>
        /// Returns true at once, so the system does not handle the back press itself. The app
        /// closes later, in the dialog continuation, and only if the user taps Ok.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            //CONFIGURAÇÃO DO ALERT
            var config = new Acr.UserDialogs.ConfirmConfig()
            {
                Title = "Deseja fechar o MySaúde?",
                Message = "Você realmente deseja fechar o MySaúde?",
                OkText = "Ok",
                CancelText = "Cancelar",
            };

            //EXIBICAO DO ALERT
            Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(config).ContinueWith(async task =>
            {
                // task.Result holds the user's choice. Cancel leaves all state untouched and the
                // app open.
                if (task.Result)
                {
                    //LIMPANDO AS VARIÁVEIS DE NEGÓCIO:
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;
                    //1.removendo config update
                    var _userPreferences = DependencyService.Get<IUserPreferences>();
                    _userPreferences.PutString("UPDATEFCMMSGISACTIVE", null);

                    //2.REMOVER TODOS OS ARQUIVOS LOGGED PREFERENCES:
                    _userPreferences.PutString("AccessToken", null);
                    _userPreferences.PutString("RefreshToken", null);
                    _userPreferences.PutString("ExpireIn", null);
                    _userPreferences.PutString("SsoId", null);
                    _userPreferences.PutString("SsoSource", null);
                    _userPreferences.PutString("Picture", null);
                    _userPreferences.PutString("Email", null);
                    _userPreferences.PutString("Name", null);
                    _userPreferences.PutString("UserLogin", null);
                    _userPreferences.PutString("UserPassword", null);
                    _userPreferences.PutString("UserUuid", null);
                    _userPreferences.PutBool("StopUpdateHealthHistory", false);

                    //REMOVER INSCRICAO NAS NOTICIAS:
                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

                    // Step counting and local database cleanup run only on Android.
                    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                    {
                        // Any exception in this block is caught and ignored, so FinishApp below is
                        // still reached.
                        try
                        {
                            //Removendo contador de passos
                            var pedometerService = DependencyService.Get<IPedometer>();
                            pedometerService.StopService();

                            // This subscription is keyed to this page as subscriber.
                            MessagingCenter.Unsubscribe<Step>(this, "Step");


                            //LIMPANDO TODOS OS ARQUIVOS DE ANEXOS:
                            await App.Database.ClearAttachmentFileListAsync();
                            //LIMPANDO CONFIGURACAO DE CALCULO DE PASSOS:
                            await App.Database.DeleteConfigTableAsync();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    
                    //DEPENCENCY PARA FECHAR O APP
                    DependencyService.Get<IBackButtonPressed>().FinishApp();
                }
            });
            return true;           
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this check ignores that second call.
            if (e.SelectedItem != null)
            {
                var vm = BindingContext as CalendarPageViewModel;

                if (vm != null)
                {
                    // A selected item that is not a ServiceScheduled reaches NavigateToDetailPage
                    // as null.
                    var serviceScheduled = ((ListView)sender).SelectedItem as Service.APIObjects.ServiceScheduled;
                    vm.NavigateToDetailPage(serviceScheduled);
                    ((ListView)sender).SelectedItem = null;
                }

                ((ListView)sender).SelectedItem = null;
            }
        }

        async void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var vm = BindingContext as CalendarPageViewModel;
            // More data is fetched only when the server has more pages and the row coming into
            // view is the last one already loaded.
            if (vm.HasMorePage && vm.ServicesScheduled.LastOrDefault() == (e.Item as Service.APIObjects.ServiceScheduled))
            {
                if(!vm.IsDayView)
                {
                    // The post-increment requests the current page and then advances it. With
                    // CurrentPage 2, page 2 is loaded and CurrentPage becomes 3.
                    await vm.LoadDataAsync(vm.CurrentPage++, true);
                }
                else
                {
                    // In day view, the selected CalendarDate is passed as well, so paging stays
                    // within that date.
                    await vm.LoadDataAsync(vm.CurrentPage++, true, vm.CalendarDate);
                }
            }
        }

        public void Destroy() 
        {
            // Detaches both list handlers, so no list event reaches this page once Prism destroys
            // it.
            listViewServices.ItemAppearing -= ListView_ItemAppearing;
            listViewServices.ItemSelected -= ListView_ItemSelected;
        }
    }

}
