// Stands in for Plugin.ExternalMaps.CrossExternalMaps (Xam.Plugin.ExternalMaps): the entry point. Settable, so the
// platform stand-in may put its own implementation in.
using Plugin.ExternalMaps.Abstractions;

namespace Plugin.ExternalMaps
{
    public static class CrossExternalMaps
    {
        private static IExternalMaps _current;

        public static IExternalMaps Current
        {
            get { return _current ?? (_current = new ExternalMapsImplementation()); }
            set { _current = value; }
        }
    }
}
