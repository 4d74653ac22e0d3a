/*
 * Code-behind for a page listing people: it styles the navigation and status bars on creation,
 * reloads the view model's list on each appearance, and passes list selections to the view model's
 * SelectedPerson command. Destroy detaches the list handlers.
 */
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DalvaRio.Views
{
	public partial class PersonEmergency : ContentPage, IDestructible
    {
        public PersonEmergency()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
			DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (Device.RuntimePlatform == "iOS") {
				// On iOS the top safe-area inset pads the header so it sits below the status bar.
				var insets = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
				header.Padding = new Thickness(0, insets.Top, 0, 0);
            }
			if (this.BindingContext is DalvaRio.ViewModels.PersonEmergencyViewModel viewModel)
			{
				// Each appearance starts from an empty collection before LoadData runs.
				viewModel.PersonEmergency.Clear();
				viewModel.LoadData();
			}
		}

		void ListViewPersonSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
			{
				var context = this.BindingContext as PersonEmergencyViewModel;
				if (context != null)
				{
					context.SelectedPerson.Execute(e.SelectedItem);
				}

				var lista = (sender as ListView);
				// Clearing the selection raises ItemSelected again with null, which the null check
				// skips, and lets the same row be picked again.
				lista.SelectedItem = null;
			}
		}

		private void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			// Don't retain a selection.
			(sender as ListView).SelectedItem = null;
		}

		public void Destroy() {
            // Prism calls Destroy when the page is torn down.
            _listView.ItemTapped -= Handle_ItemTapped;
			_listView.ItemSelected -= ListViewPersonSelected;
		}
	}
}
