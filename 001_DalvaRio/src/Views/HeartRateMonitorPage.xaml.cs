/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout, then styles the navigation bar
 * and status bar when created.
 */
using DalvaRio.Helpers;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class HeartRateMonitorPage : ContentPage
    {
        public HeartRateMonitorPage()
        {
            InitializeComponent();

            NavigationBarHelper.HearRateNavigationStyle();
            // The status bar color goes as a hex string to the platform implementation of
            // IStatusBar that DependencyService resolves.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#ff9090");
        }
    }
}
