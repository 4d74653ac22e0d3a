/*
 * Android renderer for CustomWebView: on each new element it lets scripts on file URLs read any
 * origin and opens the bundled pdf.js viewer with the control's Uri as its URL-encoded file
 * parameter.
 */
using DalvaRio.Controls;
using System.Net;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace DalvaRio.Droid
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Only a CustomWebView element works here, because any other element makes this
                // cast null.
                var customWebView = Element as CustomWebView;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                Control.LoadUrl($@"file:///android_asset/pdfjs/web/viewer.html?file=file://{WebUtility.UrlEncode(customWebView.Uri)}");
            }
        }
    }
}
