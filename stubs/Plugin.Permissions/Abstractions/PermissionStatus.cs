// Stands in for Plugin.Permissions.Abstractions.PermissionStatus (Plugin.Permissions): the answer about a permission.
namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
