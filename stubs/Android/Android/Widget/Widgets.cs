// Stands in for Android.Widget TextView/EditText/Button and Toast, Android.Text.InputTypes and Android.Webkit
// WebView (Mono.Android). A shown toast is printed as "toast: <text>"; widgets only keep their properties.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Context and duration are ignored; Android uses the duration to choose how long the toast
        /// stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => AndroidHost.ShowToast(text);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Text { get; set; }

        public string Hint { get; set; }

        public InputTypes InputType { get; set; }

        internal int MaxLines { get; private set; } = int.MaxValue;

        internal ColorStateList HintTextColors { get; private set; }

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetRawInputType(InputTypes type) => InputType = type;

        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextFlagCapWords = 8192,
        TextFlagMultiLine = 131072,
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool AllowUniversalAccessFromFileURLs { get; set; }

        public bool JavaScriptEnabled { get; set; }
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        /// <summary>
        /// Only records the url; nothing is fetched or shown, whereas Android's WebView loads the
        /// page.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }
}
