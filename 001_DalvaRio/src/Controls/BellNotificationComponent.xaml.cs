using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BellNotificationComponent : ContentView
    {
        public BellNotificationComponent()
        {
            // Lists the host's ListOfAnotations; each item's RemoveMessage gets the item itself.
            InitializeComponent();
        }
    }
}
