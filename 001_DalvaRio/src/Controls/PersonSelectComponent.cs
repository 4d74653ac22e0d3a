/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonSelectComponent : ContentView
    {
        public PersonSelectComponent()
        {
            // Builds the XAML-declared content, so it must run before any child element is used.
            InitializeComponent();
        }
    }
}
