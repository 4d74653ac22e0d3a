// Stands in for Android.Hardware's sensor API (Mono.Android): the stand-in device has an accelerometer and,
// unless AndroidHost.HasStepCounter is false, a step counter. Readings come from AndroidHost.SensorSteps /
// SensorAccel and reach the registered listeners on the main thread.
using System.Collections.Generic;
using Android.Host;
using Android.Runtime;

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1,
        StepDetector = 18,
        StepCounter = 19,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type, string name)
        {
            Type = type;
            Name = name;
        }

        public SensorType Type { get; }

        public string Name { get; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, long timestamp, float[] values)
        {
            Sensor = sensor;
            Timestamp = timestamp;
            Values = values;
        }

        public Sensor Sensor { get; }

        /// <summary>Nanoseconds since the stand-in device started.</summary>
        public long Timestamp { get; }

        public IList<float> Values { get; }

        /// <summary>
        /// The accuracy is fixed at high, while Android reports whatever accuracy the sensor gives.
        /// </summary>
        public SensorStatus Accuracy => SensorStatus.AccuracyHigh;
    }

    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);

        void OnSensorChanged(SensorEvent e);
    }

    public class SensorManager : Java.Lang.Object
    {
        internal static readonly SensorManager Instance = new SensorManager();

        static readonly Sensor accelerometer = new Sensor(SensorType.Accelerometer, "Stand-in Accelerometer");
        static readonly Sensor stepCounter = new Sensor(SensorType.StepCounter, "Stand-in Step Counter");

        readonly List<KeyValuePair<ISensorEventListener, Sensor>> listeners = new List<KeyValuePair<ISensorEventListener, Sensor>>();

        SensorManager()
        {
        }

        public Sensor GetDefaultSensor(SensorType type)
        {
            switch (type)
            {
                case SensorType.Accelerometer: return accelerometer;
                case SensorType.StepCounter: return AndroidHost.HasStepCounter ? stepCounter : null;
                default: return null;
            }
        }

        /// <summary>
        /// The rate is ignored. Readings arrive whenever the host delivers them, not at the
        /// requested delay.
        /// </summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            if (listener == null || sensor == null)
                return false;
            lock (listeners)
            {
                if (!listeners.Exists(p => p.Key == listener && p.Value == sensor))
                    listeners.Add(new KeyValuePair<ISensorEventListener, Sensor>(listener, sensor));
            }
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener, Sensor sensor)
        {
            lock (listeners)
                listeners.RemoveAll(p => p.Key == listener && p.Value == sensor);
        }

        internal void Deliver(SensorType type, float[] values)
        {
            var sensor = GetDefaultSensor(type);
            if (sensor == null)
                return;
            var e = new SensorEvent(sensor, AndroidHost.ElapsedRealtimeNanos, values);
            List<ISensorEventListener> targets;
            lock (listeners)
                targets = listeners.FindAll(p => p.Value == sensor).ConvertAll(p => p.Key);
            foreach (var listener in targets)
                listener.OnSensorChanged(e);
        }

        internal void Clear()
        {
            lock (listeners)
                listeners.Clear();
        }
    }
}
