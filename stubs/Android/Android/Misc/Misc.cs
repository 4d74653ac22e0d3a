// Stands in for Android.Provider.MediaStore constants, Android.Media.ExifInterface (orientation read from the
// image file with SkiaSharp) and Android.Util.Log (printed as "log D/<tag>: <msg>") from Mono.Android.
using Android.Host;
using SkiaSharp;

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public sealed class Images
        {
            public static class ImageColumns
            {
                public const string Orientation = "orientation";
            }
        }
    }
}

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int orientation;

        public ExifInterface(string filename)
        {
            if (!System.IO.File.Exists(filename))
                throw new System.IO.FileNotFoundException(filename);
            orientation = Read(filename);
        }

        static int Read(string file)
        {
            using (var codec = SKCodec.Create(file))
                return codec == null || codec.EncodedOrigin == SKEncodedOrigin.TopLeft ? 0 : (int)codec.EncodedOrigin;
        }

        /// <summary>The EXIF orientation as degrees (MediaStore's orientation column).</summary>
        internal static int DegreesOf(string file)
        {
            switch ((Orientation)Read(file))
            {
                case Orientation.Rotate90: return 90;
                case Orientation.Rotate180: return 180;
                case Orientation.Rotate270: return 270;
                default: return 0;
            }
        }

        /// <summary>
        /// Only the orientation tag is read, and a top-left origin gives defaultValue, whereas
        /// Android's ExifInterface returns any tag's stored value, 1 for normal orientation.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue)
            => tag == TagOrientation && orientation != 0 ? orientation : defaultValue;
    }
}

namespace Android.Util
{
    public sealed class Log
    {
        public static int Debug(string tag, string msg)
        {
            AndroidHost.Print("log", "log D/" + tag + ": " + msg);
            // Always 0 here; Android's Log.d returns the number of bytes written.
            return 0;
        }
    }
}
