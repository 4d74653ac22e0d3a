// Stands in for Android.Content.Context/ContextWrapper (Mono.Android): system services, starting activities and
// services, receivers, preferences, the content resolver and the package identity. Every context of the
// stand-in process shares one device state (Android.Host.AndroidHost).
using System;
using Android.Content.PM;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string SensorService = "sensor";

        protected Context()
        {
        }

        public virtual Context ApplicationContext => AndroidHost.Application;

        public virtual string PackageName => AndroidHost.PackageName;

        public virtual PackageManager PackageManager => AndroidHost.PackageManager;

        public virtual ContentResolver ContentResolver => AndroidHost.ContentResolver;

        public virtual Java.IO.File FilesDir
        {
            get
            {
                var dir = System.IO.Path.Combine(AndroidHost.DataDir, "files");
                System.IO.Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(name);

        /// <summary>
        /// The mode is ignored here, whereas Android throws SecurityException for WorldReadable and
        /// WorldWriteable.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
            => SharedPreferences.Get(name);

        public virtual ComponentName StartService(Intent service) => AndroidHost.StartService(service);

        public virtual bool StopService(Intent name) => AndroidHost.StopService(name);

        /// <summary>Registers a receiver for broadcasts; a null receiver only returns the sticky intent (none here).</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null)
                AndroidHost.RegisterReceiver(receiver, filter);
            return null;
        }

        /// <summary>
        /// Intent flags are not checked here, whereas Android throws when a context that is not an
        /// activity starts an activity without NewTask.
        /// </summary>
        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class ContextWrapper : Context
    {
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        public override string ToString() => "ComponentInfo{" + PackageName + "/" + ClassName + "}";
    }

    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        NewTask = 268435456,
    }

    /// <summary>The trim levels passed to onTrimMemory.</summary>
    public sealed class ComponentCallbacks2
    {
        public const int TrimMemoryRunningModerate = 5;
        public const int TrimMemoryRunningLow = 10;
        public const int TrimMemoryRunningCritical = 15;
        public const int TrimMemoryUiHidden = 20;
        public const int TrimMemoryBackground = 40;
        public const int TrimMemoryModerate = 60;
        public const int TrimMemoryComplete = 80;
    }

    /// <summary>Memory-trim callbacks; the stand-in never runs short of memory, so nothing calls them.</summary>
    public interface IComponentCallbacks2
    {
    }
}
