/*
 * Starts and stops ServiceSync through the current Forms context, keeping no state between calls.
 */
using Android.Content;
using DalvaRio.Droid.Services;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Droid.Infra
{
    public class InitializeSyncronization : IServiceSync
    {
        public void StartService()
        {
            var intent = new Intent(Forms.Context, typeof(ServiceSync));
            Forms.Context.StartService(intent);
        }

        public void StopService()
        {
            var intent = new Intent(Forms.Context, typeof(ServiceSync));
            // Stopping a service that is not running is harmless; StopService then just returns
            // false.
            Forms.Context.StopService(intent);
        }
    }
}
