// Stands in for Acr.UserDialogs' platform implementation: the dialogs shown through the Forms page dialogs of the top page.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Alerts, confirms and action sheets go to Page.DisplayAlert / DisplayActionSheet of Application.Current's top
    /// page (on the UI thread), so the platform shows them and its answer comes back. With no page they are printed
    /// and answered at once (an alert is dismissed, a confirm is cancelled). Toasts, loading and progress go to
    /// <see cref="UserDialogs.Platform"/>.
    /// </summary>
    public class UserDialogsImpl : IUserDialogs
    {
        private readonly object _loadingLock = new object();
        private ProgressDialog _loading;

        private static UserDialogsPlatform Platform => UserDialogs.Platform;

        /// <summary>The top page: the last modal page or the main page, inside its NavigationPage.</summary>
        private static Page GetTopPage()
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
            {
                return null;
            }
            Page modal = page.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                page = modal;
            }
            while (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
            {
                page = navigationPage.CurrentPage;
            }
            return page;
        }

        /// <summary>Runs <paramref name="show"/> with the top page on the UI thread; <paramref name="headless"/> when there is no page.</summary>
        private static Task<T> OnTopPage<T>(Func<Page, Task<T>> show, Func<T> headless)
        {
            Func<Task<T>> run = () =>
            {
                Page page = GetTopPage();
                return page == null ? Task.FromResult(headless()) : show(page);
            };
            bool invokeRequired;
            try
            {
                invokeRequired = Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                invokeRequired = false;
            }
            return invokeRequired ? Device.InvokeOnMainThreadAsync(run) : run();
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            AlertAsync(message, title, okText);
            return new NoDismiss();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            return AlertAsync(new AlertConfig { Message = message, Title = title, OkText = okText ?? AlertConfig.DefaultOkText }, cancelToken);
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            return OnTopPage(
                async page =>
                {
                    await page.DisplayAlert(config.Title, config.Message, config.OkText ?? AlertConfig.DefaultOkText);
                    return true;
                },
                () =>
                {
                    Console.WriteLine("alert: " + Join(config.Title, config.Message));
                    return true;
                });
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return OnTopPage(
                // An empty cancel text shows no cancel button, as on Android: the dialog has only its OK.
                page => config.CancelText == string.Empty
                    ? page.DisplayAlert(config.Title, config.Message, config.OkText ?? ConfirmConfig.DefaultOkText).ContinueWith(t => true)
                    : page.DisplayAlert(config.Title, config.Message, config.OkText ?? ConfirmConfig.DefaultOkText, config.CancelText ?? ConfirmConfig.DefaultCancelText),
                () =>
                {
                    Console.WriteLine("confirm: " + Join(config.Title, config.Message) + " -> " + (config.CancelText ?? ConfirmConfig.DefaultCancelText));
                    return false;
                });
        }

        /// <summary>Shows the options and runs the chosen option's action (the cancel option's when cancelled).</summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            string cancelText = config.Cancel?.Text;
            string[] buttons = config.Options.Select(o => o.Text).ToArray();
            OnTopPage(
                page => page.DisplayActionSheet(config.Title, cancelText, null, buttons),
                () =>
                {
                    Console.WriteLine("action sheet: " + config.Title + " [" + string.Join(", ", buttons) + "] -> " + cancelText);
                    return null;
                }).ContinueWith(task =>
                {
                    string chosen = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
                    ActionSheetOption option = config.Options.FirstOrDefault(o => chosen != null && o.Text == chosen);
                    Action action = option != null ? option.Action : config.Cancel?.Action;
                    if (action == null)
                    {
                        return;
                    }
                    try
                    {
                        Device.BeginInvokeOnMainThread(action);
                    }
                    catch (InvalidOperationException)
                    {
                        action();
                    }
                }, TaskScheduler.Default);
            return new NoDismiss();
        }

        /// <summary>The chosen button's text; the cancel text when cancelled.</summary>
        public async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            string chosen = await OnTopPage(
                page => page.DisplayActionSheet(title, cancel, destructive, buttons),
                () =>
                {
                    Console.WriteLine("action sheet: " + title + " [" + string.Join(", ", buttons ?? new string[0]) + "] -> " + cancel);
                    return cancel;
                });
            return chosen ?? cancel;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Platform.ShowToast(title);
            return new NoDismiss();
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            lock (_loadingLock)
            {
                if (_loading == null)
                {
                    _loading = new ProgressDialog(Platform, title, false, null, null);
                    _loading.Show();
                }
                else
                {
                    _loading.Title = title;
                }
            }
        }

        /// <summary>Hides the loading spinner; does nothing when none shows.</summary>
        public void HideLoading()
        {
            lock (_loadingLock)
            {
                _loading?.Hide();
                _loading = null;
            }
        }

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(Platform, title, true, onCancel, cancelText);
            if (show)
            {
                dialog.Show();
            }
            return dialog;
        }

        private static string Join(string title, string message)
        {
            return string.IsNullOrEmpty(title) ? message : title + ": " + message;
        }

        /// <summary>What Alert, ActionSheet and Toast return: their dialogs close by themselves.</summary>
        private sealed class NoDismiss : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
