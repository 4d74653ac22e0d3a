/*
 * A Forms content view whose layout is built at build time from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageFooterBar : ContentView
    {
        public MainPageFooterBar()
        {
            // Creates the child views declared in the XAML; without this call the footer shows
            // nothing.
            InitializeComponent();
        }
    }
}
