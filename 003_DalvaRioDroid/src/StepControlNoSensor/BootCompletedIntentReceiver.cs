using Android.App;
using Android.Content;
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
        }
    }
}
