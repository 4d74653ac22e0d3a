/*
 * Code-behind for a reusable view whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNavigationBar : ContentView
    {
        public HeaderNavigationBar()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
