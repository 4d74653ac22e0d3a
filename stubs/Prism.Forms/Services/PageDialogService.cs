// Stands in for Prism.Services.IPageDialogService (Prism.Forms): alerts and action sheets shown by the current page.
using System;
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Services
{
    /// <summary>
    /// This stub's interface has only these three calls; Prism's also shows action sheets built
    /// from IActionSheetButton items.
    /// </summary>
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    /// <summary>Shows the dialogs through the Forms dialogs of the page on top, so the platform answers them.</summary>
    public class PageDialogService : IPageDialogService
    {
        private static Page GetPage()
        {
            Page page = PageUtilities.GetTopPage();
            if (page == null)
            {
                throw new InvalidOperationException("there is no page to show a dialog on");
            }
            return page;
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return PageUtilities.RunOnMainThreadAsync(() => GetPage().DisplayAlert(title, message, acceptButton, cancelButton));
        }

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return PageUtilities.RunOnMainThreadAsync(() => GetPage().DisplayAlert(title, message, cancelButton));
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return PageUtilities.RunOnMainThreadAsync(() => GetPage().DisplayActionSheet(title, cancelButton, destroyButton, otherButtons));
        }
    }
}
