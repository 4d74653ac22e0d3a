// Stands in for Plugin.Permissions.CrossPermissions (Plugin.Permissions): the entry point. Settable, so the
// platform stand-in may put its own implementation in.
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static IPermissions _current;

        public static IPermissions Current
        {
            get { return _current ?? DevicePermissions.Current; }
            set { _current = value; }
        }
    }
}
