/*
 * A Xamarin.Forms content page whose whole interface comes from XAML compiled at build time.
 */
using DalvaRio.Helpers;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicalSchedulingPage : ContentPage
    {
        public ClinicalSchedulingPage()
        {
            // Builds the XAML-declared elements; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
