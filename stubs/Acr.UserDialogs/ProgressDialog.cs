// Stands in for Acr.UserDialogs.IProgressDialog and its implementation: the loading spinner and the progress dialog.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }

        int PercentComplete { get; set; }

        bool IsShowing { get; }

        void Show();

        void Hide();
    }

    /// <summary>
    /// One overlay dialog. A loading spinner has no percentage; a progress dialog shows "Title N%" and, when it has
    /// a cancel action, can be cancelled by the platform (<see cref="UserDialogsPlatform.CancelProgress"/>).
    /// </summary>
    public class ProgressDialog : IProgressDialog
    {
        private readonly UserDialogsPlatform _platform;
        private readonly bool _isDeterministic;
        private readonly Action _onCancel;
        private string _title;
        private int _percentComplete;

        internal ProgressDialog(UserDialogsPlatform platform, string title, bool isDeterministic, Action onCancel, string cancelText)
        {
            _platform = platform;
            _title = title;
            _isDeterministic = isDeterministic;
            _onCancel = onCancel;
            CancelText = onCancel == null ? null : (cancelText ?? "Cancel");
        }

        /// <summary>The cancel button's text, or null when the dialog cannot be cancelled.</summary>
        public string CancelText { get; }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                Refresh();
            }
        }

        public int PercentComplete
        {
            get => _percentComplete;
            set
            {
                _percentComplete = Math.Max(0, Math.Min(100, value));
                Refresh();
            }
        }

        public bool IsShowing { get; private set; }

        /// <summary>What the overlay shows: the title, with the percentage for a progress dialog.</summary>
        public string Text
        {
            get
            {
                string title = _title ?? string.Empty;
                if (!_isDeterministic)
                {
                    return title;
                }
                return (title.Length == 0 ? string.Empty : title + " ") + _percentComplete + "%";
            }
        }

        public void Show()
        {
            IsShowing = true;
            _platform.Show(this);
        }

        public void Hide()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            _platform.Hide(this);
        }

        /// <summary>As the cancel button: closes the dialog and runs the cancel action. False when it has none.</summary>
        internal bool Cancel()
        {
            if (_onCancel == null || !IsShowing)
            {
                return false;
            }
            Hide();
            _onCancel();
            return true;
        }

        public void Dispose()
        {
            Hide();
        }

        private void Refresh()
        {
            if (IsShowing)
            {
                _platform.Changed();
            }
        }
    }
}
