/*
 * A full-screen page that hides the navigation bar, keeps content in the iOS safe area and sets a
 * white status bar. It reloads its view model each time it appears, and asks for confirmation on
 * the back button before clearing session state and closing the app.
 */
using DalvaRio.Infra;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
namespace DalvaRio.Views
{
	public partial class CardPage : ContentPage
	{
		public CardPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			this.On<iOS>().SetUseSafeArea(true);
			DependencyService.Get<IStatusBar>().ChangeStatusBarColor("White");

		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// Data is loaded only when the binding context is a CardPageViewModel; any other
			// context shows the page without loading.
			if (this.BindingContext is CardPageViewModel viewModel)
			{
				// The screen is reset before the awaited load.
				viewModel.ResetScreen();
				await viewModel.LoadData();
			}
		}

		protected override bool OnBackButtonPressed()
		{
			var config = new Acr.UserDialogs.ConfirmConfig()
			{
				Title = "Deseja fechar o MySaúde?",
				Message = "Você realmente deseja fechar o MySaúde?",
				OkText = "Ok",
				CancelText = "Cancelar",

			};
			Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(config).ContinueWith(async (task) =>
			{
				// A cancelled dialog changes nothing, so the user stays on the page.
				if (task.Result is true)
				{

					// Clears the static session fields held on the application class.
					DalvaRioApplication.AccessTokenToLogin = null;
					DalvaRioApplication.EHRInfo = null;
					DalvaRioApplication.LoginUserInfo = null;
					DalvaRioApplication.People = null;
					DalvaRioApplication.SubjectNamespace = null;

					// Stored tokens, credentials and profile values are overwritten with null so
					// the next start has no saved login.
					var _userPreferences = DependencyService.Get<IUserPreferences>();

					_userPreferences.PutString("UPDATEFCMMSGISACTIVE", null);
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
					MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

					if (Device.RuntimePlatform == Device.Android)
					{
						// Failures while stopping the pedometer or clearing the database are
						// ignored, so the app is still closed below.
						try
						{
							DependencyService.Get<IPedometer>().StopService();
							MessagingCenter.Unsubscribe<DalvaRio.Models.Step>(this, "Step");
							await App.Database.ClearAttachmentFileListAsync();
							await App.Database.DeleteConfigTableAsync();

						}
						catch (Exception)
						{
						}

					}
					DependencyService.Get<IBackButtonPressed>().FinishApp();
				}
			});
			// Returning true suppresses the default back navigation whatever the user answers.
			return true;
		}

	}
}
