using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    /// <summary>
    /// One more answer row of the health-history form. The page reads the answer through the
    /// layout Grid, then StackLayout, then StackLayout, then CustomEntry, so that order is kept.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiseasAnswerControl : ContentView
    {
        public DiseasAnswerControl()
        {
            InitializeComponent();
        }
    }
}
