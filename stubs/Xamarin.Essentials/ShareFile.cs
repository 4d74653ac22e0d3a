// Stands in for Xamarin.Essentials.ShareFile: a file to share, by its full path.
using System.IO;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The public class works out its content type through the platform's own lookup; this stub
    /// uses the fixed table below.
    /// </summary>
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
            ContentType = ContentTypeOf(fullPath);
        }

        public ShareFile(string fullPath, string contentType)
            : this(fullPath)
        {
            ContentType = contentType;
        }

        public string FullPath { get; }

        public string FileName { get; }

        public string ContentType { get; set; }

        /// <summary>
        /// Any other or missing extension, such as "scan.tiff" or "notes", becomes
        /// "application/octet-stream".
        /// </summary>
        private static string ContentTypeOf(string path)
        {
            switch ((Path.GetExtension(path) ?? "").ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }
    }
}
