/*
 * Code-behind for a XAML header control whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageHeaderBar
    {
        public MainPageHeaderBar()
        {
            // Builds the children declared in the XAML, without which the control stays empty.
            InitializeComponent();
        }
    }
}
