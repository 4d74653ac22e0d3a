// Stands in for SkiaRate.RatingView (SkiaRate.Forms): a row of Count stars, the first Value of them filled with
// ColorOn (a part-filled star for the fraction), the rest outlined in grey.
// EnableTouchEvents is held (the app's stars are read-only).
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace SkiaRate
{
    /// <summary>
    /// Value is coerced into 0..Count, and a change to Value, Count or ColorOn invalidates the
    /// surface so OnRatingPaintSurface repaints. Each star gets a square cell as wide as the
    /// smaller of width/Count and the height. A part-filled star is drawn by clipping the filled
    /// path to the left fraction of its cell, so Value 2.5 fills two stars and half the third.
    /// Every star then gets its grey outline on top.
    /// </summary>
    public class RatingView : SKCanvasView
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(RatingView), 0d,
                coerceValue: (b, v) => Math.Max(0d, Math.Min((double)v, ((RatingView)b).Count)),
                propertyChanged: Redraw);

        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(RatingView), 5, propertyChanged: Redraw);

        public static readonly BindableProperty ColorOnProperty =
            BindableProperty.Create(nameof(ColorOn), typeof(Color), typeof(RatingView), Color.Gold, propertyChanged: Redraw);

        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(RatingView), true);

        public RatingView()
        {
            PaintSurface += OnRatingPaintSurface;
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public Color ColorOn
        {
            get { return (Color)GetValue(ColorOnProperty); }
            set { SetValue(ColorOnProperty, value); }
        }

        public bool EnableTouchEvents
        {
            get { return (bool)GetValue(EnableTouchEventsProperty); }
            set { SetValue(EnableTouchEventsProperty, value); }
        }

        private static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            ((RatingView)bindable).InvalidateSurface();
        }

        private void OnRatingPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            var count = Math.Max(0, Count);
            if (count == 0)
                return;
            var size = Math.Min(e.Info.Width / (float)count, e.Info.Height);
            if (size <= 0)
                return;
            using (var star = StarPath(size * 0.45f))
            using (var fill = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = ToSk(ColorOn) })
            using (var off = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = Math.Max(1, size / 20), Color = SKColors.LightGray })
            {
                for (var i = 0; i < count; i++)
                {
                    canvas.Save();
                    canvas.Translate(size * (i + 0.5f), e.Info.Height / 2f);
                    var filled = (float)Math.Max(0, Math.Min(1, Value - i));
                    if (filled > 0)
                    {
                        canvas.Save();
                        canvas.ClipRect(new SKRect(-size / 2, -size / 2, -size / 2 + size * filled, size / 2));
                        canvas.DrawPath(star, fill);
                        canvas.Restore();
                    }
                    canvas.DrawPath(star, off);
                    canvas.Restore();
                }
            }
        }

        /// <summary>A five-pointed star of the given outer radius, centred on the origin.</summary>
        private static SKPath StarPath(float radius)
        {
            var path = new SKPath();
            for (var k = 0; k < 10; k++)
            {
                var r = k % 2 == 0 ? radius : radius * 0.4f;
                var angle = Math.PI / 5 * k - Math.PI / 2;
                var p = new SKPoint((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
                if (k == 0)
                    path.MoveTo(p);
                else
                    path.LineTo(p);
            }
            path.Close();
            return path;
        }

        private static SKColor ToSk(Color c)
        {
            return new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
        }
    }
}
