/*
 * Runs as a foreground service that shows a data-sync notification with a progress bar and moves
 * that bar as progress messages arrive. Each start posts the notification at 0% and subscribes to
 * the Xamarin.Forms MessagingCenter "Progress" message, whose string payload is the percentage.
 * When 100 arrives, the service leaves the foreground, stops itself, drops the subscription and
 * sets DalvaRioApplication.IsSync to false. Both branches do the same work, except that from
 * Android 8.0 a notification channel is created first.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Java.Lang;
using DalvaRio.Service.Infra;

namespace DalvaRio.Droid.Services
{
    [Android.App.Service(Enabled = true)]
    public class ServiceSync : Android.App.Service
    {
        /// <summary>
        /// Differs from the 10000 used by the step counter services, so the sync notification does
        /// not replace the step notification.
        /// </summary>
        public const int NOTIFICATION_ID = 90000;
        public static readonly string CHANNEL_ID = "MySaudeSync";

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var name = new Java.Lang.String("MySaude Syncronização");
            var description = "Serviço de Syncronização";

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {

                var notificationBuilder = new Notification.Builder(this)
                                            .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                                            .SetContentTitle("Sincronização")
                                            .SetContentText("Sincronizando Dados");
                notificationBuilder.SetCategory(Notification.CategoryProgress);
                // With max 100 and indeterminate false, the bar shows the payload directly as a
                // percentage; "40" fills 40 of 100.
                notificationBuilder.SetProgress(100, 0, false);

                // Promoting the service to the foreground with this notification ties the
                // notification to the service's life; the Notify that follows posts the same ID
                // again.
                StartForeground(NOTIFICATION_ID, notificationBuilder.Notification);
                notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
                                        

                // The message must be an integer string from 0 to 100, since int.Parse throws on
                // anything else. Only exactly "100" ends the foreground state and clears
                // DalvaRioApplication.IsSync.
                Xamarin.Forms.MessagingCenter.Subscribe<string>(this, "Progress", (obj) =>
                {
                    notificationBuilder.SetProgress(100, int.Parse(obj), false);
                    notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());

                    if (int.Parse(obj) == 100)
                    {
                        // Passing true also removes the notification. The service then stops
                        // itself.
                        StopForeground(true);
                        StopSelf();
                        Xamarin.Forms.MessagingCenter.Unsubscribe<string>(this, "Progress");
                        DalvaRioApplication.IsSync = false;
                    }
                });
            }
            else
            {
                // Channels exist from API 26 only. Default importance keeps this progress
                // notification visible, unlike the Min importance of the step counter channel.
                var channel = new NotificationChannel(CHANNEL_ID, name, NotificationImportance.Default)
                { Description = description };
                notificationManager.CreateNotificationChannel(channel);
                var notificationBuilder = new Notification.Builder(this, CHANNEL_ID)
                                            .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                                            .SetContentTitle("Sincronização")
                                            .SetContentText("Sincronizando Dados");
                notificationBuilder.SetCategory(Notification.CategoryProgress);
                notificationBuilder.SetProgress(100, 0, false);

                StartForeground(NOTIFICATION_ID, notificationBuilder.Notification);
                notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());


                Xamarin.Forms.MessagingCenter.Subscribe<string>(this, "Progress", (obj) =>
                {
                    notificationBuilder.SetProgress(100, int.Parse(obj), false);
                    notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());

                    if (int.Parse(obj) == 100)
                    {
                       
                        StopForeground(true);
                        StopSelf();
                        Xamarin.Forms.MessagingCenter.Unsubscribe<string>(this, "Progress");
                        DalvaRioApplication.IsSync = false;
                    }
                });
            }

            // NotSticky: if the system kills the service mid-sync, it is not restarted.
            return StartCommandResult.NotSticky;
        }
    }
}
