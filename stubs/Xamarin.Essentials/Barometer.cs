// Stands in for Xamarin.Essentials.Barometer: starts and stops monitoring the phone's barometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public static class Barometer
    {
        private static readonly Sensor _sensor = new Sensor("barometer");

        public static bool IsSupported
        {
            get { return _sensor.IsSupported; }
            set { _sensor.IsSupported = value; }
        }

        public static bool IsMonitoring
        {
            get { return _sensor.IsMonitoring; }
        }

        public static void Start(SensorSpeed sensorSpeed)
        {
            _sensor.Start(sensorSpeed);
        }

        public static void Stop()
        {
            _sensor.Stop();
        }
    }
}
