/*
 * Platform contract for images on device storage: callers save bytes and load an ImageSource by
 * file name and FileType, check that storage can be read or written, create folders, open a file
 * in the gallery, and delete every stored file.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using static DalvaRio.Utils.Enums;

namespace DalvaRio.Infra
{
    /// <summary>
    /// The app's public picture album, one folder per FileType.
    /// </summary>
    public interface IFileService
    {
        Task<ImageSource> GetImageAsync(string fileName, FileType fileType);
        Task SaveImageAsync(byte[] fileBytes, string fileName, FileType fileType);
        bool CheckAndCreateRootFolder();
        bool CheckAndCreateFolder(string folderName);
        bool IsExternalStorageWritable();
        bool IsExternalStorageReadable();
        Task OpenOnGalleryAsync(string fileName, string fileType);
        Task DeleteAllFilesAsync();
        Task<string> ReturnRootPath();
        string GetRoothPath();
    }
}
