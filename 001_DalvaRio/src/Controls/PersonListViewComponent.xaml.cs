/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from its XAML, which is
 * compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonListViewComponent : ContentView
    {
        public PersonListViewComponent()
        {
            // Builds the child elements defined in the XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
