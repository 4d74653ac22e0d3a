// Stands in for Android.Graphics Canvas/Paint/Path and Android.Graphics.Drawables (Mono.Android). Nothing on the
// stand-in screen is drawn natively; a Canvas made over a Bitmap draws into it with SkiaSharp.
using SkiaSharp;

namespace Android.Graphics
{
    [System.Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        LinearText = 64,
    }

    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new SKPaint();

        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
            Sk.IsAntialias = (flags & PaintFlags.AntiAlias) != 0;
        }

        internal PaintFlags Flags { get; }

        public bool AntiAlias
        {
            get => Sk.IsAntialias;
            set => Sk.IsAntialias = value;
        }

        public float StrokeWidth
        {
            get => Sk.StrokeWidth;
            set => Sk.StrokeWidth = value;
        }

        public Color Color
        {
            get => new Color(unchecked((int)(uint)Sk.Color));
            set => Sk.Color = new SKColor(unchecked((uint)value.ToArgb()));
        }

        public void SetStyle(Style style) => Sk.Style = style.Sk;

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style(SKPaintStyle.Fill);
            public static readonly Style Stroke = new Style(SKPaintStyle.Stroke);
            public static readonly Style FillAndStroke = new Style(SKPaintStyle.StrokeAndFill);

            internal readonly SKPaintStyle Sk;

            Style(SKPaintStyle style)
            {
                Sk = style;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Sk.Dispose();
            base.Dispose(disposing);
        }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();

        public void AddCircle(float x, float y, float radius, Direction dir)
            => Sk.AddCircle(x, y, radius, dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);

        public sealed class Direction : Java.Lang.Object
        {
            public static readonly Direction Cw = new Direction();
            public static readonly Direction Ccw = new Direction();

            Direction()
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Sk.Dispose();
            base.Dispose(disposing);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly SKCanvas sk;
        int saves = 1;

        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            sk = new SKCanvas(bitmap.Sk);
        }

        public int Save() => sk != null ? sk.Save() : saves++;

        public void Restore()
        {
            // Calls past the matching saves are ignored on both paths, where Android's Canvas
            // throws IllegalStateException on restore underflow.
            if (sk != null)
                sk.Restore();
            else if (saves > 1)
                saves--;
        }

        public bool ClipPath(Path path)
        {
            // This always returns true, while Android returns whether the resulting clip is
            // non-empty.
            sk?.ClipPath(path.Sk, SKClipOperation.Intersect, true);
            return true;
        }

        public void DrawPath(Path path, Paint paint) => sk?.DrawPath(path.Sk, paint.Sk);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable()
        {
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        internal Orientation GradientOrientation { get; }

        internal int[] Colors { get; private set; }

        public void SetColor(int argb) => Colors = new[] { argb, argb };

        public sealed class Orientation : Java.Lang.Object
        {
            public static readonly Orientation TopBottom = new Orientation();
            public static readonly Orientation BottomTop = new Orientation();
            public static readonly Orientation LeftRight = new Orientation();
            public static readonly Orientation RightLeft = new Orientation();

            Orientation()
            {
            }
        }
    }
}
