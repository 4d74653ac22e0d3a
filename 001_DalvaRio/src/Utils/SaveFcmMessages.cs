using DalvaRio.Service.Infra;
using System.Linq;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Utils
{
    public static class SaveFcmMessages
    {
        /// <summary>
        /// Same duplicate check and save as SaveDataFromServices.SaveMessage, but async void, so
        /// callers cannot await it and its exceptions do not reach them.
        /// </summary>
        public static async void SaveMesage(string sender)
        {
            var functions = new StringFunctions();

            var notification = new Notifications
            {
                NotificationStatus = false,
                NotificationValue = sender
            };

            var list = await App.Database.GetListOfNotificationsActiveAsync();

            if (list.Any())
            {
                var s = list.FirstOrDefault(arg => functions.RemoveAll(arg.NotificationValue).Equals(functions.RemoveAll(sender)));

                if (s == null)
                {
                    await App.Database.SaveNotificationsAsync(notification);
                }
            }
            else
            {
                await App.Database.SaveNotificationsAsync(notification);
            }
        }
    }
}
