/*
 * A Xamarin.Forms page with no navigation back arrow that, on iOS, pads its bottom button by the
 * safe-area inset and turns the hardware back button into a confirmed app exit. Once the user
 * confirms, a continuation clears the session fields on DalvaRioApplication and the stored login
 * values in user preferences, and removes the push-notification subscription. On Android it also
 * stops the pedometer service and clears local database tables. Finally it asks the platform
 * service to finish the app.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfUse : ContentPage
    {

        public TermsOfUse()
        {
            InitializeComponent();
            // Hides the navigation bar back arrow, so a back action only comes through
            // OnBackButtonPressed.
            NavigationPage.SetHasBackButton(this, false);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                Thickness safeInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

                // Keeps a fixed top padding of 5 and moves the bottom up by the safe-area inset
                // less 5; a 34-point inset gives a bottom padding of 29.
                bottomButton.Padding = new Thickness(0, 5, 0, safeInsets.Bottom - 5);

            }
        }

        protected override bool OnBackButtonPressed()
        {
            var confirmConfig = new ConfirmConfig
            {
                Title = "Deseja fechar o MySaúde?",
                Message = "Você realmente deseja fechar o MySaúde?",
                OkText = "Ok",
                CancelText = "Cancelar"
            };
            // The dialog is not awaited, so the method returns at once and this continuation runs
            // only after the dialog closes.
            UserDialogs.Instance.ConfirmAsync(confirmConfig).ContinueWith(async task =>
            {
                // The result is true only when Ok is chosen; on Cancel nothing is cleared and the
                // app keeps running.
                if (task.Result == true)
                {
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;

                    IUserPreferences userPreferences = DependencyService.Get<IUserPreferences>();

                    // Atualiza token FCM para exclusão.
                    userPreferences.PutString("UPDATEFCMMSGISACTIVE", null);

                    userPreferences.PutString("AccessToken", null);
                    userPreferences.PutString("RefreshToken", null);
                    userPreferences.PutString("ExpireIn", null);
                    userPreferences.PutString("SsoId", null);
                    userPreferences.PutString("SsoSource", null);
                    userPreferences.PutString("Picture", null);
                    userPreferences.PutString("Email", null);
                    userPreferences.PutString("Name", null);
                    userPreferences.PutString("UserLogin", null);
                    userPreferences.PutString("UserPassword", null);
                    userPreferences.PutString("UserUuid", null);
                    // This flag is reset to false rather than cleared with null.
                    userPreferences.PutBool("StopUpdateHealthHistory", false);


                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Exceptions from stopping the service or clearing the database are
                        // swallowed, so the app still finishes.
                        try
                        {
                            DependencyService.Get<IPedometer>().StopService();
                            MessagingCenter.Unsubscribe<Models.Step>(this, "Step");
                            await App.Database.ClearAttachmentFileListAsync();
                            await App.Database.DeleteConfigTableAsync();
                        }
                        catch (Exception) { }
                    }

                    //Finaliza a aplicação.
                    DependencyService.Get<IBackButtonPressed>().FinishApp();
                }
            });
            // Returning true marks the back press as handled, so the page stays open while the
            // dialog decides.
            return true;
        }

    }
}
