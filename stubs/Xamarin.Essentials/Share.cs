// Stands in for Xamarin.Essentials.Share: shares a file through the system share sheet, which the Android stand-in
// shows as a printed line `share <title> | <file> (<content type>)`.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (request.File == null || string.IsNullOrEmpty(request.File.FullPath))
                throw new ArgumentException("The request has no file to share.", nameof(request));
            if (!File.Exists(request.File.FullPath))
                throw new FileNotFoundException("The file to share does not exist.", request.File.FullPath);
            HostOutput.WriteLine("share " + request.Title + " | " + request.File.FullPath + " (" + request.File.ContentType + ")");
            return Task.CompletedTask;
        }
    }
}
