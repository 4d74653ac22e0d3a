// Stands in for Xamarin.Essentials.Accelerometer: starts and stops monitoring the phone's accelerometer. IsSupported tells
// whether the phone has one (the Android stand-in may set it; default true).
namespace Xamarin.Essentials
{
    public static class Accelerometer
    {
        private static readonly Sensor _sensor = new Sensor("accelerometer");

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
