// Stands in for Plugin.Permissions.Abstractions.Permission (Plugin.Permissions): the permission groups asked about.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Location,
        Sensors
    }
}
