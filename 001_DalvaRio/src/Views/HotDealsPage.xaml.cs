/*
 * Page showing a hot deals list that clears each selection at once, and unsubscribes its handler
 * when Prism destroys the page.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.Views
{
    public partial class HotDealsPage : ContentPage, IDestructible
    {
        public HotDealsPage()
        {
            InitializeComponent();
        }

        public void HotDeals_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection leaves no row highlighted, so the same item can be tapped
            // again.
            HotDealsList.SelectedItem = null;
        }

        public void Destroy()
        {
            HotDealsList.ItemSelected -= HotDeals_Selected;
        }
    }
}
