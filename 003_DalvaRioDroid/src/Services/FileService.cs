/*
 * Stores, reads, shows and deletes images kept in a per-type folder under an app folder inside the
 * public DCIM directory, and reports the external storage root path. Every public async method
 * repeats the same gate. On Android 6.0 (API 23) and later it first requests write and read
 * storage permission through the MainActivity taken from Forms.Context. It then reads both
 * permission states again and does its work only when both are granted; otherwise it does nothing,
 * or returns null or an empty string. Paths are built from the shared _albumRoot name, the
 * FileType name and the file name, and the root folder helper runs before the type folder helper.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.IO;
using DalvaRio.Infra;
using static DalvaRio.Utils.Enums;
using Xamarin.Forms;

namespace DalvaRio.Droid.Services
{
    public class FileService : IFileService
    {
        /// <summary>
        /// Folder name directly under the public DCIM directory; every path in this class is built
        /// from it, and DeleteAllFilesAsync removes the whole folder.
        /// </summary>
        private static string _albumRoot = "MySaude";
        /// <summary>
        /// Returns null when either permission is missing, storage is not readable, or the file
        /// does not exist; otherwise the image is built from the file's full contents. Example:
        /// fileName "a.jpg" with a FileType member X resolves to DCIM/MySaude/X/a.jpg, since the
        /// enum member's name is used as the folder name. Reading also creates the folders if they
        /// are missing.
        /// </summary>
        public async Task<ImageSource> GetImageAsync(string fileName, FileType fileType)
        {
            var activity = (Forms.Context as MainActivity);

            // Runtime permission requests only exist from API 23; older versions grant storage
            // permission at install time, so this block is skipped there.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                await Task.Run(() =>
                {
                    // The request codes 103 (write) and 102 (read) are shared by every method in this
                    // class.
                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.WriteExternalStorage }, 103);
                    }

                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });
            }

            // The states are read again here because the block above only asks for them; work goes
            // on only if both are Granted at this moment.
            var writeExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.WriteExternalStorage);
            var readExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.ReadExternalStorage);

            if (writeExternalStorage == Android.Content.PM.Permission.Granted &&
                readExternalStorage == Android.Content.PM.Permission.Granted)
            {
                var activityCurrent = (Forms.Context as MainActivity);


                // Both folder helpers return true unconditionally, so only the readability check
                // can stop this branch. Because && short-circuits, folders are created only on
                // readable storage, and the root helper runs before the type folder helper.
                if (IsExternalStorageReadable() && CheckAndCreateRootFolder() && CheckAndCreateFolder(fileType.ToString()))
                {
                    File Root = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim)
                        + File.Separator + _albumRoot + File.Separator + fileType.ToString() + File.Separator + fileName);
                    if (Root.Exists())
                    {


                        // The file is read into memory once; the stream factory wraps the same
                        // array in a new MemoryStream on every call, so Xamarin.Forms can load the
                        // source more than once without touching the file again.
                        byte[] fileBytes = System.IO.File.ReadAllBytes(Root.AbsolutePath);


                        var source = ImageSource.FromStream(() => new System.IO.MemoryStream(fileBytes));

                        return source;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes fileBytes to DCIM/MySaude/&lt;fileType&gt;/&lt;fileName&gt; only when no file
        /// with that name exists yet; an existing file is kept unchanged and the new bytes are
        /// dropped. Nothing is written, and no error is raised, when permissions are missing or
        /// storage is not writable.
        /// </summary>
        public async Task SaveImageAsync(byte[] fileBytes, string fileName, FileType fileType)
        {
            var activity = (Forms.Context as MainActivity);



            //Для версии выше андроэд 6, нужно првоерить разрешение
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                await Task.Run(() =>
                {
                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.WriteExternalStorage }, 103);
                    }

                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });
            }

            var writeExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                            Android.Manifest.Permission.WriteExternalStorage);
            var readExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.ReadExternalStorage);


            //Если разрешение получено, можно работать с SDCard
            if (writeExternalStorage == Android.Content.PM.Permission.Granted &&
                readExternalStorage == Android.Content.PM.Permission.Granted)
            {
                var activityCurrent = (Forms.Context as MainActivity);

                //Проверим, доступно ли хранилище для записи
                if (IsExternalStorageWritable() && CheckAndCreateRootFolder() && CheckAndCreateFolder(fileType.ToString()))
                {

                    File Root = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim)
                        + File.Separator + _albumRoot + File.Separator + fileType.ToString() + File.Separator + fileName);

                    // CreateNewFile returns false when the file already exists, which is what
                    // keeps a duplicate name from being overwritten.
                    var created = Root.CreateNewFile();
                    if (created)
                    {

                        // Writes through the .NET API to the same absolute path the Java File
                        // points at; the empty file created just above receives the full contents.
                        System.IO.File.WriteAllBytes(Root.AbsolutePath, fileBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Creates DCIM/MySaude with an empty .nomedia file only when the folder is missing, so
        /// media scanners skip its images. A folder that already exists is left as it is, even
        /// without .nomedia, and the result is always true.
        /// </summary>
        public bool CheckAndCreateRootFolder()
        {
            File Root = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim),
                _albumRoot);

            if (!Root.Exists())
            {
                //Create directory and nomedia file to hide images from all applications 
                Root.Mkdirs();
                File noMedia = new File(Root, ".nomedia");
                noMedia.CreateNewFile();
            }

            return true;
        }

        // Checks if the folder exists and creates it if needed
        public bool CheckAndCreateFolder(string folderName)
        {
            // Callers run CheckAndCreateRootFolder first: Mkdirs also creates any missing parent,
            // so calling this alone on a fresh device would create MySaude without its .nomedia
            // file. Always returns true.
            File folder = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim)
                        + File.Separator + _albumRoot + File.Separator + folderName);
            if (!folder.Exists())
            {
                folder.Mkdirs();
            }
            return true;
        }

        /// <summary>
        /// Only the plain MediaMounted state allows writing. A read-only mount returns false here.
        /// </summary>
        public bool IsExternalStorageWritable()
        {
            // The state is taken for the volume that holds DCIM, which is where every file of this
            // class lives.
            File dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim);
            String state = Android.OS.Environment.GetExternalStorageState(dir);

            if (Android.OS.Environment.MediaMounted.Equals(state))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reading needs only a mounted volume, so both the normal and the read-only mount states
        /// count; any other state, such as unmounted or removed, returns false.
        /// </summary>
        public bool IsExternalStorageReadable()
        {
            File dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim);
            String state = Android.OS.Environment.GetExternalStorageState(dir);

            if (Android.OS.Environment.MediaMounted.Equals(state) ||
                Android.OS.Environment.MediaMountedReadOnly.Equals(state))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens DCIM/MySaude/&lt;fileType&gt;/&lt;fileName&gt; in an image viewer chosen by the
        /// system. Unlike the other methods, fileType arrives as a string and is used as the folder
        /// name as is, so it must match the FileType member name used when saving. Nothing happens
        /// when permissions are missing, storage is unreadable or the file does not exist.
        /// </summary>
        public async Task OpenOnGalleryAsync(string fileName, string fileType)
        {
            var activity = (Forms.Context as MainActivity);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                await Task.Run(() =>
                {
                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.WriteExternalStorage }, 103);
                    }

                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });
            }

            var writeExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.WriteExternalStorage);
            var readExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.ReadExternalStorage);

            if (writeExternalStorage == Android.Content.PM.Permission.Granted &&
                readExternalStorage == Android.Content.PM.Permission.Granted)
            {
                var activityCurrent = (Forms.Context as MainActivity);


                if (IsExternalStorageReadable() && CheckAndCreateRootFolder() && CheckAndCreateFolder(fileType))
                {
                    File Root = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim)
                        + File.Separator + _albumRoot + File.Separator + fileType + File.Separator + fileName);
                    if (Root.Exists())
                    {

                        Intent intent = new Intent(Intent.ActionView);
                        //Utilizar FileProvider pois o Uri.FromFile não irá funcionar em API 24+
                        Android.Net.Uri contentUri = Build.VERSION.SdkInt >= BuildVersionCodes.N
                        ? FileProvider.GetUriForFile(activityCurrent, activityCurrent.PackageName + ".provider", Root)
                        : Android.Net.Uri.FromFile(Root);
                        intent.SetDataAndType(contentUri, "image/*");
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        // StartActivity is called on an Activity context, so no NewTask flag is
                        // needed.
                        activityCurrent.StartActivity(intent);

                    }
                }
            }
        }

        /// <summary>
        /// Deletes DCIM/MySaude with every type folder, image and the .nomedia file; the next save
        /// recreates the folders. It proceeds when storage is readable and the folder exists, and
        /// is a no-op otherwise.
        /// </summary>
        public async Task DeleteAllFilesAsync()
        {
            var activity = (Forms.Context as MainActivity);

            //Se a inforamção será escrita na raiz do SDCard, precisamos pedir permissão explícita, para versões acima do Status
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                await Task.Run(() =>
                {
                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.WriteExternalStorage }, 103);
                    }

                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });
            }

            //Verificando se permissão para leitura/escrita foi concedida
            var writeExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.WriteExternalStorage);
            var readExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.ReadExternalStorage);

            if (writeExternalStorage == Android.Content.PM.Permission.Granted &&
                readExternalStorage == Android.Content.PM.Permission.Granted)
            {
                var activityCurrent = (Forms.Context as MainActivity);

                if (IsExternalStorageReadable())
                {
                    File Root = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim)
                        + File.Separator + _albumRoot);
                    if (Root.Exists())
                    {
                        DeleteRecursive(Root);
                    }
                }
            }
        }

        /// <summary>
        /// Depth first: a directory's children are deleted before the directory itself, because
        /// java.io.File.Delete fails on a non-empty directory. ListFiles returns null when a
        /// directory cannot be listed, and then only the Delete below is tried. Example: MySaude
        /// holding X/a.jpg and .nomedia deletes a.jpg, then X, then .nomedia, and MySaude last;
        /// sibling order follows the listing.
        /// </summary>
        private static void DeleteRecursive(File file)
        {
            if (file.IsDirectory)
            {
                var children = file.ListFiles();
                if (children != null)
                {
                    foreach (var child in children)
                    {
                        DeleteRecursive(child);
                    }
                }
            }
            // The boolean result of Delete is not checked, so an entry that cannot be removed
            // stays and the walk goes on.
            file.Delete();
        }

        /// <summary>
        /// Returns the absolute path of the primary external storage root, not the DCIM app folder,
        /// when both permissions are granted and storage is readable; in every other case it
        /// returns an empty string, never null.
        /// </summary>
        public async Task<string> ReturnRootPath()
        {
            string rootpath = string.Empty;
            var activity = (Forms.Context as MainActivity);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                await Task.Run(() =>
                {
                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.WriteExternalStorage }, 103);
                    }

                    if (ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                        Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(activity,
                            new string[] { Android.Manifest.Permission.ReadExternalStorage }, 102);
                    }
                });
            }

            //Verificando se permissão para leitura/escrita foi concedida
            var writeExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.WriteExternalStorage);
            var readExternalStorage = ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Android.Manifest.Permission.ReadExternalStorage);

            if (writeExternalStorage == Android.Content.PM.Permission.Granted &&
                readExternalStorage == Android.Content.PM.Permission.Granted)
            {
                var activityCurrent = (Forms.Context as MainActivity);
                if (IsExternalStorageReadable())
                {
                    rootpath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                }
            }
            return rootpath;
        }

        public string GetRoothPath()
        {
            return null;
        }
    }
}
