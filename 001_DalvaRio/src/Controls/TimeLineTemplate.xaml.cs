/*
 * Reusable Xamarin.Forms view whose whole layout and content come from its XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeLineTemplate : ContentView
    {
        public TimeLineTemplate()
        {
            InitializeComponent();
        }
    }
}
