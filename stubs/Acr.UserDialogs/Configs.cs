// Stands in for the Acr.UserDialogs config classes (AlertConfig, ConfirmConfig, ActionSheetConfig, ActionSheetOption).
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;
    }

    public class ConfirmConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public string CancelText { get; set; } = DefaultCancelText;
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string icon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = icon;
        }

        public string Text { get; set; }

        public Action Action { get; set; }

        public string ItemIcon { get; set; }
    }

    /// <summary>
    /// The library's ActionSheetConfig also has a destructive option (SetDestructive); this stub
    /// has none, so only the title, the options and the cancel option reach the sheet.
    /// </summary>
    public class ActionSheetConfig
    {
        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetOption Cancel { get; set; }

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new ActionSheetOption(text ?? DefaultCancelText, action, icon);
            return this;
        }
    }
}
