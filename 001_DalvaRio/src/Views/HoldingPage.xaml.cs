/*
 * Navigation page whose layout comes from XAML compiled ahead of time; the constructor only loads
 * it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoldingPage : NavigationPage
    {
        public HoldingPage()
        {
            InitializeComponent();
        }
    }
}
