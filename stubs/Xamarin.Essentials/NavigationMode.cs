// Stands in for Xamarin.Essentials.NavigationMode: how the maps app routes to a place.
namespace Xamarin.Essentials
{
    public enum NavigationMode
    {
        None,
        Default,
        Bicycling,
        Driving,
        Transit,
        Walking
    }
}
