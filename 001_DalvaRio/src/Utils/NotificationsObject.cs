/*
 * Holds one notification's text, a status flag and a command to remove it.
 */
using System.Windows.Input;

namespace DalvaRio.Utils
{
    public class NotificationsObject
    {
        public string NotificationValue { get; set; }
        public bool NotificationStatus { get; set; }
        public ICommand RemoveMessage { get; set; }

    }
}
