// Stands in for Xamarin.Essentials.Accelerometer: starts and stops monitoring the phone's accelerometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public sealed class Accelerometer : SensorMonitor<Accelerometer>
    {
        private Accelerometer()
        {
        }
    }
}
