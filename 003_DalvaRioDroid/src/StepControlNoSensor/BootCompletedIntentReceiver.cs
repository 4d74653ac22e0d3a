using Android.App;
using Android.Content;
using Android.Hardware;
using DalvaRio.Droid.Services;
using Xamarin.Forms;
using DalvaRio.Droid.Data;

namespace DalvaRio.Droid.StepControlNoSensor
{
    /// <summary>
    /// Registered for boot-completed and own-package-replaced broadcasts.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted, Android.Content.Intent.ActionMyPackageReplaced })]
    public class BootCompletedIntentReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Counting starts again as the home load starts it: the step counter where the device
            // has one, else the accelerometer.
            var sensorManager = (SensorManager)context.GetSystemService(Context.SensorService);
            if (sensorManager.GetDefaultSensor(SensorType.StepCounter) != null)
                context.StartService(new Intent(context, typeof(ServiceWithSensor)));
            else
                context.StartService(new Intent(context, typeof(ServiceNoSensor)));
        }
    }
}
