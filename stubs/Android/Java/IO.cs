// Stands in for Java.IO.File (Mono.Android): a path on the stand-in device's disk, with java.io.File's
// exists/mkdirs/createNewFile/listFiles/delete behaviour. ToString() gives the path, as in Java.
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        /// <summary>
        /// The path is kept exactly as given, but java.io.File drops a trailing separator, so for
        /// "dir/" Name here is empty where Java gives "dir".
        /// </summary>
        public File(string pathname)
        {
            path = pathname ?? throw new System.ArgumentNullException(nameof(pathname));
        }

        public File(File parent, string child)
        {
            path = parent == null ? child : System.IO.Path.Combine(parent.path, child);
        }

        public static string Separator => "/";

        public string Path => path;

        /// <summary>
        /// Path.GetFullPath also collapses "." and ".." segments, which java.io.File's
        /// getAbsolutePath leaves in place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(path);

        public string Name => System.IO.Path.GetFileName(path);

        public bool IsDirectory => Directory.Exists(path);

        public bool Exists() => System.IO.File.Exists(path) || Directory.Exists(path);

        /// <summary>False when the file already exists; IOException when its folder is missing (as java.io.File).</summary>
        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            var dir = System.IO.Path.GetDirectoryName(AbsolutePath);
            if (!Directory.Exists(dir))
                throw new IOException("No such file or directory: " + path);
            using (new FileStream(path, FileMode.CreateNew))
            {
            }
            return true;
        }

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(path);
            return true;
        }

        public File[] ListFiles()
        {
            if (!Directory.Exists(path))
                return null;
            return Directory.EnumerateFileSystemEntries(path).Select(p => new File(p)).ToArray();
        }

        /// <summary>Deletes a file or an empty folder; false otherwise.</summary>
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                    return true;
                }
                if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any())
                {
                    Directory.Delete(path);
                    return true;
                }
            }
            catch (IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            return false;
        }

        public override string ToString() => path;
    }
}
