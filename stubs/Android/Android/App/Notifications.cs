// Stands in for Android's notifications (Mono.Android Android.App.Notification/NotificationManager/
// NotificationChannel): a posted notification is printed as
// "notification <id>: <title> — <text> [<progress>/<max>]" (an identical re-post of the same id is not printed
// again), a removed one as "notification <id> removed".
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;

namespace Android.App
{
    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
    }

    public class Notification : Java.Lang.Object
    {
        public const string CategoryProgress = "progress";

        internal string ChannelId;
        internal string Title;
        internal string Text;
        internal string BigText;
        internal string ContentInfo;
        internal string Category;
        internal int SmallIcon;
        internal int ProgressMax;
        internal int Progress;
        internal bool Indeterminate;
        internal bool AutoCancel;
        internal int Defaults;
        internal long When;

        internal Notification Copy() => (Notification)MemberwiseClone();

        internal string Describe()
        {
            var line = (Title ?? "") + " — " + (Text ?? "");
            if (ProgressMax > 0 || Indeterminate)
                line += Indeterminate ? " [...]" : " [" + Progress + "/" + ProgressMax + "]";
            return line;
        }

        public class Builder : Java.Lang.Object
        {
            readonly global::Android.App.Notification n = new global::Android.App.Notification();

            public Builder(Context context)
            {
                n.When = Java.Lang.JavaSystem.CurrentTimeMillis();
            }

            public Builder(Context context, string channelId) : this(context)
            {
                n.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon)
            {
                n.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                n.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                n.Text = text;
                return this;
            }

            public Builder SetCategory(string category)
            {
                n.Category = category;
                return this;
            }

            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                n.ProgressMax = max;
                n.Progress = progress;
                n.Indeterminate = indeterminate;
                return this;
            }

            public global::Android.App.Notification Build() => n.Copy();

            public global::Android.App.Notification Notification => Build();
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
            : this(id, name?.ToString(), importance)
        {
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }

        public int LightColor { get; set; }

        internal bool Lights { get; private set; }

        internal long[] VibrationPattern { get; private set; }

        public void EnableLights(bool lights) => Lights = lights;

        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly object gate = new object();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> active = new Dictionary<int, Notification>();

        NotificationManager()
        {
        }

        /// <summary>Creating an existing channel again keeps the first one's settings, as on Android.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // Here a second call with a known id changes nothing at all, whereas Android updates
            // an existing channel's name and description from the new object.
            lock (gate)
            {
                if (!channels.ContainsKey(channel.Id))
                    channels[channel.Id] = channel;
            }
        }

        /// <summary>
        /// No small icon or created channel is required before posting here; Android rejects a
        /// notification without a valid small icon and does not post one whose channel was never
        /// created.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            string line;
            lock (gate)
            {
                line = notification.Describe();
                if (active.TryGetValue(id, out var shown) && shown.Describe() == line)
                    return;
                active[id] = notification.Copy();
            }
            AndroidHost.Print("notification", "notification " + id + ": " + line);
        }

        public void Cancel(int id)
        {
            lock (gate)
            {
                if (!active.Remove(id))
                    return;
            }
            AndroidHost.Print("notification", "notification " + id + " removed");
        }

        internal IDictionary<int, string> Snapshot()
        {
            lock (gate)
            {
                var result = new SortedDictionary<int, string>();
                foreach (var kv in active)
                    result[kv.Key] = kv.Value.Describe();
                return result;
            }
        }

        internal void Clear()
        {
            lock (gate)
            {
                active.Clear();
                channels.Clear();
            }
        }
    }
}
