// Stands in for the platform services of Xamarin.Forms.Platform.Android (AndroidPlatformServices, AndroidTicker,
// the Android DeviceInfo and ResourcesProvider): what Forms asks of the platform, on the Android stand-in's main
// thread. Device.OpenUri is printed as "open <uri>"; timers run on the main looper; animations finish at once
// (as on a phone with animations turned off), so no frame clock keeps the UI busy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Forms.Platform.Android.ResourcesProvider))]

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient httpClient = new HttpClient();

        public bool IsInvokeRequired => !UiThread.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whereas Forms on Android follows the device's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            UiThread.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker();
        }

        /// <summary>The app's assemblies (not the framework's): DependencyService and the registrar scan them.</summary>
        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsFramework(a.GetName().Name)).ToArray();
        }

        static bool IsFramework(string name)
        {
            return name == null || name == "mscorlib" || name == "netstandard" || name == "System" || name.StartsWith("System.", StringComparison.Ordinal)
                || name.StartsWith("Microsoft.", StringComparison.Ordinal) || name.StartsWith("xunit", StringComparison.OrdinalIgnoreCase)
                || name.StartsWith("testhost", StringComparison.OrdinalIgnoreCase);
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>Android's named font sizes, in dp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default:
                    if (targetElementType == typeof(Entry) || targetElementType == typeof(Editor) || targetElementType == typeof(SearchBar))
                        return 18;
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>Only the local stand-ins are reached (127.0.0.1); any other host gives no stream.</summary>
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri == null || !uri.IsLoopback)
                return null;
            var response = await httpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFolder(Path.Combine(AndroidHost.DataDir, "files", ".config"));
        }

        /// <summary>The browser or app that would open the address: printed.</summary>
        public void OpenUriAction(Uri uri)
        {
            // Forms on Android starts a view intent for the address instead of printing it.
            AndroidHost.Print("open", "open " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            PlatformTimers.Start(interval, callback);
        }

        public void QuitApplication()
        {
            (Forms.Context as global::Android.App.Activity)?.Finish();
        }

        /// <summary>What a native view would measure: text by its length, other views a small square.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Entry)?.Placeholder;
            double width = text != null ? Math.Max(1, text.Length) * 8 : 40;
            double height = text != null ? 20 : 40;
            // Text wraps only under a finite width limit. For example, 30 characters measure 240
            // wide, so a limit of 100 gives ceil(2.4) = 3 lines and a size of 100 by 60.
            if (!double.IsInfinity(widthConstraint) && widthConstraint >= 0 && width > widthConstraint)
            {
                double lines = Math.Ceiling(width / Math.Max(1, widthConstraint));
                width = widthConstraint;
                height *= lines;
            }
            return new SizeRequest(new Size(width, height));
        }
    }

    /// <summary>Device.StartTimer on the main looper. Counts timers of under a second that have not fired yet, for the screen's idle wait.</summary>
    internal static class PlatformTimers
    {
        static int pendingShort;

        public static int PendingShort => Volatile.Read(ref pendingShort);

        public static void Start(TimeSpan interval, Func<bool> callback)
        {
            bool isShort = interval < TimeSpan.FromSeconds(1);
            if (isShort)
                Interlocked.Increment(ref pendingShort);
            Schedule(interval, callback, isShort);
        }

        static void Schedule(TimeSpan interval, Func<bool> callback, bool firstShort)
        {
            UiThread.PostDelayed(() =>
            {
                if (firstShort)
                    Interlocked.Decrement(ref pendingShort);
                if (callback())
                    Schedule(interval, callback, false);
            }, interval);
        }

        public static void Reset()
        {
            Volatile.Write(ref pendingShort, 0);
        }
    }

    /// <summary>The animation clock. SystemEnabled is false (animations off), so Forms completes animations at once.</summary>
    internal sealed class AndroidTicker : Ticker
    {
        bool running;

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            running = true;
            Tick();
        }

        protected override void DisableTimer()
        {
            running = false;
        }

        void Tick()
        {
            UiThread.PostDelayed(() =>
            {
                if (!running)
                    return;
                SendSignals();
                if (running)
                    Tick();
            }, TimeSpan.FromMilliseconds(16));
        }
    }

    /// <summary>A phone in portrait: 1080x1920 pixels at 3x, 360x640 dp.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            // Fixed at portrait in this stub. Forms' own device info follows the screen as it
            // turns and takes its sizes from the display, not from constants.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The system styles (Device.Styles) Forms reads when the application starts.</summary>
    public sealed class ResourcesProvider : ISystemResourcesProvider
    {
        ResourceDictionary dictionary;

        public IResourceDictionary GetSystemResources()
        {
            if (dictionary != null)
                return dictionary;
            dictionary = new ResourceDictionary();
            dictionary[Device.Styles.TitleStyleKey] = LabelStyle(24);
            dictionary[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.BodyStyleKey] = LabelStyle(14);
            dictionary[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            dictionary[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return dictionary;
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>Forms' store for downloaded images: a folder in the app's data.</summary>
    internal sealed class IsolatedStorageFolder : IIsolatedStorageFile
    {
        readonly string root;

        public IsolatedStorageFolder(string root)
        {
            this.root = root;
        }

        string Full(string path) => Path.Combine(root, path ?? "");

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            var full = Full(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return Task.FromResult<Stream>(new FileStream(full, mode, access, share));
        }
    }
}
