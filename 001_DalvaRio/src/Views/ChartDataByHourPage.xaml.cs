/*
 * Shows a Xamarin.Forms page listing samples by hour and hands row taps to the view model's
 * GoNextPage command. It hides the navigation bar, pads the header below the iOS safe area, and
 * detaches its selection handler when Prism destroys the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Prism.Navigation;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartDataByHourPage : ContentPage, IDestructible
    {
        public ChartDataByHourPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void ListView_itemselected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, which this check
            // ignores.
            if (e.SelectedItem != null)
            {
                DataGenericSampleModel selected = e.SelectedItem as DataGenericSampleModel;
                if (selected != null)
                {
                    ChartDataByHourPageViewModel viewModel = this.BindingContext as ChartDataByHourPageViewModel;
                    if (viewModel != null)
                    {
                        // Selection is reset after the command runs so the same row can be tapped
                        // again.
                        viewModel.GoNextPage.Execute(selected);
                        (sender as ListView).SelectedItem = null;
                    }
                }
            }


           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "iOS")
            {
                // Only the top inset is applied, so the header clears the status bar or notch
                // while keeping zero side and bottom padding.
                Thickness safe = this.On<iOS>().SafeAreaInsets();
                header.Padding = new Thickness(0, safe.Top, 0, 0);
            }
        }

        public void Destroy()
        {
            // Called by Prism through IDestructible; after this, row selection no longer reaches
            // the view model.
            listViewItens.ItemSelected -= ListView_itemselected;
        }

    }
}
