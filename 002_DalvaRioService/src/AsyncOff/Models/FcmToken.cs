/*
 * Defines a sqlite-net row keeping push-token fields for a user, all of them as strings.
 */
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class FcmToken

    {

        [PrimaryKey, AutoIncrement]

        public int Id { get; set; }

        public string PushTokenFcmToken { get; set; }

        public string PushTokenUuid { get; set; }

        /// <summary>
        /// This is a string column, not a bool, so its values are whatever text the writer stores.
        /// </summary>
        public string PushTokenNotificationAllowed { get; set; }

        public string PushTokenDeviceId { get; set; }

        public string PushTokenClientUuid { get; set; }

        //Id do Usuario
        public string UserUuid { get; set; }


    }

}
