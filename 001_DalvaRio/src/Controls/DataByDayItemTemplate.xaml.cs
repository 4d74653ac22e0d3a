/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataByDayItemTemplate : ContentView
    {
        public DataByDayItemTemplate()
        {
            // Loads the XAML-defined content; without it the view stays empty.
            InitializeComponent();
        }
    }
}
