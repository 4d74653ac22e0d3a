// Stands in for Acr.UserDialogs.IUserDialogs (Acr.UserDialogs): the dialogs the app shows.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The library's interface also declares prompts, logins and date or time pickers; this stub
    /// declares none of them.
    /// </summary>
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        IDisposable ActionSheet(ActionSheetConfig config);

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None,
    }
}
