using System.IO;
using Xamarin.Forms;
using System.Diagnostics.CodeAnalysis;

using Android.Graphics;

namespace DalvaRio.Shared
{
    /// <summary>
    /// Downsamples JPEG or PNG byte data to exact target dimensions on Android.
    /// </summary>
    public static class ImageResizer
    {
        public static byte[] ResizeImage(byte[] imageData, int width, int height)
        {
            return ResizeImageAndroid(imageData, width, height);
        }

        /// <summary>
        /// Returns the largest power of two that keeps both halved sides above the request. For
        /// 4000x3000 with a 1000x750 request, 1500/2=750 is not above 750, so the result is 2.
        /// </summary>
        public static int CalculateInSampleSize(Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        public static byte[] ResizeImageAndroid(byte[] imageData, int width, int height)
        {
            // Load the bitmap
            Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
            // this will just load the size and type data into the options object from the data
            options.InJustDecodeBounds = true;

            // Only reads bounds so the sample size can be chosen before decoding the full bitmap.
            Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

            // now we set the sample size
            options.InSampleSize = CalculateInSampleSize(options, width, height);
            // now we set jsut decode to false so that the image object will returned
            options.InJustDecodeBounds = false;

            // these steps actually read the image and do the needed downsampling.
            using (Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options))
            {
                // The width and height are applied exactly, so the aspect ratio is kept only if
                // the caller passes proportional sizes.
                using (Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, width, height, false))
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, memStream);
                        return memStream.ToArray();
                    }
                }
            }
        }
    }
}
