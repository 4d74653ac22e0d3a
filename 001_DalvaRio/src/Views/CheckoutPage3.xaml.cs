/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML layout, then hides its
 * navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPage3 : ContentPage
    {
        public CheckoutPage3()
        {
            InitializeComponent();
            // The setting only takes effect when the page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
