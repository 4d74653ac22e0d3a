/*
 * Starts and stops the step-counting background services from shared Forms code. StartService
 * starts ServiceWithSensor and returns true only when the device has a step counter sensor;
 * otherwise it starts nothing and returns false. StopService repeats the sensor check to decide
 * which service to stop.
 */
using Android.Content;
using Android.Hardware;
using DalvaRio.Droid.Services;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Droid.Infra
{
    public class InitializePedometer : IPedometer
    {
        public SensorManager _sensorManager;

        public bool StartService()
        {
            _sensorManager = (SensorManager)Forms.Context.GetSystemService("sensor");
            // GetDefaultSensor returns null when the device has no step counter, which leads to
            // the false branch.
            if (_sensorManager.GetDefaultSensor(SensorType.StepCounter) != null)
            {
                var intent = new Intent(Forms.Context, typeof(ServiceWithSensor));
                Forms.Context.StartService(intent);
                return true;
            }
            return false;
        }

        public void StopService()
        {
            // Stop checks the same sensor, so it stops the service that start chose.
            _sensorManager = (SensorManager)Forms.Context.GetSystemService("sensor");
            if (_sensorManager.GetDefaultSensor(SensorType.StepCounter) != null)
            {
                var intent = new Intent(Forms.Context, typeof(ServiceWithSensor));
                Forms.Context.StopService(intent);
            }
            else
                Forms.Context.StopService(new Intent(Forms.Context, typeof(ServiceNoSensor)));
        }
    }
}
