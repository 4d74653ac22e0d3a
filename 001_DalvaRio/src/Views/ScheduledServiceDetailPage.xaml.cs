/*
 * Loads the page's compiled XAML, hides the navigation bar, then asks the platform's IStatusBar
 * service for a fixed status bar color each time the page is built.
 */
using DalvaRio.Infra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduledServiceDetailPage : ContentPage
    {
        public ScheduledServiceDetailPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
        }
    }
}
