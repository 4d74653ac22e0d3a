/*
 * Prepares an image URI for upload as a Forms ImageSource. NormalizeBitmapToUpload reads the
 * stream into bytes and, when their count exceeds size, has ImageResizer shrink the image by the
 * ratio of size to byte count. It then decodes the result and finds the original's rotation
 * through a temporary file on external storage, first from MediaStore and else from EXIF. It
 * rotates the bitmap with RotateImage when needed and re-encodes it as JPEG at quality 100.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Provider;
using Android.Util;
using Android.Database;
using Java.IO;
using Xamarin.Forms;
using DalvaRio.Shared;

namespace DrabeTo.Android.Framework.Helpers
{
    public static class BitmapHelper
    {
        /// <summary>
        /// Builds a new bitmap turned by angle degrees; CreateBitmap with a rotation matrix sizes
        /// the output to the rotated bounds, so 90 or 270 swaps width and height.
        /// </summary>
        static Bitmap RotateImage(Bitmap source, float angle)
        {
            var matrix = new Matrix();
            matrix.Reset();
            matrix.PostRotate(angle);
            return Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
        }

        public static ImageSource NormalizeBitmapToUpload(global::Android.Net.Uri uri, float size)
        {
            byte[] resizedImage;
            var stream = Xamarin.Forms.Forms.Context.ContentResolver.OpenInputStream(uri);
            ImageSource source = null;

            byte[] bitmapData;
            using (var ms = new MemoryStream())
            {
                // The stream is copied whole; resizedImage starts as the original bytes so the
                // later decode works when no resize happens.
                stream.CopyTo(ms);
                bitmapData = ms.ToArray();
                resizedImage = bitmapData;
            }

            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            Bitmap bitmap = BitmapFactory.DecodeByteArray(bitmapData, 0, bitmapData.Length, options);
            int width = 0;
            int height = 0;

            //if the picture is bigger than the passed size, its resized by the ImageResizer
            if (bitmapData.Length > size)
            {
                // size is a byte budget and both dimensions shrink by the same ratio: a
                // 4096000-byte 4000x3000 photo with size 2048000 gives 0.5, so 2000x1500.
                float toSize = size / bitmapData.Length;

                width = (int)(toSize * options.OutWidth);
                height = (int)(toSize * options.OutHeight);

                resizedImage = ImageResizer.ResizeImage(bitmapData, width, height);
                source = null;
                source = ImageSource.FromStream(() => new MemoryStream(resizedImage));
            }

            options.InJustDecodeBounds = false;
            bitmap = BitmapFactory.DecodeByteArray(resizedImage, 0, resizedImage.Length, options);

            // para rotacionar imagens q efetuamos o download e encontramos salva na memoria interna temporária
            var f = new Java.IO.File(global::Android.OS.Environment.ExternalStorageDirectory, Guid.NewGuid().ToString() + ".jpg");
            global::Android.Net.Uri realPath = global::Android.Net.Uri.FromFile(f);

            // An exception inside stops the rotation and the temp file removal but not the method;
            // the bitmap then goes on unrotated.
            try
            {
                f.CreateNewFile();
                System.IO.File.WriteAllBytes(f.Path, bitmapData);

                int orientation = 0;
                bool found = false;

                string[] projection = { MediaStore.Images.ImageColumns.Orientation };
                using (ICursor cursor = Forms.Context.ContentResolver.Query(realPath, projection, null, null, null))
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        orientation = cursor.GetInt(0);
                        found = true;
                    }
                }

                // When MediaStore has no row for the file, EXIF is read; tags other than the three
                // rotations leave orientation at 0.
                if (!found)
                {
                    var ei = new global::Android.Media.ExifInterface(realPath.Path);
                    var orientation_ = ei.GetAttributeInt(global::Android.Media.ExifInterface.TagOrientation, (int)global::Android.Media.Orientation.Undefined);
                    switch (orientation_)
                    {
                        case (int)global::Android.Media.Orientation.Rotate90:
                            orientation = 90;
                            break;
                        case (int)global::Android.Media.Orientation.Rotate180:
                            orientation = 180;
                            break;
                        case (int)global::Android.Media.Orientation.Rotate270:
                            orientation = 270;
                            break;
                    }
                }

                if (orientation != 0)
                {
                    bitmap = RotateImage(bitmap, orientation);
                }

                System.IO.File.Delete(f.Path);
            }
            catch (Exception)
            {
            }


            using (var ms = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                source = null;
                // The lambda runs each time the source is opened; MemoryStream.ToArray still
                // returns the bytes after the using block closes ms.
                source = ImageSource.FromStream(() => new MemoryStream(ms.ToArray()));
            }

            return source;
        }
    }
}
