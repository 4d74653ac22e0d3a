// Stands in for Xamarin.Essentials.Gyroscope: starts and stops monitoring the phone's gyroscope. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public sealed class Gyroscope : SensorMonitor<Gyroscope>
    {
        private Gyroscope()
        {
        }
    }
}
