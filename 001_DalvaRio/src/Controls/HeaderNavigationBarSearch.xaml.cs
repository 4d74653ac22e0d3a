/*
 * A Xamarin.Forms content view whose layout is declared in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNavigationBarSearch : ContentView
    {
        public HeaderNavigationBarSearch()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
