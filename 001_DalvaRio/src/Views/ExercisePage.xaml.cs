/*
 * Code-behind for an exercise page that restyles the navigation and status bars whenever it
 * appears and forwards search-entry edits and suggestion taps to its view model. Destroy, part of
 * Prism's IDestructible, unhooks both event handlers.
 */
using DalvaRio.Helpers;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExercisePage : ContentPage, IDestructible
    {
        public ExercisePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs in OnAppearing rather than the constructor, so the styling is reapplied each
            // time the user returns to this page.
            NavigationBarHelper.ExerciseNavigationStyle();

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#21b89b");
        }

        private void ActivitiesEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The as cast with the null-conditional call makes the handler do nothing when the
            // binding context is not an ExercisePageViewModel.
            var viewModel = BindingContext as ExercisePageViewModel;
            viewModel?.SearchActivitie();
        }

        private void Sugestion_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = BindingContext as ExercisePageViewModel;
            viewModel?.InsertValueOfActivitie(e.Item);
        }

        public void Destroy()
        {
            // After this, the entry and list view no longer call into this page.
            ExerciseType.TextChanged -= ActivitiesEntry_TextChanged;
            _listView.ItemTapped -= Sugestion_ItemTapped;
        }
    }
}
