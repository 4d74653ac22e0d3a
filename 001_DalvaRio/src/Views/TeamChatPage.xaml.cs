/*
 * Code-behind whose constructor only loads the page's XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamChatPage : ContentPage
    {
        public TeamChatPage()
        {
            InitializeComponent();
        }
    }
}
