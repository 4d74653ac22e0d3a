/*
 * Reusable view whose layout comes entirely from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiaryFooterBarControl : ContentView
    {
        public DiaryFooterBarControl()
        {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
