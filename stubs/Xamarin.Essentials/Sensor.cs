// Part of the stand-in for the Xamarin.Essentials sensors (Accelerometer, Gyroscope, Barometer, Magnetometer): the
// state each one keeps. Starting a sensor the phone lacks throws FeatureNotSupportedException; starting one that
// is already running throws InvalidOperationException.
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
}
