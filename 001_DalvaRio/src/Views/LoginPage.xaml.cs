/*
 * Content page that builds its XAML-defined layout and hides the navigation bar when hosted in a
 * NavigationPage.
 */
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
