// Stands in for Xamarin.Essentials.Magnetometer: starts and stops monitoring the phone's magnetometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public sealed class Magnetometer : SensorMonitor<Magnetometer>
    {
        private Magnetometer()
        {
        }
    }
}
