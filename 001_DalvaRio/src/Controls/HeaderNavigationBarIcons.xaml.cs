/*
 * Code-behind for a XAML-defined control whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNavigationBarIcons
    {
        public HeaderNavigationBarIcons()
        {
            // Builds the child elements declared in the compiled XAML for this instance.
            InitializeComponent();
        }
    }
}
