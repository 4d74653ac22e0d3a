/*
 * Gives the Android entry a bare look on first attachment: no background drawable, so no
 * underline, and zero margins and padding on the native edit text and the renderer.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using DalvaRio.Droid;
using Xamarin.Forms.Platform.Android;

namespace DalvaRio.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // Runs only when no earlier element was attached.
            if (e.OldElement == null)
            {
                Control.Background = null; // remove border line
                ViewGroup.MarginLayoutParams layout = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layout.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = layout;
                Control.LayoutParameters = layout;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
