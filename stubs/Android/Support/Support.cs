// Stands in for the Android Support libraries (Xamarin.Android.Support.v4/v7): ActivityCompat/ContextCompat
// permission calls (the stand-in device grants every permission, and a request is answered at once with
// Granted), NotificationCompat, FileProvider (content uris the stand-in's ContentResolver opens), and the
// FragmentActivity/AppCompatActivity bases of Forms' activity.
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
    }

    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // The new array holds Permission's zero value, Granted, in every slot, so each request
            // comes back granted with no prompt; Android shows the user a dialog that can answer
            // Denied.
            var results = new Permission[permissions.Length];
            UiThread.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }

    public class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string cs)
            {
                Text = cs;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification.Builder builder;
            bool autoCancel;
            int defaults;
            long when;
            string contentInfo;
            Style style;

            public Builder(Context context, string channelId)
            {
                builder = new Notification.Builder(context, channelId);
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                this.autoCancel = autoCancel;
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                this.defaults = defaults;
                return this;
            }

            public Builder SetWhen(long when)
            {
                this.when = when;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                builder.SetContentTitle(title);
                return this;
            }

            public Builder SetContentText(string text)
            {
                builder.SetContentText(text);
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                builder.SetSmallIcon(icon);
                return this;
            }

            public Builder SetContentInfo(string info)
            {
                contentInfo = info;
                return this;
            }

            public Builder SetStyle(Style style)
            {
                this.style = style;
                return this;
            }

            public Notification Build()
            {
                var n = builder.Build();
                n.AutoCancel = autoCancel;
                n.Defaults = defaults;
                if (when != 0)
                    n.When = when;
                n.ContentInfo = contentInfo;
                n.BigText = (style as BigTextStyle)?.Text;
                return n;
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://authority/external/&lt;path below external storage&gt; (or /files/ for app files).</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var full = Path.GetFullPath(file.AbsolutePath);
            // The two roots are fixed here, external storage and the app's files folder, with the
            // names external and files; Android's FileProvider takes its roots and their names
            // from the paths XML that the manifest gives for the authority.
            foreach (var root in new Dictionary<string, string> { ["external"] = AndroidHost.ExternalStorageDir, ["files"] = Path.Combine(AndroidHost.DataDir, "files") })
            {
                var rel = Path.GetRelativePath(Path.GetFullPath(root.Value), full);
                if (!rel.StartsWith("..") && !Path.IsPathRooted(rel))
                    return ContentResolver.Publish(authority + "/" + root.Key + "/" + rel.Replace('\\', '/'), full);
            }
            throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + full);
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}
