/*
 * Code-behind for a content view whose children come from its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNavigationChartPage : ContentView
    {
        public HeaderNavigationChartPage()
        {
            // Without this call the view renders empty.
            InitializeComponent();
        }
    }
}
