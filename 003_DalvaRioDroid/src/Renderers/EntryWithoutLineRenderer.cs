/*
 * Gives every Entry a transparent background, a capitalize-words raw input type and white hint
 * text, applied whenever a native control exists.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;
using DalvaRio.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(EntryWithoutLineRenderer))]

namespace DalvaRio.Droid.Renderers
{
    public class EntryWithoutLineRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A transparent drawable replaces the native underline background.
                var gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent);
                Control.SetBackgroundDrawable(gd);
                // SetRawInputType replaces the input type with only the cap-words flag and leaves
                // the key listener unchanged.
                Control.SetRawInputType(InputTypes.TextFlagCapWords);
                Control.SetHintTextColor(ColorStateList.ValueOf(global::Android.Graphics.Color.White));
            }
        }
    }
}
