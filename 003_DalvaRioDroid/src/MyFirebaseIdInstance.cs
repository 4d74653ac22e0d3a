/*
 * Firebase instance-ID service: whenever the registration token is refreshed, it reads the current
 * token and writes it to the debug log, tagged with the package name.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Firebase.Iid;

namespace DalvaRio.Droid
{
    [Service, IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIdInstance : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            SendTokenToServer(refreshedToken);
        }

        void SendTokenToServer(string refreshedToken)
        {
            Log.Debug(PackageName, refreshedToken);
        }
    }
}
