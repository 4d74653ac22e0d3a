/*
 * Shows a PDF page with the navigation bar hidden, the status bar recoloured and, on iOS, the
 * header padded below the safe-area top. While the page is visible it listens for "UpdatePdf"
 * messages that carry a string. Each message adds a CustomWebView using that string as its Uri
 * inside stackOutside.
 */
using DalvaRio.Controls;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using System;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
	public partial class PdfViewPage : ContentPage
	{
		public PdfViewPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

			if (Device.RuntimePlatform == Device.iOS)
			{
			var safeInsets = On<iOS>().SafeAreaInsets();
					header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
			}

            // Each new message appends another web view, so two messages leave two views stacked
            // in stackOutside.
            MessagingCenter.Subscribe<string>(
                  this, "UpdatePdf", (sender) =>
                  {
                      stackOutside.Children.Add(new CustomWebView
                      {
                          Uri = sender,
                          HorizontalOptions = LayoutOptions.FillAndExpand,
                          VerticalOptions = LayoutOptions.FillAndExpand
                      });
                  });
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
            // Pairs with the subscription made in OnAppearing, so repeated appearances keep a
            // single active handler. Messages sent while the page is hidden are not received.
            MessagingCenter.Unsubscribe<string>(
                  this, "UpdatePdf"); 
		}
	}
}
