using Xamarin.Forms;

namespace DalvaRio.Models
{
    /// <summary>
    /// One cell of the attachment gallery. IsNull marks the placeholder cell of an empty list;
    /// FileType holds a FileType name. ImageUri is where the file is fetched from the server.
    /// </summary>
    public class AttachmentGalleryModel
    {
        public bool IsNull { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public string Description { get; set; }
        public ImageSource ImageSource { get; set; }
        public string ImageUri { get; set; }
        public string ProviderName { get; set; }
        public string CompositionUuid { get; set; }
    }
}
