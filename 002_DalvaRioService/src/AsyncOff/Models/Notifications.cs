/*
 * Defines a sqlite-net row holding a notification text and a bool status.
 */
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class Notifications
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string NotificationValue { get; set; }

        public bool NotificationStatus { get; set; }

    }
}
