// Stands in for Plugin.Permissions.Abstractions.IPermissions (Plugin.Permissions): checks a permission's status.
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
    }
}
