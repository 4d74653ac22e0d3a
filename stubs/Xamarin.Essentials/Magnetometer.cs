// Stands in for Xamarin.Essentials.Magnetometer: starts and stops monitoring the phone's magnetometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public static class Magnetometer
    {
        private static readonly Sensor _sensor = new Sensor("magnetometer");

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
