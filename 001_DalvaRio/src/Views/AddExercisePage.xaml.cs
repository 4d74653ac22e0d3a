/*
 * Code-behind for an exercise-entry page: it hides the navigation bar and recolors the status bar
 * when built, pads the header and bottom button for iOS safe areas each time the page appears, and
 * passes search typing and suggestion taps to the view model found in BindingContext.
 */
using Prism.Mvvm;
using Prism.Navigation;
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvaRio.ViewModels;
using Prism.Commands;
using System;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddExercisePage : ContentPage,IDestructible
    {
        public AddExercisePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
           
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#58c9c9");

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.bottomButton.IsVisible = false;
                var safeAreInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // Top plus bottom padding equals the bottom inset; for an inset of 34 this gives 5
                // above and 29 below.
                this.bottomButton.Padding = new Thickness(0, 5, 0, safeAreInsets.Bottom-5);
                this.header.Padding = new Thickness(0, safeAreInsets.Top, 0, 0);
                this.bottomButton.IsVisible = true;


            }
        }
        void ActivitiesEntry_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // With no view model bound, the typed text triggers no search.
            var viewModel = BindingContext as AddExercisePageViewModel;
            if (viewModel != null)
            {
                   viewModel.SearchActivitie();
            }
        }

        void Sugestion_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var viewModel = BindingContext as AddExercisePageViewModel;
            if (viewModel != null)
            {
                viewModel.InsertValueOfActivitie(e.Item);
                // Suggestions close once a tapped item is inserted.
                viewModel.ThereAreSuggestions = false;
            }
        }


        /// <summary>
        /// Prism calls Destroy when the page is torn down; unhooking the handlers stops the
        /// controls from calling into the view model afterwards.
        /// </summary>
        public void Destroy()
        {
            entryDescription.TextChanged -= ActivitiesEntry_TextChanged;
            listOfExercises.ItemTapped -= Sugestion_ItemTapped;

        }


    }
}
