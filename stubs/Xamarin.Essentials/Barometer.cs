// Stands in for Xamarin.Essentials.Barometer: starts and stops monitoring the phone's barometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public sealed class Barometer : SensorMonitor<Barometer>
    {
        private Barometer()
        {
        }
    }
}
