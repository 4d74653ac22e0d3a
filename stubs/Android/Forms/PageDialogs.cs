// Stands in for the page dialogs of Xamarin.Forms.Platform.Android (its PopupManager): the alerts, action sheets
// and prompts that pages raise through MessagingCenter (Page.AlertSignalName, ActionSheetSignalName,
// PromptSignalName) and the busy indicator (Page.BusySetSignalName). Each dialog stays open until the screen
// answers it (a button tapped, or back), which completes the page's DisplayAlert/DisplayActionSheet/DisplayPromptAsync.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class PageDialog
    {
        public string Kind;          // "alert", "action sheet", "prompt"
        public string Title;
        public string Message;
        public string Placeholder;   // prompt only
        public string Value;         // prompt only
        public int MaxLength = -1;   // prompt only
        public readonly List<string> Buttons = new List<string>();
        public Action<string> Answer; // called with the button's text (null: dismissed by back)

        public bool HasField => Kind == "prompt";
    }

    internal static class PageDialogs
    {
        static readonly object subscriber = new object();
        static bool subscribed;

        /// <summary>Open dialogs, the last one on top. Touched on the UI thread only.</summary>
        public static readonly List<PageDialog> Open = new List<PageDialog>();

        /// <summary>Pages whose IsBusy is set (the busy spinner shows while any is).</summary>
        public static readonly HashSet<Page> Busy = new HashSet<Page>();

        public static PageDialog Top => Open.Count == 0 ? null : Open[Open.Count - 1];

        public static void Subscribe()
        {
            if (subscribed)
                return;
            subscribed = true;
            Unsubscribe();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Add(Alert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Add(ActionSheet(args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, args) => Add(Prompt(args)));
            MessagingCenter.Subscribe<Page, bool>(subscriber, Page.BusySetSignalName, (page, busy) =>
            {
                if (busy)
                    Busy.Add(page);
                else
                    Busy.Remove(page);
            });
        }

        static void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            MessagingCenter.Unsubscribe<Page, bool>(subscriber, Page.BusySetSignalName);
        }

        /// <summary>Closes every dialog and forgets the subscription (Forms.Init subscribes again).</summary>
        public static void Reset()
        {
            Open.Clear();
            Busy.Clear();
            Unsubscribe();
            subscribed = false;
        }

        static void Add(PageDialog dialog)
        {
            Open.Add(dialog);
        }

        static PageDialog Alert(AlertArguments args)
        {
            var dialog = new PageDialog { Kind = "alert", Title = args.Title, Message = args.Message };
            // Android puts the negative button first and the positive one last.
            if (!string.IsNullOrEmpty(args.Cancel))
                dialog.Buttons.Add(args.Cancel);
            if (!string.IsNullOrEmpty(args.Accept))
                dialog.Buttons.Add(args.Accept);
            dialog.Answer = button =>
            {
                Open.Remove(dialog);
                args.SetResult(button != null && args.Accept != null && button == args.Accept);
            };
            return dialog;
        }

        static PageDialog ActionSheet(ActionSheetArguments args)
        {
            var dialog = new PageDialog { Kind = "action sheet", Title = args.Title };
            if (!string.IsNullOrEmpty(args.Destruction))
                dialog.Buttons.Add(args.Destruction);
            if (args.Buttons != null)
                dialog.Buttons.AddRange(args.Buttons.Where(b => b != null));
            if (!string.IsNullOrEmpty(args.Cancel))
                dialog.Buttons.Add(args.Cancel);
            dialog.Answer = button =>
            {
                Open.Remove(dialog);
                args.SetResult(button);
            };
            return dialog;
        }

        static PageDialog Prompt(PromptArguments args)
        {
            var dialog = new PageDialog
            {
                Kind = "prompt",
                Title = args.Title,
                Message = args.Message,
                Placeholder = args.Placeholder,
                Value = args.InitialValue ?? "",
                MaxLength = args.MaxLength,
            };
            if (!string.IsNullOrEmpty(args.Cancel))
                dialog.Buttons.Add(args.Cancel);
            if (!string.IsNullOrEmpty(args.Accept))
                dialog.Buttons.Add(args.Accept);
            dialog.Answer = button =>
            {
                Open.Remove(dialog);
                args.SetResult(button != null && button == args.Accept ? dialog.Value : null);
            };
            return dialog;
        }
    }
}
