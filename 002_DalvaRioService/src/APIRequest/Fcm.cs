/*
 * Device registration payload in which NotificationAllowed is a string, not a bool, so it goes out
 * as a quoted JSON value.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class Fcm
    {
        #region Public Properties
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("fcmToken")]
        public string FcmToken { get; set; }

        [JsonProperty("notificationAllowed")]
        public string NotificationAllowed { get; set; }

        #endregion
    }
}
