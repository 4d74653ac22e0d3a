// Stands in for Android.Graphics.Bitmap/BitmapFactory/Matrix (Mono.Android) with SkiaSharp doing the real
// decoding, scaling, rotating and JPEG/PNG encoding. Like BitmapFactory, decoding ignores EXIF orientation.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Sk { get; private set; }

        internal Bitmap(SKBitmap bitmap)
        {
            Sk = bitmap;
        }

        public int Width => Sk.Width;

        public int Height => Sk.Height;

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);
            public static readonly CompressFormat Webp = new CompressFormat(SKEncodedImageFormat.Webp);

            internal readonly SKEncodedImageFormat Format;

            CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = Sk.Encode(format.Format, quality))
            {
                if (data == null)
                    return false;
                data.SaveTo(stream);
                return true;
            }
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            // A new bitmap is always made, while Android can return src itself when the size is
            // unchanged.
            var scaled = src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight, src.Sk.ColorType, src.Sk.AlphaType),
                filter ? SKFilterQuality.Medium : SKFilterQuality.None);
            return new Bitmap(scaled);
        }

        /// <summary>The part (x, y, width, height) of source, transformed by m; the result is sized to the transformed bounds.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // There is no check that the region lies inside source, where Android throws
            // IllegalArgumentException. A new bitmap is always made, while Android may return
            // source itself for an identity matrix over the whole image.
            var matrix = m?.Sk ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            int w = Math.Max(1, (int)Math.Round(bounds.Width));
            int h = Math.Max(1, (int)Math.Round(bounds.Height));
            var result = new SKBitmap(new SKImageInfo(w, h, source.Sk.ColorType, source.Sk.AlphaType));
            using (var canvas = new SKCanvas(result))
            using (var paint = new SKPaint { FilterQuality = filter ? SKFilterQuality.Medium : SKFilterQuality.None, IsAntialias = filter })
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(ref matrix);
                canvas.DrawBitmap(source.Sk, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), paint);
            }
            return new Bitmap(result);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sk?.Dispose();
                Sk = null;
            }
            base.Dispose(disposing);
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        /// <summary>Null when the bytes are no image. InJustDecodeBounds fills only OutWidth/OutHeight;
        /// InSampleSize above 1 decodes at 1/n of the size (n rounded down to a power of two).</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length, false))
            using (var codec = SKCodec.Create(stream))
            {
                if (codec == null)
                {
                    if (opts != null)
                    {
                        opts.OutWidth = -1;
                        opts.OutHeight = -1;
                    }
                    return null;
                }
                var info = codec.Info;
                int sample = 1;
                if (opts != null && opts.InSampleSize > 1)
                    while (sample * 2 <= opts.InSampleSize)
                        sample *= 2;
                int width = Math.Max(1, info.Width / sample);
                int height = Math.Max(1, info.Height / sample);
                if (opts != null)
                {
                    opts.OutWidth = width;
                    opts.OutHeight = height;
                    if (opts.InJustDecodeBounds)
                        return null;
                }
                var full = SKBitmap.Decode(codec, new SKImageInfo(info.Width, info.Height, SKImageInfo.PlatformColorType, info.AlphaType == SKAlphaType.Opaque ? SKAlphaType.Opaque : SKAlphaType.Premul));
                if (full == null)
                    return null;
                if (sample == 1)
                    return new Bitmap(full);
                var sampled = full.Resize(new SKImageInfo(width, height, full.ColorType, full.AlphaType), SKFilterQuality.Medium);
                full.Dispose();
                return new Bitmap(sampled);
            }
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public void Reset() => Sk = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}
