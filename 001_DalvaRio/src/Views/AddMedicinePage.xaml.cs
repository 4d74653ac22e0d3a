using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMedicinePage : ContentPage, IDestructible
    {
        public AddMedicinePage()
        {
            InitializeComponent();
            // The header control stands in for the navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#24b4a1");

            // BindingContext is set by Prism autowiring inside InitializeComponent.
            if (BindingContext is AddMedicinePageViewModel vm)
            {
                vm.ShowAlert = async (message) => await DisplayAlert("Alerta", message, "OK");
            }
        }

        /// <summary>
        /// Each typed change asks the view model for ANVISA suggestions; it searches from 3
        /// characters on and not while a tapped suggestion is being written.
        /// </summary>
        private void Medicine_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is AddMedicinePageViewModel vm)
            {
                vm.SearchMedicine();
            }
        }

        private void Medicine_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            medicinesList.SelectedItem = null;
            if (BindingContext is AddMedicinePageViewModel vm)
            {
                vm.InsertValueOfMedicine(e.Item);
            }
        }

        /// <summary>
        /// A manufacturer lists its presentations; a presentation decides the leaflet. Clearing
        /// the lists (index -1) changes nothing.
        /// </summary>
        private void Builders_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (buildersPicker.SelectedIndex >= 0 && BindingContext is AddMedicinePageViewModel vm)
            {
                vm.GetBuilders();
            }
        }

        private void Apresentations_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (apresentationsPicker.SelectedIndex >= 0 && BindingContext is AddMedicinePageViewModel vm)
            {
                vm.GetApresentations();
            }
        }

        public void Destroy()
        {
            // The handlers were attached in XAML.
            medicineEntry.TextChanged -= Medicine_TextChanged;
            medicinesList.ItemTapped -= Medicine_ItemTapped;
            buildersPicker.SelectedIndexChanged -= Builders_SelectedIndexChanged;
            apresentationsPicker.SelectedIndexChanged -= Apresentations_SelectedIndexChanged;
        }
    }
}
