// Stands in for Android.Content.ContentResolver (Mono.Android): opens file:// and content:// uris handed out by
// the stand-in (gallery picks, FileProvider); Query answers the MediaStore orientation column for media uris,
// and null for uris no provider serves (file://), as Android does.
using System.Collections.Generic;
using System.IO;
using Android.Database;
using Android.Host;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        static readonly Dictionary<string, string> contentFiles = new Dictionary<string, string>();

        internal ContentResolver()
        {
        }

        internal static Android.Net.Uri Publish(string authorityAndPath, string file)
        {
            var uri = Android.Net.Uri.Parse("content://" + authorityAndPath);
            lock (contentFiles)
                contentFiles[uri.ToString()] = Path.GetFullPath(file);
            return uri;
        }

        internal static string FileOf(Android.Net.Uri uri)
        {
            if (uri == null)
                throw new Java.Lang.IllegalArgumentException("uri is null");
            if (uri.Scheme == "file")
                return uri.Path;
            lock (contentFiles)
            {
                if (contentFiles.TryGetValue(uri.ToString(), out var file))
                    return file;
            }
            throw new FileNotFoundException("No content provider: " + uri);
        }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(FileOf(uri));

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Selection, its arguments and the sort order are ignored, and a published media uri
            // always yields exactly one row; a projected column other than orientation holds null,
            // which GetInt reads as 0, whereas Android rejects an unknown column.
            if (uri.Scheme != "content" || !uri.ToString().StartsWith("content://media/"))
                return null;
            var file = FileOf(uri);
            var row = new List<object>();
            foreach (var column in projection ?? new string[0])
                row.Add(column == Android.Provider.MediaStore.Images.ImageColumns.Orientation ? (object)Android.Media.ExifInterface.DegreesOf(file) : null);
            return new ListCursor(new List<object[]> { row.ToArray() });
        }
    }
}

namespace Android.Database
{
    public interface ICursor : System.IDisposable
    {
        bool MoveToFirst();

        int GetInt(int columnIndex);
    }

    sealed class ListCursor : Java.Lang.Object, ICursor
    {
        readonly List<object[]> rows;
        int position = -1;

        public ListCursor(List<object[]> rows)
        {
            this.rows = rows;
        }

        public bool MoveToFirst()
        {
            position = 0;
            return rows.Count > 0;
        }

        public int GetInt(int columnIndex) => System.Convert.ToInt32(rows[position][columnIndex] ?? 0);
    }
}
