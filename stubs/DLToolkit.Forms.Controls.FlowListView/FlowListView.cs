// Stands in for DLToolkit.Forms.Controls.FlowListView (DLToolkit.Forms.Controls.FlowListView): the list view the
// app readies at start. DalvaRio's pages show no FlowListView, so only its start-up call is needed.
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
