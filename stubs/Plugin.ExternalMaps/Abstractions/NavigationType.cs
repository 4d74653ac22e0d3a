// Stands in for Plugin.ExternalMaps.Abstractions.NavigationType (Xam.Plugin.ExternalMaps): how the maps app is asked to route.
namespace Plugin.ExternalMaps.Abstractions
{
    public enum NavigationType
    {
        Default,
        Walking,
        Driving
    }
}
