/*
 * A ContentView whose layout comes entirely from its XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThreeDotsComponent : ContentView
    {
        public ThreeDotsComponent()
        {
            InitializeComponent();
        }
    }
}
