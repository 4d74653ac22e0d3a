/*
 * Page that hides its navigation bar, sets the status bar color through a platform service and, on
 * iOS, pads its header by the safe-area top inset each time it appears. Selecting a list row runs
 * the view model's SelectedPerson command with that row, then clears the selection.
 */
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditPersons : ContentPage, IDestructible
	{
		public EditPersons ()
		{
			InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");

        }

        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeArea = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();

                this.header.Padding = new Thickness(0, safeArea.Top, 0, 0);
            }

            base.OnAppearing();
        }

        void ListViewPeopleSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises this event again with null, which this check skips;
            // clearing also lets the same row be selected again.
            if (e.SelectedItem != null)
            {
                if (BindingContext is EditPersonsViewModel viewModel)
                {
                    viewModel.SelectedPerson.Execute(e.SelectedItem);
                }

                ((ListView)sender).SelectedItem = null;
            }
        }

        public void Destroy()
        {
            // Called through Prism's IDestructible, this detaches the row handler from _listView.
            _listView.ItemSelected -= ListViewPeopleSelected;
        }
    }
}
