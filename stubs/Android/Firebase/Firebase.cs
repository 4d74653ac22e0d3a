// Stands in for Firebase Cloud Messaging on Android (Xamarin.Firebase.Iid / Xamarin.Firebase.Messaging): one
// registration token per install, kept in the app's preferences; a new token is announced to the app's
// FirebaseInstanceIdService (OnTokenRefresh). Messages come from AndroidHost.Push and reach the
// FirebaseMessagingService subclass's OnMessageReceived on a background thread, as FCM delivers them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        internal const string ActionInstanceIdEvent = "com.google.firebase.INSTANCE_ID_EVENT";
        const string PrefsName = "com.google.firebase.iid";
        const string TokenKey = "token";

        static readonly FirebaseInstanceId instance = new FirebaseInstanceId();

        FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance => instance;

        public string Token
        {
            get
            {
                EnsureToken();
                // The token is created synchronously on first read, so this getter never returns
                // null in this stub; in Firebase it can return null while the token is still being
                // generated, and the app then learns of it through OnTokenRefresh.
                return SharedPrefs().GetString(TokenKey, null);
            }
        }

        static ISharedPreferences SharedPrefs() => AndroidHost.Application.GetSharedPreferences(PrefsName, FileCreationMode.Private);

        /// <summary>Creates the install's token if there is none yet and tells the app (OnTokenRefresh).</summary>
        internal static void EnsureToken()
        {
            var prefs = SharedPrefs();
            lock (instance)
            {
                if (prefs.GetString(TokenKey, null) != null)
                    return;
                prefs.Edit().PutString(TokenKey, NewToken()).Commit();
            }
            AndroidHost.StartService(new Intent(ActionInstanceIdEvent));
        }

        static string NewToken()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
            var id = new char[11];
            var body = new char[140];
            for (int i = 0; i < id.Length; i++)
                id[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            for (int i = 0; i < body.Length; i++)
                body[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            return new string(id) + ":APA91b" + new string(body);
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent?.Action == FirebaseInstanceId.ActionInstanceIdEvent)
                OnTokenRefresh();
            // Stops itself once the event is handled.
            AndroidHost.StopService(new Intent(this, GetType()));
            return StartCommandResult.NotSticky;
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        internal RemoteMessage(IDictionary<string, string> data, Notification notification)
        {
            Data = data;
            this.notification = notification;
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>The notification part; null for a data message.</summary>
        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        internal const string ActionMessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
            => StartCommandResult.NotSticky;
    }
}
