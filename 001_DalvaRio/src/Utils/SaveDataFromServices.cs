/*
 * Writes locally received data to App.Database. SaveMessage stores a notification text unless a
 * matching one is already in the active list. SaveStep turns a step count into a StepTable row
 * with distance and device details.
 */
using DalvaRio.Models;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.AsyncOff.Models;
using DalvaRio.Service.Infra;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.Utils
{
    public static class SaveDataFromServices
    {
        public static async Task SaveMessage(string sender)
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
                // Matching ignores case, accents, punctuation and symbols through RemoveAll, so
                // "Olá, mundo!" and "ola mundo" both become "OLA MUNDO" and count as a duplicate.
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

        /// <summary>
        /// Being async void with an empty catch, callers cannot await it, and any failure, a
        /// database error included, is dropped.
        /// </summary>
        public static async void SaveStep(Step sender)
        {
            try
            {
                // Counts of zero or below are skipped, so nothing is saved for them.
                if (sender.Value >= 1)
                {
                    var device = new DeviceInfoRequest
                    {
                        Font = Device.RuntimePlatform,
                        Manufacturer = DeviceInfo.Manufacturer,
                        Model = DeviceInfo.Model,
                        Name = DeviceInfo.Name,
                    };

                    // Distance is the count times 0.82 in metres, so 1000 steps give 820 m; device
                    // details are stored as a JSON string.
                    var steptable = new StepTable
                    {
                        StepValue = sender.Value,
                        StepDistance = (float)(sender.Value * 0.82),
                        StepUnit = "m",
                        UserUuid = DalvaRioApplication.LoginUserInfo.Uuid,
                        RegisterDate = sender.RegisterDate,
                        ManualImput = false,
                        SyncStatus = false,
                        DeviceInfo = JsonConvert.SerializeObject(device)
                    };

                    await App.Database.SaveStepTableAsync(steptable);
                }
            }
            catch (Exception) { }
        }
    }
}
