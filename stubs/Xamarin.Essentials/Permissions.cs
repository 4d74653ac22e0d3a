// Stands in for Xamarin.Essentials.Permissions: the app only imports it (`using static`); its permission checks go
// through Plugin.Permissions. It holds nothing, so that the app's own PermissionStatus stays unambiguous.
namespace Xamarin.Essentials
{
    public static class Permissions
    {
    }
}
