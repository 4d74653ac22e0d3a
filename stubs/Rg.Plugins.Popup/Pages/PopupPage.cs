// Stands in for Rg.Plugins.Popup.Pages.PopupPage (Rg.Plugins.Popup): a page shown above the current page by PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
