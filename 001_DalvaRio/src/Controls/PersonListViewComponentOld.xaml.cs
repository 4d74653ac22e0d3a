/*
 * Code-behind for a Xamarin.Forms content view whose layout is XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonListViewComponentOld : ContentView
    {
        public PersonListViewComponentOld()
        {
            // Builds the XAML-defined children; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
