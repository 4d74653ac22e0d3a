using Xamarin.Forms;

namespace DalvaRio.Views
{
    /// <summary>
    /// A plain navigation container registered for navigation; the pages navigated into it are
    /// pushed onto its stack.
    /// </summary>
    public class SNavigationPage : NavigationPage
    {
        public SNavigationPage()
        {
        }
    }
}
