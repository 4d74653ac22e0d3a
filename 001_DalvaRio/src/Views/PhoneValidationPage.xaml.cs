/*
 * Code-behind for a page that cannot be left by navigating back. The navigation bar's back button
 * is hidden, and on iOS the view model's top padding is widened by the device's safe-area inset. A
 * hardware back press opens a confirmation dialog instead of navigating. If the user confirms, the
 * page clears the in-memory session and stored credentials, stops Android step tracking and local
 * data, then closes the app.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using DalvaRio.Service.Infra;
using System;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneValidationPage : ContentPage
    {
        public PhoneValidationPage()
        {
            InitializeComponent();
            // The navigation bar's back button is hidden, so the hardware back press handled below
            // is the only way back.
            NavigationPage.SetHasBackButton(this, false);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                Thickness devicePadding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());
                ViewModels.PhoneValidationPageViewModel mod = this.BindingContext as ViewModels.PhoneValidationPageViewModel;
                if (mod != null)
                {
                    // The fixed 30 margin is added to the inset: a 44 inset gives a top of 74.
                    // This is skipped when the BindingContext is another type.
                    mod.CustomTopPadding = new Thickness(30, 30 + devicePadding.Top, 30, 30);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ConfirmConfig confirmConfig = new ConfirmConfig()
            {
                Title = "Deseja fechar o MySaúde?",
                Message = "Você realmente deseja fechar o MySaúde?",
                OkText = "Ok",
                CancelText = "Cancelar"
            };
            // The continuation is not awaited, so the method returns before the user answers. On
            // Cancel it does nothing.
            UserDialogs.Instance.ConfirmAsync(confirmConfig).ContinueWith(async task =>
            {
                if (task.Result)
                {
                    // Clears the static session fields before the stored copies.
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;

                    var userPrefs = DependencyService.Get<IUserPreferences>();
                    // Stored values are overwritten with null rather than removed. The
                    // health-history flag is reset to false.
                    userPrefs.PutString("UPDATEFCMMSGISACTIVE", null);
                    userPrefs.PutString("AccessToken", null);
                    userPrefs.PutString("RefreshToken", null);
                    userPrefs.PutString("ExpireIn", null);
                    userPrefs.PutString("SsoId", null);
                    userPrefs.PutString("SsoSource", null);
                    userPrefs.PutString("Picture", null);
                    userPrefs.PutString("Email", null);
                    userPrefs.PutString("Name", null);
                    userPrefs.PutString("UserLogin", null);
                    userPrefs.PutString("UserPassword", null);
                    userPrefs.PutString("UserUuid", null);
                    userPrefs.PutBool("StopUpdateHealthHistory", false);

                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Failures in stopping the service or clearing the database are swallowed,
                        // so the app still closes.
                        try
                        {
                            DependencyService.Get<IPedometer>().StopService();

                            MessagingCenter.Unsubscribe<Models.Step>(this, "Step");

                            await App.Database.ClearAttachmentFileListAsync();
                            await App.Database.DeleteConfigTableAsync();

                        }
                        catch (Exception)
                        {

                        }
                    }
                    // The platform implementation performs the actual app exit.
                    var backButton = DependencyService.Get<IBackButtonPressed>() as IBackButtonPressed;
                    backButton.FinishApp();

                }
            });

            // Returning true marks the press as handled, so the page is never popped, whatever the
            // user chooses.
            return true;
        }
    }
}
