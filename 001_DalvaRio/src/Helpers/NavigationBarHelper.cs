using Xamarin.Forms;

namespace DalvaRio.Helpers
{
    /// <summary>
    /// HoldingPage takes its look from the dynamic resource "NavigationStyle"; each method points
    /// that key at one of the navigation styles of App.xaml, so the bar changes with the page.
    /// </summary>
    public static class NavigationBarHelper
    {
        public static void ExerciseNavigationStyle()
        {
            SetNavigationStyle("ExerciseNavigationStyle");
        }

        public static void HearRateNavigationStyle()
        {
            SetNavigationStyle("HearRateNavigationStyle");
        }

        public static void WeightNavigationStyle()
        {
            SetNavigationStyle("WeightNavigationStyle");
        }

        private static void SetNavigationStyle(string styleKey)
        {
            Application.Current.Resources["NavigationStyle"] = Application.Current.Resources[styleKey];
        }
    }
}
