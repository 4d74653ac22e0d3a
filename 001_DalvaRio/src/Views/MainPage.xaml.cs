/*
 * Runs the app's main screen. It hides the navigation bar, tints the status bar, sets spacing on
 * two layout stacks by device type and orientation, and asks its view model to load data each time
 * the page appears. A display-change handler is attached in the constructor and detached in
 * OnDisappearing. Pressing back opens a confirm dialog instead of navigating. Confirming clears
 * the static session fields and stored preferences, and on Android also stops the step service,
 * clears local tables and closes the app.
 */
using System;
using Acr.UserDialogs;
using DalvaRio.Helpers;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using DalvaRio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			NavigationBarHelper.WeightNavigationStyle();
			var statusBar = DependencyService.Get<IStatusBar>();
			statusBar.ChangeStatusBarColor("#4399ef");
			// Tablet spacing is set only here, because the rotation handler below changes phones
			// only, so tablets keep 50 bottom padding and an 80 top margin.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				bntsStacks.Padding = new Thickness(0, 0, 0, 50);
				visaoStack.Margin = new Thickness(10, 80, 10, 0);
			}
			if (BindingContext is MainPageViewModel viewModel)
				await viewModel.LoadDataAsync();
		}

		void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
		{
			// On phones, rotation switches the spacing: landscape gets 10 bottom padding and a 35
			// top margin, portrait gets 0 and 5.
			if (Device.Idiom.Equals(TargetIdiom.Phone))
			{
				if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
				{
					bntsStacks.Padding = new Thickness(0, 0, 0, 10);
					visaoStack.Margin = new Thickness(10, 35, 10, 0);
				}
				else
				{
					bntsStacks.Padding = new Thickness(0);
					visaoStack.Margin = new Thickness(10, 5, 10, 0);
				}
			}
		}

		protected override bool OnBackButtonPressed()
		{
			var closeConfig = new ConfirmConfig
			{
				Title = "Deseja fechar o MySaúde?",
				Message = "Você realmente deseja fechar o MySaúde?",
				OkText = "Ok",
				CancelText = "Cancelar"
			};

			// The answer is handled in a continuation, so this method returns before the user
			// chooses.
			UserDialogs.Instance.ConfirmAsync(closeConfig)
				.ContinueWith(async task =>
				{
					if (task.Result)
					{
						DalvaRioApplication.AccessTokenToLogin = null;
						DalvaRioApplication.EHRInfo = null;
						DalvaRioApplication.LoginUserInfo = null;
						DalvaRioApplication.People = null;
						DalvaRioApplication.SubjectNamespace = null;
						// Each saved credential and profile key is overwritten with null so none
						// of the stored login values remain.
						var userPrefs = DependencyService.Get<IUserPreferences>();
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
							// Errors during this cleanup are ignored, so the code still reaches
							// FinishApp below.
							try
							{
								var pedometerService = DependencyService.Get<IPedometer>();
								pedometerService.StopService();
								MessagingCenter.Unsubscribe<Step>(this, "Step");
								await App.Database.ClearAttachmentFileListAsync();
								await App.Database.DeleteConfigTableAsync();
							}
							catch (Exception)
							{
							}
							var backButtonService = DependencyService.Get<IBackButtonPressed>();
							backButtonService.FinishApp();
						}
					}
				});
			// Returning true blocks the default back navigation whether or not the user confirms.
			return true;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<string>(this, "RefreshSteps");
			// Detaches the handler that the constructor attached.
			DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
		}
	}
}
