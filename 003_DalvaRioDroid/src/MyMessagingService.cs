using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Firebase.Messaging;
using System;
using System.Collections.Generic;
using Xamarin.Forms;


namespace DalvaRio.Droid
{

    [Service, IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyMessagingService : FirebaseMessagingService
    {
        // The builder uses this same channel id. Changing it creates a new channel, and the old
        // one stays on the device.
        readonly string NOTIFICATION_CHANNEL_ID = "com.evdenia.mysaude";

        public override void OnMessageReceived(RemoteMessage message)
        {

            // A message without a data payload takes its title and body from the notification
            // part. Otherwise the "title" and "body" keys are used.
            if (message.Data.Count == 0)
            {
                SendNotification(message.GetNotification().Title, message.GetNotification().Body);
            }
            else
            {
                SendNotification(message.Data);
            }
        }

        void SendNotification(IDictionary<string, string> data)
        {
            // A missing key leaves its variable null, so the notification shows without that text.
            data.TryGetValue("title", out var title);
            data.TryGetValue("body", out var body);
            SendNotification(title, body);

        }

        void SendNotification(string title, string body)
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            var textStyle = new NotificationCompat.BigTextStyle();
            textStyle.BigText(body);

            // Notification channels exist only from Android 8.0 (API 26). Older versions ignore
            // the channel id.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Creating an existing channel again keeps the user's settings for it, so the
                // lights and vibration set below apply only on first creation.
                var notificationChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, "Notification Channel", NotificationImportance.Default);
                notificationChannel.Description = "mysaude_channel";
                notificationChannel.EnableLights(true);
                notificationChannel.LightColor = (int)Android.Graphics.Color.Blue;
                // Values in milliseconds: wait 0, vibrate 1000, pause 500, vibrate 1000.
                notificationChannel.SetVibrationPattern(new long[] { 0, 1000, 500, 1000 });

                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            var notificationBuilder = new NotificationCompat.Builder(this, NOTIFICATION_CHANNEL_ID);

            notificationBuilder
                .SetAutoCancel(true)
                .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
                .SetWhen(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds())
                .SetContentTitle(title)
                .SetContentText(body)
                .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                .SetContentInfo("info")
                .SetStyle(textStyle);

            // A random id means each message normally adds a notification instead of replacing the
            // previous one.
            notificationManager.Notify((new Random()).Next(), notificationBuilder.Build());

            // The body string is the sender. Subscribers to "UpdateMsg" with a string sender
            // receive it.
            if (body != null)
                MessagingCenter.Send(body, "UpdateMsg");
        }
    }

}
