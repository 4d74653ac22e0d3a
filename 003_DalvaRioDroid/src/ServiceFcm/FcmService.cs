/*
 * Returns the device's current Firebase instance ID token for push messaging.
 */
using Firebase.Iid;
using DalvaRio.Infra;

namespace DalvaRio.Droid.ServiceFcm
{
    public class FcmService : IFcmService
    {
        public string GetFcmToken()
        {
            return FirebaseInstanceId.Instance.Token;
        }
    }
}
