/*
 * Reads this app's installed versionName and versionCode from the PackageManager; each call looks
 * the package up again.
 */
using Android.Content;
using Android.Content.PM;
using DalvaRio.Infra;

namespace DalvaRio.Droid.Services
{

    public class VersionAndroid : IAppVersion
    {
        public string GetVersion()
        {
            Context context = Android.App.Application.Context;
            PackageManager manager = context.PackageManager;
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            return info.VersionName;
        }

        public string GetBuild()
        {
            Context context = Android.App.Application.Context;
            PackageManager manager = context.PackageManager;
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            // The integer versionCode is returned as a decimal string, for example 42 becomes
            // "42".
            return info.VersionCode.ToString(); ;
        }


    }
}
