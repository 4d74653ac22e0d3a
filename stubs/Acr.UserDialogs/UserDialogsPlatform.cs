// Stands in for the platform side of Acr.UserDialogs: toasts and the loading/progress overlay, handed to whoever shows them.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The platform (the Android stand-in's screen) sets <see cref="OnToast"/> and <see cref="OnLoading"/>; until it
    /// does, toasts and the overlay are printed. Both may be called from any thread. The overlay state can also be
    /// read at any time (<see cref="LoadingText"/>, <see cref="CurrentProgress"/>).
    /// </summary>
    public sealed class UserDialogsPlatform
    {
        private readonly object _lock = new object();
        private readonly List<ProgressDialog> _shown = new List<ProgressDialog>();
        private string _lastText;

        /// <summary>Called with each toast's text.</summary>
        public Action<string> OnToast { get; set; }

        /// <summary>Called with the overlay's text when it appears or changes ("" when it has no title), and with null when it goes.</summary>
        public Action<string> OnLoading { get; set; }

        /// <summary>The overlay's text ("" when untitled), or null when no loading or progress dialog shows.</summary>
        public string LoadingText
        {
            get
            {
                lock (_lock)
                {
                    return _shown.Count == 0 ? null : _shown[_shown.Count - 1].Text;
                }
            }
        }

        /// <summary>The loading or progress dialog on top, or null.</summary>
        public IProgressDialog CurrentProgress
        {
            get
            {
                lock (_lock)
                {
                    return _shown.Count == 0 ? null : _shown[_shown.Count - 1];
                }
            }
        }

        /// <summary>Presses the cancel button of the dialog on top, when it has one. Returns whether it had one.</summary>
        public bool CancelProgress()
        {
            ProgressDialog top;
            lock (_lock)
            {
                top = _shown.Count == 0 ? null : _shown[_shown.Count - 1];
            }
            return top != null && top.Cancel();
        }

        internal void ShowToast(string text)
        {
            Action<string> onToast = OnToast;
            if (onToast != null)
            {
                onToast(text);
            }
            else
            {
                Console.WriteLine("toast: " + text);
            }
        }

        internal void Show(ProgressDialog dialog)
        {
            lock (_lock)
            {
                if (!_shown.Contains(dialog))
                {
                    _shown.Add(dialog);
                }
            }
            Changed();
        }

        internal void Hide(ProgressDialog dialog)
        {
            lock (_lock)
            {
                _shown.Remove(dialog);
            }
            Changed();
        }

        internal void Changed()
        {
            string text;
            lock (_lock)
            {
                text = _shown.Count == 0 ? null : _shown[_shown.Count - 1].Text;
                if (text == _lastText)
                {
                    return;
                }
                _lastText = text;
            }
            Action<string> onLoading = OnLoading;
            if (onLoading != null)
            {
                onLoading(text);
            }
            else
            {
                Console.WriteLine(text == null ? "loading: hidden" : "loading: " + text);
            }
        }
    }
}
