// Stands in for Android.Net Uri/ConnectivityManager/NetworkInfo (Mono.Android). The stand-in device is online
// unless AndroidHost.Connected is set false (ActiveNetworkInfo is then null, as with no network on Android).
using Android.Host;
using Android.OS;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme
        {
            get
            {
                // Takes text up to the first colon anywhere, so "a/b:c" gives "a/b"; Android gives
                // null when '/', '?' or '#' precedes the colon.
                int i = text.IndexOf(':');
                return i > 0 ? text.Substring(0, i) : null;
            }
        }

        /// <summary>The decoded path.</summary>
        public string Path => System.Uri.TryCreate(text, System.UriKind.Absolute, out var u)
            ? (u.IsFile ? u.LocalPath : System.Uri.UnescapeDataString(u.AbsolutePath))
            : null;

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo()
        {
        }

        public bool IsConnected => true;

        public bool IsConnectedOrConnecting => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        internal static readonly ConnectivityManager Instance = new ConnectivityManager();

        ConnectivityManager()
        {
        }

        public NetworkInfo ActiveNetworkInfo => AndroidHost.Connected ? new NetworkInfo() : null;
    }
}
