/*
 * Both overrides only forward to the base ButtonRenderer, so this button draws and attaches
 * exactly like the stock Android one.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DalvaRio.Droid;
using Xamarin.Forms.Platform.Android;

namespace DalvaRio.Droid
{
    public class CircleButtonRenderer : ButtonRenderer
    {
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
        }
    }
}
