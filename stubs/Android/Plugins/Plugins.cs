// Stands in for the Android start-up calls of the plugins DalvaRio uses (their MonoAndroid builds):
// Acr.UserDialogs' UserDialogs.Init(Activity), Rg.Plugins.Popup's Popup.Init, XamEffects.Droid.Effects.Init,
// XamForms.Controls.Droid.Calendar.Init, Plugin.CurrentActivity, Plugin.Permissions' PermissionsImplementation
// and Xamarin.Essentials' Platform.Init. On Android these hook activity callbacks or make sure the linker keeps
// the plugin's renderers; the stand-in's dialogs, popups and screen work from the Forms side and the stand-in
// already knows the current activity (AndroidHost.CurrentActivity), so the calls have nothing left to do;
// PermissionsImplementation hands the activity's permission answers on to the Plugin.Permissions stand-in, and
// Platform.Init gives the Xamarin.Essentials stand-in the device's network state (AndroidHost.Connected).
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

/// <summary>UserDialogs.Init(Activity) for the shared Acr.UserDialogs stand-in (a static extension, so the
/// shared assembly keeps its own UserDialogs class).</summary>
public static class AcrUserDialogsAndroid
{
    extension(Acr.UserDialogs.UserDialogs)
    {
        public static void Init(Activity activity)
        {
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}

namespace XamEffects.Droid
{
    public static class Effects
    {
        public static void Init()
        {
        }
    }
}

namespace XamForms.Controls.Droid
{
    public static class Calendar
    {
        public static void Init()
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        static readonly ICurrentActivity current = new CurrentActivityImplementation();

        public static ICurrentActivity Current => current;

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public void Init(Activity activity, Bundle bundle)
            {
            }
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        static readonly PermissionsImplementation current = new PermissionsImplementation();

        public static PermissionsImplementation Current => current;

        /// <summary>Hands the activity's permission answers on to the plugin (Plugin.Permissions.DevicePermissions).</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                DevicePermissions.Current.SetAnswer(permissions[i], grantResults[i] == Permission.Granted);
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            Android.Host.AndroidHost.ReportNetwork();
        }
    }
}
