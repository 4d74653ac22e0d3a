// Stands in for Xamarin.Essentials.DisplayOrientation: how the screen is held.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }
}
