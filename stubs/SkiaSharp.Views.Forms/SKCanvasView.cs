// Stands in for SkiaSharp.Views.Forms.SKCanvasView (SkiaSharp.Views.Forms): a view whose content is drawn by its
// PaintSurface handlers on a raster SKSurface of the view's size. It draws when InvalidateSurface() is called
// and when the view gets a new size; the last drawing is kept as Snapshot.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        /// <summary>Pixels per device-independent unit of the screen; the Android stand-in may set it.</summary>
        public static double DisplayScale { get; set; } = 1d;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>The size (device-independent units) drawn at while a view has neither been laid out nor been
        /// given a width or height request; the Android stand-in may set it from its screen.</summary>
        public static Size DefaultSize { get; set; } = new Size(360, 200);

        /// <summary>The image the last drawing produced (null before the first one).</summary>
        public SKImage Snapshot { get; private set; }

        /// <summary>The view's size in pixels: its laid-out size, else its size requests, else DefaultSize.</summary>
        private SKSizeI PixelSize()
        {
            var w = Width > 0 ? Width : WidthRequest > 0 ? WidthRequest : DefaultSize.Width;
            var h = Height > 0 ? Height : HeightRequest > 0 ? HeightRequest : DefaultSize.Height;
            var scale = DisplayScale;
            return new SKSizeI((int)Math.Ceiling(Math.Max(0, w) * scale), (int)Math.Ceiling(Math.Max(0, h) * scale));
        }

        /// <summary>Draws the view again: a new surface of the view's size goes to OnPaintSurface and the handlers.</summary>
        public void InvalidateSurface()
        {
            var size = PixelSize();
            if (size.Width <= 0 || size.Height <= 0)
                return;
            var info = new SKImageInfo(size.Width, size.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                if (surface == null)
                    return;
                surface.Canvas.Clear(SKColors.Transparent);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                var old = Snapshot;
                Snapshot = surface.Snapshot();
                old?.Dispose();
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
