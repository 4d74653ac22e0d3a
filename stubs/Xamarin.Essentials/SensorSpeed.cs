// Stands in for Xamarin.Essentials.SensorSpeed: how often a sensor reports.
namespace Xamarin.Essentials
{
    public enum SensorSpeed
    {
        Default,
        UI,
        Game,
        Fastest
    }
}
