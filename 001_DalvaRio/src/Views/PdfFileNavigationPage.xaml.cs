/*
 * Shows a folder list for browsing archives with the navigation bar hidden, the status bar
 * recoloured, and the header padded below the iOS safe-area top. A tapped TypeOfArchive row is
 * passed to the bound PdfFileNavigationPageViewModel's NavigatingFolders. Prism calls Destroy to
 * unhook the list handler.
 */
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
	public partial class PdfFileNavigationPage : ContentPage, Prism.Navigation.IDestructible
    {
		public PdfFileNavigationPage()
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
			// SafeAreaInsets is an iOS-specific call, so the header padding is applied only on
			// iOS.
			var safeInsets = On<iOS>().SafeAreaInsets();
					header.Padding = new Thickness(0, safeInsets.Top, 0, 0);
			}

		}

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
				var viewModel = e.SelectedItem as TypeOfArchive;
				var prismViewModel = BindingContext as PdfFileNavigationPageViewModel;
				if (viewModel != null && prismViewModel != null)
                {
					prismViewModel.NavigatingFolders(viewModel);
				}
			    (sender as ListView).SelectedItem = null;
            }
        }

		public void Destroy()
		{
			// Detaching the handler leaves the list holding no delegate to this page once Prism
			// destroys it.
			_listView.ItemSelected -= Handle_ItemSelected;
		}
	}
}
