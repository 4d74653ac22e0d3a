/*
 * Lets the user pick any image through a GET_CONTENT chooser and returns it as a normalized
 * ImageSource plus a name. SelectImage stores the delegate and registers ImageChooserCallback with
 * MainActivity before starting the chooser with request code 0; the callback acts only on an Ok
 * result.
 */
using Android.Content;
using Android.Provider;
using DrabeTo.Android.Framework.Helpers;
using DalvaRio.Droid;
using DalvaRio.Infra;

namespace DrabeTo.Android.Framework.Services
{
    public class GalleryImageService : IGalleryImageService
    {
        // Fields
        ImageSelected _imageSelected;

        // Methods
        public void SelectImage(ImageSelected imageSelected)
        {
            var mainActivity = (MainActivity)Xamarin.Forms.Forms.Context;
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            _imageSelected = imageSelected;
            mainActivity.ConfigureActivityResultCallback(ImageChooserCallback);
            ((global::Android.App.Activity)mainActivity).StartActivityForResult(Intent.CreateChooser(intent, string.Empty), 0);
        }

        void ImageChooserCallback(int requestCode, [global::Android.Runtime.GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            if (resultCode == global::Android.App.Result.Ok)
            {
                var file = data.Data;

                if (_imageSelected != null)
                {
                    Xamarin.Forms.ImageSource source = BitmapHelper.NormalizeBitmapToUpload(file, 2048000f);
                    var uriString = file.ToString();
                    var extension = System.IO.Path.GetExtension(uriString);
                    // The name is the content URI string; when Path.GetExtension finds no
                    // extension, as for a URI ending in a bare number, .png is appended.
                    _imageSelected.Invoke(new ImageSourceEventArgs(source, uriString + (string.IsNullOrEmpty(extension) ? ".png" : string.Empty)));
                }
            }
        }
    }
}
