/*
 * Asks the account service to send password-recovery instructions to an entered email. TapSend
 * checks connectivity and the email format first, then obtains an access token, then calls
 * RecoveryAccount with the trimmed address and a pt_BR locale. Success shows a toast and returns
 * to the previous page. Service errors and exceptions are shown as alerts.
 */
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIResponseBase;
using DalvaRio.Utils;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ForgotPasswordPageViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;

        #region Parameters
        /// <summary>
        /// Transparent bar and title with a gray back button give the page a header-less look.
        /// </summary>
        Color _navigationBarColor = Color.Transparent;
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }

        Color _backButtonColor = Color.Gray;
        public Color BackButtonColor
        {
            get { return _backButtonColor; }
            set { SetProperty(ref _backButtonColor, value); }
        }

        Color _titleColor = Color.Transparent;
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }
        #endregion

        string _email;
        /// <summary>
        /// A black hex color string exposed through IsValidEmail.
        /// </summary>
        string _isValidEmail = "#000000";
        
        public ForgotPasswordPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

        }

        public ICommand TapSend => new Command(async () =>
        {

            // Without a connection only the connection alert is shown and no request is made.
            if (InternetInfo.HasInternet())
            {
                try
                {
                    // A null Email throws on Trim and lands in the catch, which shows the
                    // exception message.
                    if (ValidationHelper.EmailIsValid(Email.Trim()))
                    {
                        UserDialogs.Instance.ShowLoading("");

                        AccessTokenResponse tokenResponse = await APIHelper.GetAccessToken("my-mobile-passport-forgetpassword");

                        //Envia o comando de recuperar mensagem
                        if (tokenResponse.Error == null)
                        {
                            // Called only when the token request returned no error; a token error
                            // ends without a message, and the finally block hides the loading
                            // dialog.
                            LoginResponse loginResponse = await DalvaRio.Service.UserServices.RecoveryAccount(new RecoveryAccount()
                            {
                                Email = Email.Trim(),
                                Locale = "pt_BR"
                            }, tokenResponse.Response);


                            // Success needs both no transport error and an empty error description
                            // in the response body.
                            if (loginResponse.Error == null && string.IsNullOrEmpty(loginResponse.Response.ErrorDescription))
                            {
                                UserDialogs.Instance.Toast("As instruções para recuperação de senha foram encaminhadas para o e-mail informado.");
                                await _navigationService.GoBackAsync();
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync(loginResponse.Response.ErrorDescription);
                            }
                        }
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("É necessário informar um e-mail válido para continuar.");
                    }
                }
                catch (Exception ex)
                {
                    await UserDialogs.Instance.AlertAsync(ex.Message);
                }
                finally
                {
                    // Runs on every path, including the invalid-email path where no loading dialog
                    // was shown.
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
            {
                InternetInfo.DisplayAlertCheckYourConnection();
            }
        });

        public ICommand TapBack => new Command(async () => 
        {
            await _navigationService.GoBackAsync();
        });

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public string IsValidEmail
        {
            get { return _isValidEmail; }
            set { SetProperty(ref _isValidEmail, value); }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
    }
}
