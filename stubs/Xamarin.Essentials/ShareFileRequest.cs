// Stands in for Xamarin.Essentials.ShareFileRequest: a file to share and the title of the share sheet.
namespace Xamarin.Essentials
{
    public class ShareFileRequest
    {
        public ShareFileRequest()
        {
        }

        public ShareFileRequest(string title, ShareFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ShareFile File { get; set; }
    }
}
