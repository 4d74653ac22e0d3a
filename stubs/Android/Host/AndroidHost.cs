// Stands in for the Android system around the app (activity manager, service and broadcast dispatch, the
// device's camera, gallery, account pickers, sensors and network): the host-side entry points that the
// screen, the example and the tests drive. Not an Android API.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Activity = Android.App.Activity;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Net;
using Android.Provider;
using Xamarin.Essentials;

namespace Android.Host
{
    /// <summary>The one account the stand-in device's Google and Facebook sign-in answer with.</summary>
    public sealed class StandInAccount
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>Profile picture URL, or null for none.</summary>
        public string PhotoUrl { get; set; }
    }

    public static class AndroidHost
    {
        static readonly object gate = new object();
        static readonly Stopwatch sinceBoot = Stopwatch.StartNew();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly HashSet<Type> started = new HashSet<Type>();
        static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Exception> crashes = new List<Exception>();
        static Application application;
        static Assembly appAssembly;
        static int startId;
        static int mediaCount;
        static TextWriter output;
        static bool connected = true;
        static readonly IWebProxy systemProxy = HttpClient.DefaultProxy;

        // ---- device settings ----

        /// <summary>Whether the device has a step-counter sensor (default: yes; the setting DALVARIO_STEP_COUNTER=none: no).</summary>
        public static bool HasStepCounter { get; set; } = System.Environment.GetEnvironmentVariable("DALVARIO_STEP_COUNTER") != "none";

        /// <summary>Whether the device has a network (default: yes). Without one, HTTP requests fail to connect and
        /// Xamarin.Essentials' Connectivity reports no access (ConnectivityChanged on the main thread), as on a phone.</summary>
        public static bool Connected
        {
            get => connected;
            set
            {
                connected = value;
                HttpClient.DefaultProxy = value ? systemProxy : new WebProxy("http://127.0.0.1:9");
                UiThread.Post(ReportNetwork);
            }
        }

        /// <summary>Xamarin.Essentials' Android part reads the network state (at Platform.Init and on each change).</summary>
        internal static void ReportNetwork()
            => Connectivity.SetState(connected ? NetworkAccess.Internet : NetworkAccess.None,
                connected ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0]);

        public static StandInAccount Account { get; set; } = new StandInAccount
        {
            Id = "108254690123457786421",
            Name = "Ana Souza",
            Email = "ana.souza@example.com",
        };

        /// <summary>The picture the camera takes and the gallery offers; null: the small JPEG shipped with the stand-in.</summary>
        public static string ImageFile { get; set; }

        // ---- folders ----

        /// <summary>The app's data folder: &lt;LocalApplicationData&gt;/DalvaRio.</summary>
        public static string DataDir
            => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "DalvaRio");

        /// <summary>External storage (Environment.ExternalStorageDirectory): DataDir/external.</summary>
        public static string ExternalStorageDir => Path.Combine(DataDir, "external");

        // ---- process and package ----

        /// <summary>The app's assembly (the one holding the launcher activity).</summary>
        public static Assembly AppAssembly
        {
            get
            {
                if (appAssembly == null)
                    appAssembly = FindLauncherType()?.Assembly;
                return appAssembly;
            }
            set => appAssembly = value;
        }

        public static Application Application
        {
            get
            {
                Application app;
                bool created = false;
                lock (gate)
                {
                    if (application == null)
                    {
                        application = new Application();
                        created = true;
                    }
                    app = application;
                }
                if (created)
                {
                    // The app's own files folder (Environment.SpecialFolder.Personal, as Xamarin.Android maps it) exists from the start.
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
                    app.OnCreate();
                }
                return app;
            }
        }

        public static string PackageName
            => Metadata("ApplicationId") ?? AppAssembly?.GetName().Name.ToLowerInvariant() ?? "app";

        internal static string VersionName
            => Metadata("ApplicationDisplayVersion")
               ?? AppAssembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0]
               ?? "1.0";

        internal static int VersionCode
            => int.TryParse(Metadata("ApplicationVersion"), out var code) ? code : 1;

        static string Metadata(string key)
            => AppAssembly?.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == key)?.Value;

        internal static readonly PackageManager PackageManager = new PackageManager();

        internal static readonly ContentResolver ContentResolver = new ContentResolver();

        /// <summary>
        /// The clock counts from this class's static initialisation, not from a device boot, so it
        /// starts near zero in each process.
        /// </summary>
        internal static long ElapsedRealtime => sinceBoot.ElapsedMilliseconds;

        internal static long ElapsedRealtimeNanos => (long)(sinceBoot.ElapsedTicks * (1_000_000_000.0 / Stopwatch.Frequency));

        internal static Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.AlarmService: return AlarmManager.Instance;
                case Context.ConnectivityService: return ConnectivityManager.Instance;
                case Context.NotificationService: return NotificationManager.Instance;
                case Context.SensorService: return SensorManager.Instance;
                // Any other name gives null in this stub, while Android serves many more system
                // services under other names, such as the location or vibrator services.
                default: return null;
            }
        }

        // ---- output ----

        /// <summary>Where toast, notification, log and open lines are written (default: Console.Out).</summary>
        public static TextWriter Out
        {
            get => output ?? Console.Out;
            set => output = value;
        }

        /// <summary>(kind, line) for each printed line; kind is "toast", "notification", "log" or "open".</summary>
        public static event Action<string, string> Printed;

        public static IReadOnlyList<string> Toasts
        {
            get { lock (toasts) return toasts.ToArray(); }
        }

        public static void ClearToasts()
        {
            lock (toasts)
                toasts.Clear();
        }

        /// <summary>The notifications now shown, by id, as printed ("title — text [progress]").</summary>
        public static IDictionary<int, string> Notifications => NotificationManager.Instance.Snapshot();

        public static IList<Exception> Crashes
        {
            get { lock (crashes) return crashes.ToArray(); }
        }

        internal static void Print(string kind, string line)
        {
            lock (gate)
                Out.WriteLine(line);
            Printed?.Invoke(kind, line);
        }

        internal static void ShowToast(string text)
        {
            lock (toasts)
                toasts.Add(text);
            Print("toast", "toast: " + text);
        }

        /// <summary>An exception escaped work on the main thread (or a worker the system runs): printed, raised
        /// through AndroidEnvironment.UnhandledExceptionRaiser and kept in Crashes. The process goes on.</summary>
        internal static void ReportCrash(Exception ex)
        {
            lock (crashes)
                crashes.Add(ex);
            Console.Error.WriteLine("FATAL EXCEPTION: " + (Thread.CurrentThread.Name ?? "thread") + System.Environment.NewLine + ex);
            Android.Runtime.AndroidEnvironment.Raise(ex);
        }

        // ---- app components ----

        static IEnumerable<Type> AppTypes()
        {
            var assemblies = appAssembly != null ? new[] { appAssembly } : CandidateAssemblies();
            foreach (var asm in assemblies)
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types)
                    if (t.IsClass && !t.IsAbstract)
                        yield return t;
            }
        }

        static IEnumerable<Assembly> CandidateAssemblies()
        {
            bool UsesAndroid(Assembly a)
                => !a.IsDynamic && a != typeof(AndroidHost).Assembly && a.GetReferencedAssemblies().Any(r => r.Name == typeof(AndroidHost).Assembly.GetName().Name);

            var loaded = AppDomain.CurrentDomain.GetAssemblies().Where(UsesAndroid).ToList();
            if (loaded.Count > 0)
                return loaded;
            var found = new List<Assembly>();
            foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name);
                    if (UsesAndroid(asm))
                        found.Add(asm);
                }
                catch (BadImageFormatException)
                {
                }
                catch (FileLoadException)
                {
                }
            }
            return found;
        }

        static Type FindLauncherType()
            => AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        static bool Declares(Type t, string action)
            => action != null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions != null && f.Actions.Contains(action));

        static Type ResolveService(Intent intent)
        {
            if (intent.ComponentType != null)
                return intent.ComponentType;
            return AppTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null && Declares(t, intent.Action));
        }

        // ---- activities ----

        public static Activity CurrentActivity
        {
            get { lock (stack) return stack.LastOrDefault(); }
        }

        public static IReadOnlyList<Activity> Activities
        {
            get { lock (stack) return stack.ToArray(); }
        }

        /// <summary>Raised on the main thread when the top activity changes; null when the last one has finished.</summary>
        public static event Action<Activity> ActivityChanged;

        /// <summary>Starts the [Activity(MainLauncher = true)] class of the loaded app, as the home screen does.</summary>
        public static Activity Launch() => Launch(null);

        public static Activity Launch(Assembly app)
        {
            if (app != null)
                appAssembly = app;
            var type = FindLauncherType() ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] class found.");
            appAssembly = type.Assembly;
            // The device's locale: a Brazilian phone (the app reads numbers, money and dates in its culture).
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("pt-BR");
            return UiThread.Send(() =>
            {
                var context = Application;
                Firebase.Iid.FirebaseInstanceId.EnsureToken();
                return Open(type, new Intent(context, type));
            });
        }

        /// <summary>Creates and shows an activity on the main thread: the old top pauses, the new one is
        /// created, started and resumed, then the old one stops (and finishes if it is NoHistory).</summary>
        static Activity Open(Type type, Intent intent)
        {
            var previous = CurrentActivity;
            if (previous != null && previous.Resumed)
            {
                previous.Resumed = false;
                previous.PerformPause();
            }
            // Intent flags and launch modes are not consulted, so each start pushes a new
            // instance, unlike Android, which honours flags such as clear-top or single-top.
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (stack)
                stack.Add(activity);
            activity.PerformCreate(null);
            activity.Started = true;
            activity.PerformStart();
            activity.Resumed = true;
            activity.PerformResume();
            if (previous != null)
            {
                // The activity is stopped without OnSaveInstanceState, which Android calls on an
                // activity that another one covers.
                if (previous.Started)
                {
                    previous.Started = false;
                    previous.PerformStop();
                }
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true && !previous.IsDestroyed)
                    Destroy(previous);
            }
            ActivityChanged?.Invoke(activity);
            return activity;
        }

        static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            if (activity.Resumed)
            {
                activity.Resumed = false;
                activity.PerformPause();
            }
            if (activity.Started)
            {
                activity.Started = false;
                activity.PerformStop();
            }
            lock (stack)
                stack.Remove(activity);
            activity.IsDestroyed = true;
            activity.PerformDestroy();
        }

        internal static void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            UiThread.Post(() =>
            {
                if (activity.IsDestroyed)
                    return;
                bool wasTop = CurrentActivity == activity;
                if (activity.Resumed)
                {
                    activity.Resumed = false;
                    activity.PerformPause();
                }
                lock (stack)
                    stack.Remove(activity);
                var next = CurrentActivity;
                if (wasTop && next != null)
                    Bring(next);
                Destroy(activity);
                if (wasTop)
                    ActivityChanged?.Invoke(next);
            });
        }

        static void Bring(Activity activity)
        {
            if (!activity.Started)
            {
                activity.PerformRestart();
                activity.Started = true;
                activity.PerformStart();
            }
            if (!activity.Resumed)
            {
                activity.Resumed = true;
                activity.PerformResume();
            }
        }

        /// <summary>Hardware back: the top activity's OnBackPressed.</summary>
        public static void Back() => UiThread.Post(() => CurrentActivity?.OnBackPressed());

        /// <summary>startActivity / startActivityForResult: an app activity, or one of the device's own
        /// (camera, gallery, Google and Facebook sign-in, a viewer), answered like the user would.</summary>
        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.ComponentType != null)
            {
                if (!typeof(Activity).IsAssignableFrom(intent.ComponentType))
                    throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.ComponentType.FullName);
                UiThread.Post(() => Open(intent.ComponentType, intent));
                return;
            }
            var target = intent.Action == Intent.ActionChooser ? intent.GetExtra<Intent>(Intent.ExtraIntent) ?? intent : intent;
            Result result;
            Intent data = null;
            switch (target.Action)
            {
                case MediaStore.ActionImageCapture:
                    // With no output URI the result carries no data, whereas Android's camera
                    // returns a thumbnail bitmap in the "data" extra.
                    var output = target.GetExtra<Android.Net.Uri>(MediaStore.ExtraOutput);
                    if (output != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
                        File.Copy(PictureFile(), output.Path, true);
                    }
                    result = Result.Ok;
                    break;
                // The picker answers at once with a fresh copy of the picture, so each pick yields
                // a new numbered file and content URI, for example IMG_0001.jpg under media id 1,
                // then IMG_0002.jpg under id 2.
                case Intent.ActionGetContent when target.Type != null && target.Type.StartsWith("image/"):
                    data = new Intent();
                    data.SetDataAndType(GalleryPicture(), "image/jpeg");
                    result = Result.Ok;
                    break;
                case Android.Gms.Auth.Api.SignIn.GoogleSignInAccount.ActionSignIn:
                    data = new Intent();
                    data.PutExtra(Android.Gms.Auth.Api.SignIn.GoogleSignInAccount.ExtraAccount,
                        new Android.Gms.Auth.Api.SignIn.GoogleSignInAccount(Account, target.GetBooleanExtra(Android.Gms.Auth.Api.SignIn.GoogleSignInAccount.ExtraServerAuthCodeRequested, false)));
                    result = Result.Ok;
                    break;
                case Xamarin.Facebook.Login.LoginManager.ActionLogin:
                    data = Xamarin.Facebook.Login.LoginManager.Answer(Account);
                    result = Result.Ok;
                    break;
                // Android would open a viewer app here; this stub only prints the URI and type,
                // then reports a canceled result if one was asked for.
                case Intent.ActionView:
                    Print("open", "open " + target.Data + (target.Type != null ? " (" + target.Type + ")" : ""));
                    result = Result.Canceled;
                    break;
                default:
                    // GET_CONTENT for a type that does not start with "image/" also lands here and
                    // throws, whereas a real device may offer a file picker for it.
                    throw new ActivityNotFoundException("No Activity found to handle " + target);
            }
            if (requestCode < 0 || !(from is Activity caller))
                return;
            // The other activity covers the caller, then returns its result.
            UiThread.Post(() =>
            {
                if (caller.Resumed)
                {
                    caller.Resumed = false;
                    caller.PerformPause();
                }
                if (caller.Started)
                {
                    caller.Started = false;
                    caller.PerformStop();
                }
                UiThread.Post(() =>
                {
                    if (caller.IsDestroyed)
                        return;
                    if (!caller.Started)
                    {
                        caller.PerformRestart();
                        caller.Started = true;
                        caller.PerformStart();
                    }
                    caller.PerformActivityResult(requestCode, result, data);
                    if (!caller.Resumed)
                    {
                        caller.Resumed = true;
                        caller.PerformResume();
                    }
                });
            });
        }

        static string PictureFile()
        {
            if (ImageFile != null)
                return ImageFile;
            var file = Path.Combine(DataDir, "device", "camera.jpg");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (var res = typeof(AndroidHost).Assembly.GetManifestResourceStream("android-data/sample.jpg"))
                using (var f = File.Create(file))
                    res.CopyTo(f);
            }
            return file;
        }

        static Android.Net.Uri GalleryPicture()
        {
            var id = Interlocked.Increment(ref mediaCount);
            var file = Path.Combine(ExternalStorageDir, "DCIM", "Camera", "IMG_" + id.ToString("0000") + ".jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(PictureFile(), file, true);
            return ContentResolver.Publish("media/external/images/media/" + id, file);
        }

        // ---- services ----

        internal static ComponentName StartService(Intent intent)
        {
            var type = ResolveService(intent);
            if (type == null)
                return null;
            lock (services)
                started.Add(type);
            UiThread.Post(() =>
            {
                Service service;
                lock (services)
                    services.TryGetValue(type, out service);
                if (service == null)
                {
                    service = (Service)Activator.CreateInstance(type);
                    lock (services)
                        services[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, Interlocked.Increment(ref startId));
            });
            return new ComponentName(PackageName, type.FullName);
        }

        internal static bool StopService(Intent intent)
        {
            var type = ResolveService(intent);
            if (type == null)
                return false;
            bool wasStarted;
            lock (services)
                wasStarted = started.Remove(type);
            if (wasStarted)
                UiThread.Post(() =>
                {
                    Service service;
                    lock (services)
                    {
                        if (!services.TryGetValue(type, out service))
                            return;
                        services.Remove(type);
                    }
                    service.OnDestroy();
                    if (service.ForegroundId != 0)
                        service.StopForeground(true);
                });
            return wasStarted;
        }

        /// <summary>The running services (created and not destroyed).</summary>
        public static IReadOnlyList<Service> Services
        {
            get { lock (services) return services.Values.ToArray(); }
        }

        // ---- broadcasts ----

        internal static void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
        }

        /// <summary>The device finished booting: BOOT_COMPLETED to the manifest receivers ([BroadcastReceiver] with a
        /// matching [IntentFilter]) and to the registered ones.</summary>
        public static void Boot() => Broadcast(new Intent(Intent.ActionBootCompleted));

        static void Broadcast(Intent intent)
        {
            UiThread.Post(() =>
            {
                var context = Application;
                foreach (var type in AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && Declares(t, intent.Action)))
                    ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(context, intent);
                List<BroadcastReceiver> registered;
                lock (receivers)
                    registered = receivers.Where(r => r.Value.Matches(intent)).Select(r => r.Key).ToList();
                foreach (var receiver in registered)
                    receiver.OnReceive(context, intent);
            });
        }

        // ---- Firebase messages ----

        /// <summary>An FCM data message: delivered to the app's FirebaseMessagingService (created on the main thread if
        /// needed) on a messaging worker thread, as FCM does. Returns when OnMessageReceived has returned (at once
        /// when called on the main thread).</summary>
        public static void Push(IDictionary<string, string> data)
        {
            var type = AppTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t));
            if (type == null)
                return;
            var service = (Firebase.Messaging.FirebaseMessagingService)UiThread.Send(() =>
            {
                var s = (Service)Activator.CreateInstance(type);
                s.OnCreate();
                return s;
            });
            var message = new Firebase.Messaging.RemoteMessage(new Dictionary<string, string>(data), null);
            var worker = new Thread(() =>
            {
                try
                {
                    service.OnMessageReceived(message);
                }
                catch (Exception ex)
                {
                    ReportCrash(ex);
                }
                // The messaging service stops itself once the message is handled.
                UiThread.Post(service.OnDestroy);
            }) { IsBackground = true, Name = "Firebase-Messaging" };
            worker.Start();
            if (!UiThread.IsCurrent)
                worker.Join();
        }

        // ---- sensors ----

        /// <summary>A step-counter reading: the total steps since the device booted.</summary>
        public static void SensorSteps(float total) => UiThread.Post(() => SensorManager.Instance.Deliver(SensorType.StepCounter, new[] { total }));

        /// <summary>One accelerometer reading (m/s²).</summary>
        public static void SensorAccel(float x, float y, float z) => UiThread.Post(() => SensorManager.Instance.Deliver(SensorType.Accelerometer, new[] { x, y, z }));

        // ---- end ----

        /// <summary>The process ends: the main looper stops; no lifecycle callbacks run (as when Android kills it).</summary>
        public static void Quit() => UiThread.Quit();

        /// <summary>For tests: forget activities, services, receivers, alarms, notifications, toasts, sensor listeners,
        /// crashes and cached preferences (files on disk stay), as a fresh process would start.</summary>
        public static void Reset()
        {
            lock (stack)
                stack.Clear();
            lock (services)
            {
                services.Clear();
                started.Clear();
            }
            lock (receivers)
                receivers.Clear();
            lock (toasts)
                toasts.Clear();
            lock (crashes)
                crashes.Clear();
            lock (gate)
                application = null;
            AlarmManager.Instance.Clear();
            PendingIntent.Clear();
            NotificationManager.Instance.Clear();
            SensorManager.Instance.Clear();
            SharedPreferences.ForgetAll();
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
