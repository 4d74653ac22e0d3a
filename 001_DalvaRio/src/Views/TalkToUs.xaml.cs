/*
 * Xamarin.Forms page whose layout comes from compiled XAML, shown without a navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TalkToUs : ContentPage
    {
        public TalkToUs()
        {
            InitializeComponent();
            // Only takes effect when this page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
