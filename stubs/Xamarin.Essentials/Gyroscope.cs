// Stands in for Xamarin.Essentials.Gyroscope: starts and stops monitoring the phone's gyroscope. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public static class Gyroscope
    {
        private static readonly Sensor _sensor = new Sensor("gyroscope");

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
