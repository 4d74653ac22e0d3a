// Stands in for Android.Content.PM and Android.Content.Res (Mono.Android): permission results (the stand-in
// grants every permission), manifest enums, the package manager (version name/code from the app assembly's
// metadata "versionName"/"versionCode", else its assembly version) and ColorStateList.
using System;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Services = 4,
    }

    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known here, and the flags are ignored. Android answers
            // for any installed package and fills in the parts the flags ask for.
            if (packageName != Android.Host.AndroidHost.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo(packageName, Android.Host.AndroidHost.VersionName, Android.Host.AndroidHost.VersionCode);
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName, string versionName, int versionCode)
        {
            PackageName = packageName;
            VersionName = versionName;
            VersionCode = versionCode;
        }

        public string PackageName { get; }

        public string VersionName { get; }

        public int VersionCode { get; }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Android.Graphics.Color color)
        {
            DefaultColor = color.ToArgb();
        }

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);
    }
}
