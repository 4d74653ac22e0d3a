/*
 * Replaces the Android renderer of every Button; when a new element is attached, it gives the
 * native control a layer paint with the LinearText flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using static Android.Graphics.Drawables.GradientDrawable;
using Android.Views;
using Android.Graphics;
using Android.Content;
using DalvaRio.Droid.Renderers;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(Button), typeof(GradientButtonRenderer))]
namespace DalvaRio.Droid.Renderers
{
    /// <summary>
    /// Obsolete only marks the class for callers; the renderer still registers and runs through the
    /// assembly attribute.
    /// </summary>
    [Obsolete]
    public class GradientButtonRenderer : ButtonRenderer
    {
        Color StartColor { get; set; }
        Color EndColor { get; set; }
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Runs on each new element, including swaps, not only the first.
            if (e.NewElement != null)
            {
                Button btnLayout = e.NewElement as Button;

                GradientDrawable gradient = new GradientDrawable(Orientation.TopBottom,
                    new int[] { Color.FromRgba(255, 255, 255, 255).ToAndroid().ToArgb(), Color.FromRgba(70, 70, 70, 50).ToAndroid().ToArgb() });
                Paint paint = new Paint(PaintFlags.LinearText);
                Control.SetLayerPaint(paint);
            }
        }
    }
}
