// Stands in for Plugin.Geolocator.CrossGeolocator (Xam.Plugin.Geolocator): the entry point. Settable, so the
// platform stand-in may put its own implementation in.
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static IGeolocator _current;

        public static IGeolocator Current
        {
            get { return _current ?? (_current = new GeolocatorImplementation()); }
            set { _current = value; }
        }
    }
}
