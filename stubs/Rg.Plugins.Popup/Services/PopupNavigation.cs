// Stands in for Rg.Plugins.Popup.Services (Rg.Plugins.Popup): PopupNavigation.Instance and its popup stack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The popups shown, bottom first; the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        private static IPopupNavigation _instance;

        /// <summary>The popup stack; replaceable (tests may set their own).</summary>
        public static IPopupNavigation Instance
        {
            get => _instance ?? (_instance = new PopupNavigationImpl());
            set => _instance = value;
        }
    }

    /// <summary>
    /// Keeps the popups in a stack above the app's pages. A pushed popup joins the app (its Parent is
    /// Application.Current, so app resources apply) and gets OnAppearing; a popped one gets OnDisappearing.
    /// Changes happen on the UI thread; the screen reads <see cref="PopupStack"/> to show the top popup.
    /// </summary>
    public class PopupNavigationImpl : IPopupNavigation
    {
        private readonly object _lock = new object();
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>Raised after a popup was pushed or popped.</summary>
        public event EventHandler StackChanged;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_lock)
                {
                    return _stack.ToArray();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return OnMainThread(() =>
            {
                lock (_lock)
                {
                    if (_stack.Contains(page))
                    {
                        throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    }
                    _stack.Add(page);
                }
                if (page.Parent == null)
                {
                    page.Parent = Application.Current;
                }
                page.SendAppearing();
                StackChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>Removes the top popup; does nothing when none shows (it may be called again from inside the popup).</summary>
        public Task PopAsync(bool animate = true)
        {
            return OnMainThread(() =>
            {
                PopupPage page;
                lock (_lock)
                {
                    if (_stack.Count == 0)
                    {
                        return;
                    }
                    page = _stack[_stack.Count - 1];
                    _stack.RemoveAt(_stack.Count - 1);
                }
                Remove(page);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return OnMainThread(() =>
            {
                List<PopupPage> pages;
                lock (_lock)
                {
                    pages = new List<PopupPage>(_stack);
                    _stack.Clear();
                }
                for (int i = pages.Count - 1; i >= 0; i--)
                {
                    Remove(pages[i]);
                }
            });
        }

        private void Remove(PopupPage page)
        {
            page.SendDisappearing();
            if (page.Parent == Application.Current)
            {
                page.Parent = null;
            }
            StackChanged?.Invoke(this, EventArgs.Empty);
        }

        private static Task OnMainThread(Action action)
        {
            bool invokeRequired;
            try
            {
                invokeRequired = Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                invokeRequired = false;
            }
            if (!invokeRequired)
            {
                action();
                return Task.CompletedTask;
            }
            return Device.InvokeOnMainThreadAsync(action);
        }
    }
}
