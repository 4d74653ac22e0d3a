/*
 * Plain two-field carrier with no SQLite attributes, so it declares no key of its own.
 */
namespace DalvaRio.Service.AsyncOff.Models
{
    public class AttachmentInfo
    {
        public string FileName { get; set; }
        public string ImageOriginDate { get; set; }
    }
}
