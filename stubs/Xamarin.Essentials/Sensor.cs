// Part of the stand-in for the Xamarin.Essentials sensors (Accelerometer, Gyroscope, Barometer, Magnetometer): the
// state each one keeps. Starting a sensor the phone lacks throws FeatureNotSupportedException; starting one that
// is already running throws InvalidOperationException. SensorMonitor<TSensor> gives each of them the same static
// members, over one Sensor named after it.
using System;

namespace Xamarin.Essentials
{
    internal sealed class Sensor
    {
        private readonly string _name;

        public Sensor(string name)
        {
            _name = name;
        }

        public bool IsSupported { get; set; } = true;

        public bool IsMonitoring { get; private set; }

        public SensorSpeed Speed { get; private set; }

        public void Start(SensorSpeed speed)
        {
            lock (this)
            {
                if (!IsSupported)
                    throw new FeatureNotSupportedException($"This device has no {_name}.");
                if (IsMonitoring)
                    throw new InvalidOperationException($"The {_name} is already being monitored.");
                Speed = speed;
                IsMonitoring = true;
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (!IsSupported)
                    throw new FeatureNotSupportedException($"This device has no {_name}.");
                IsMonitoring = false;
            }
        }
    }

    public abstract class SensorMonitor<TSensor> where TSensor : SensorMonitor<TSensor>
    {
        private static readonly Sensor _sensor = new Sensor(typeof(TSensor).Name.ToLowerInvariant());

        private protected SensorMonitor()
        {
        }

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
