// Stands in for Android.App.AlarmManager and PendingIntent (Mono.Android): an alarm fires its pending intent
// (starting the service it names) on the main thread when due; setting an alarm for an equal pending intent
// (same kind, request code and component/action) replaces the earlier one, as on Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;

namespace Android.App
{
    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        NoCreate = 536870912,
        OneShot = 1073741824,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        static readonly Dictionary<string, PendingIntent> all = new Dictionary<string, PendingIntent>();

        readonly string key;

        PendingIntent(string key, Intent intent)
        {
            this.key = key;
            Intent = intent;
        }

        internal Intent Intent { get; private set; }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var key = "service:" + requestCode + ":" + (intent.ComponentType?.FullName ?? intent.Action);
            lock (all)
            {
                // NoCreate, OneShot and Immutable are ignored here, whereas on Android NoCreate
                // makes this return null when no equal pending intent exists; with CancelCurrent,
                // Android also makes the earlier object unusable, while here the earlier object
                // can still send.
                if (all.TryGetValue(key, out var existing) && (flags & PendingIntentFlags.CancelCurrent) == 0)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                        existing.Intent = intent.CopyWithExtras();
                    return existing;
                }
                var created = new PendingIntent(key, intent.CopyWithExtras());
                all[key] = created;
                return created;
            }
        }

        internal void Send() => AndroidHost.StartService(Intent);

        internal static void Clear()
        {
            lock (all)
                all.Clear();
        }

        public override bool Equals(object obj) => obj is PendingIntent other && other.key == key;

        public override int GetHashCode() => key.GetHashCode();
    }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalHour = 3600000;

        internal static readonly AlarmManager Instance = new AlarmManager();

        readonly Dictionary<PendingIntent, Alarm> alarms = new Dictionary<PendingIntent, Alarm>();

        sealed class Alarm
        {
            public bool Cancelled;
        }

        AlarmManager()
        {
        }

        /// <summary>
        /// Here the alarm fires exactly when due, and wakeup and non-wakeup types behave alike;
        /// Android treats alarms set this way as inexact and may deliver them later.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Schedule(type, triggerAtMillis, 0, operation);

        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
            => Schedule(type, triggerAtMillis, intervalMillis, operation);

        /// <summary>Removes the alarm set for an equal pending intent, if any.</summary>
        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                if (alarms.TryGetValue(operation, out var alarm))
                    alarm.Cancelled = true;
                alarms.Remove(operation);
            }
        }

        void Schedule(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            var alarm = new Alarm();
            lock (alarms)
            {
                if (alarms.TryGetValue(operation, out var old))
                    old.Cancelled = true;
                alarms[operation] = alarm;
            }
            long now = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? Java.Lang.JavaSystem.CurrentTimeMillis() : AndroidHost.ElapsedRealtime;
            Arm(alarm, operation, TimeSpan.FromMilliseconds(Math.Max(0, triggerAtMillis - now)), intervalMillis);
        }

        void Arm(Alarm alarm, PendingIntent operation, TimeSpan delay, long intervalMillis)
        {
            UiThread.PostDelayed(() =>
            {
                if (alarm.Cancelled)
                    return;
                if (intervalMillis > 0)
                    Arm(alarm, operation, TimeSpan.FromMilliseconds(intervalMillis), intervalMillis);
                else
                    lock (alarms)
                    {
                        if (alarms.TryGetValue(operation, out var current) && current == alarm)
                            alarms.Remove(operation);
                    }
                operation.Send();
            }, delay);
        }

        internal void Clear()
        {
            lock (alarms)
            {
                foreach (var a in alarms.Values)
                    a.Cancelled = true;
                alarms.Clear();
            }
        }
    }
}
