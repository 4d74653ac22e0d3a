/*
 * Decodes the image bytes to an Android Bitmap, scales it to exactly width by height, and returns
 * it re-encoded as JPEG at quality 100, whatever the input format was.
 */
using Android.Graphics;
using DalvaRio.Infra;

namespace DalvaRio.Droid.Services
{
    public class ImageResizer : IImageResizer
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            return ResizeImageAndroid(imageData, width, height);
        }

        public byte[] ResizeImageAndroid(byte[] imageData,float width, float height)
        {
            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            // The cast truncates the sizes (199.9 becomes 199), the aspect ratio is not kept, and
            // filter false means no smoothing.
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false);

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }            
        }
    }
}
