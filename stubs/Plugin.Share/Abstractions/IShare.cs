// Stands in for Plugin.Share.Abstractions.IShare (Plugin.Share): opens the share sheet.
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);
    }
}
