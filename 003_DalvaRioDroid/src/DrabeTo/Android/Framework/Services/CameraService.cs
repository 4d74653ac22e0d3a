/*
 * Takes a photo with the system camera and hands it back as an ImageSource. On Android 6.0 and
 * later, TakePicture first requests any missing camera and storage permissions. If camera and read
 * access are granted, it stores the callback, points the capture intent at a new GUID-named file
 * on external storage, and registers TakePictureCallback with MainActivity before starting the
 * chooser. MainActivity calls that callback once; it normalizes the saved file through
 * BitmapHelper and invokes the stored delegate.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using DrabeTo.Android.Framework.Helpers;
using Java.IO;
using DalvaRio.Droid;
using DalvaRio.Infra;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DrabeTo.Android.Framework.Services
{
    public class CameraService : ICameraService
    {
        // Fields
        PictureTaken pictureTaken;
        /// <summary>
        /// Target file of the pending capture, set by TakePicture and read by TakePictureCallback.
        /// </summary>
        global::Android.Net.Uri uriToSave;

        // Methods
        public async void TakePicture(PictureTaken pictureTaken)
        {
            var activity = Forms.Context as MainActivity;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M) //Android 6.0 (Marshmallow) or higher
                await Task.Run(() =>
                {
                    // Runs on a pool thread; each denied permission gets its own request, with the
                    // codes 101, 103 and 102 that MainActivity's startup chain also uses.
                    var hasCameraPermission = ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.Camera);
                    var hasWriteStoragePermission = ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.WriteExternalStorage);
                    var hasReadStoragePermission = ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.ReadExternalStorage);
                    if (hasCameraPermission == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.Camera }, 101);
                    }
                    if (hasWriteStoragePermission == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.WriteExternalStorage }, 103);
                    }
                    if (hasReadStoragePermission == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });

            // RequestPermissions does not wait for the user's answer, so these checks see the
            // state as it stood; write access is not checked here.
            var hasCameraPermissions = ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.Camera) == Permission.Granted;
            var hasGalleryPermissions = ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.ReadExternalStorage) == Permission.Granted;

            if (hasCameraPermissions && hasGalleryPermissions)
            {
                //record function 
                this.pictureTaken = pictureTaken;
                var mainActivity = Forms.Context as MainActivity;
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                global::Java.IO.File file = new global::Java.IO.File(global::Android.OS.Environment.ExternalStorageDirectory, Guid.NewGuid().ToString());
                uriToSave = global::Android.Net.Uri.FromFile(file);
                intent.PutExtra(MediaStore.ExtraOutput, uriToSave);
                // Registered before the activity starts so MainActivity's single callback slot
                // holds it when the result arrives.
                mainActivity.ConfigureActivityResultCallback(TakePictureCallback);
                mainActivity.StartActivityForResult(Intent.CreateChooser(intent, string.Empty), 1);
            }
        }

        void TakePictureCallback(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            if (resultCode == global::Android.App.Result.Ok)
            {
                var file = uriToSave;
                if (pictureTaken != null)
                {
                    // The image is read from uriToSave, not from data; 2048000 is the byte count
                    // above which BitmapHelper shrinks it.
                    ImageSource source = BitmapHelper.NormalizeBitmapToUpload(file, 2048000f);
                    var uriString = file.ToString();
                    var extension = System.IO.Path.GetExtension(uriString);
                    pictureTaken.Invoke(new PictureTakenEventArgs(source));
                }
            }
        }
    }
}
