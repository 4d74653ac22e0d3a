/*
 * Code-behind for another XAML-compiled content view that adds no behaviour beyond its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoneyInformationComponent : ContentView
    {
        public MoneyInformationComponent()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
