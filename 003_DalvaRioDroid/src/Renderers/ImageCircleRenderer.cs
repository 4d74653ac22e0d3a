/*
 * Replaces every Image renderer so images draw clipped to a centered circle with a white outline.
 * DrawChild clips the canvas, draws the child, restores the canvas, then strokes the border; on
 * any exception it draws the child unclipped instead. Before API 18 the view uses a software layer
 * so path clipping works.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DalvaRio.Droid.Renderers;
using Android.Graphics;
using Android.Content;
using Java.Lang;
using Android.OS;
using Android.Runtime;
using Android.Views;

[assembly: ExportRenderer(typeof(Image), typeof(ImageCircleRenderer))]
namespace DalvaRio.Droid.Renderers
{
    public class ImageCircleRenderer : ImageRenderer
    {
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public ImageCircleRenderer(Context context) : base(context)
        {

        }
        public ImageCircleRenderer(Context context, System.IntPtr handle, JniHandleOwnership transfer) : base(context)
        {
        }

        protected override bool DrawChild(Canvas canvas, global::Android.Views.View child, long drawingTime)
        {
            try
            {
                var minLength = System.Math.Min(Width, Height);
                var radius = minLength / 2;
                var strokeWidth = 10;
                // Example: a 200 by 100 view gives minLength 100 and radius 50, then 45 after
                // subtracting 10 / 2; all values are integers, so odd sizes round down.
                radius -= strokeWidth / 2;
                
                Path path = new Path();
                path.AddCircle(Width / 2, Height / 2, radius, Path.Direction.Ccw);
                // Save and Restore limit the clip to the child draw, so the border stroke is not
                // clipped.
                canvas.Save();
                canvas.ClipPath(path);
                var result = base.DrawChild(canvas, child, drawingTime);
                canvas.Restore();
                
                //Borda
                path = new Path();                
                path.AddCircle(Width / 2, Height / 2, radius, Path.Direction.Ccw);
                var paint = new Paint();
                paint.AntiAlias = true;
                // The 5-pixel stroke is centered on the radius, so it spans 2.5 pixels on either
                // side of the clip edge.
                paint.StrokeWidth = 5;                
                paint.SetStyle(Paint.Style.Stroke);
                paint.Color = Android.Graphics.Color.White;
                canvas.DrawPath(path, paint);
                paint.Dispose();
                path.Dispose();
                return result;
            }
            catch (System.Exception)
            {}

            return base.DrawChild(canvas, child, drawingTime);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null && Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                this.SetLayerType(Android.Views.LayerType.Software, null);
        }
    }

}
