// Stands in for Android.OS (Mono.Android): Bundle, Build.VERSION (the stand-in device runs API 28), StrictMode,
// Environment (external storage is a folder under the app's data folder, always mounted), IBinder, IParcelable.
using System.Collections.Generic;
using System.IO;
using Android.Host;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr2 = 18,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Version checks for levels above P are never true in this stub.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public sealed class StrictMode : Java.Lang.Object
    {
        internal static VmPolicy Current { get; private set; }

        /// <summary>
        /// Only stores the policy; nothing checks or enforces it here, whereas Android applies the
        /// policy's detections and penalties.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) => Current = policy;

        public sealed class VmPolicy : Java.Lang.Object
        {
            internal VmPolicy()
            {
            }

            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public class Environment : Java.Lang.Object
    {
        public const string MediaMounted = "mounted";
        public const string MediaMountedReadOnly = "mounted_ro";

        public static string DirectoryDcim => "DCIM";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Directory.CreateDirectory(AndroidHost.ExternalStorageDir);
                return new Java.IO.File(AndroidHost.ExternalStorageDir);
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
            => new Java.IO.File(Path.Combine(AndroidHost.ExternalStorageDir, type));

        public static string GetExternalStorageState(Java.IO.File path) => MediaMounted;
    }
}
