// Test harness: starts the server stand-in and the app in this process the way example/ does (server on a free
// 127.0.0.1 port, DALVARIO_SERVER set, the launcher activity launched on the Android stand-in), with HOME and
// LocalApplicationData pointed at a fresh temp folder so the SQLite file, the preferences and the server's records
// start empty; then drives the screen (Android.Host.Screen) and hands back what it shows.
// Each harness is a new "process": the previous app's main thread, activities, pages, subscriptions and static state
// are dropped before the launch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Host;
using Xamarin.Forms;
using Xunit;

// The app keeps process-wide state (Application.Current, the main thread, its own statics): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvaRio.Tests
{
    public sealed class AppHarness : IDisposable
    {
        static readonly string[] AppSideAssemblies = { "DalvaRio", "DalvaRio.Service", "DalvaRio.Droid" };

        static readonly string[] StubPrefixes =
        {
            "Acr.", "Rg.Plugins.Popup", "Prism", "FFImageLoading", "Microcharts", "SkiaSharp.Views.Forms", "DLToolkit.",
            "XamForms.", "CarouselView.", "XamEffects", "SkiaRate.", "Plugin.", "Microsoft.AppCenter", "Xamarin.Essentials",
        };

        static readonly string RunId = Guid.NewGuid().ToString("N").Substring(0, 12);

        readonly Dictionary<string, string> savedEnvironment = new Dictionary<string, string>();
        bool disposed;

        AppHarness(string home)
        {
            Home = home;
        }

        /// <summary>The fresh folder that is HOME (and LocalApplicationData's parent) for this run.</summary>
        public string Home { get; }

        /// <summary>The server stand-in's base URL (also in DALVARIO_SERVER).</summary>
        public string ServerUrl { get; private set; }

        /// <summary>Starts the server stand-in and the app with empty data, and waits until LoginPage (or the first page) is shown.</summary>
        public static AppHarness Start()
        {
            // The same folder for each start of this test run, emptied first (and the pooled SQLite connections to it
            // closed): a path the app keeps in a static readonly field (DbData.DbFilePath), which no reset reaches,
            // stays the new "process"'s own.
            var home = Path.Combine(Path.GetTempPath(), "dalvario-test-" + RunId);
            SQLite.SQLiteAsyncConnection.ResetPool();
            if (Directory.Exists(home))
                Directory.Delete(home, true);
            Directory.CreateDirectory(home);
            var harness = new AppHarness(home);
            harness.PointAt(home);
            harness.StartServer();
            harness.Launch();
            return harness;
        }

        /// <summary>Ends the app as the system would and starts it again (same data, same server).</summary>
        public void Restart()
        {
            Launch();
        }

        /// <summary>Ends the app and the server stand-in and starts both again on the same data, as a second start of the example does.</summary>
        public void RestartWithServer()
        {
            StartServer(new Uri(ServerUrl).Port);
            Launch();
        }

        // ---- the screen ----

        public string Screen => Android.Host.Screen.Render();

        public string Tap(string text) => Android.Host.Screen.Tap(text);

        public string Type(string field, string text) => Android.Host.Screen.Type(field, text);

        public string Pick(string picker, string item) => Android.Host.Screen.Pick(picker, item);

        public string Date(string picker, string yyyyMMdd) => Android.Host.Screen.Date(picker, yyyyMMdd);

        public string Time(string picker, string hhmm) => Android.Host.Screen.Time(picker, hhmm);

        public string Toggle(string name) => Android.Host.Screen.Toggle(name);

        public string Back() => Android.Host.Screen.Back();

        public string SensorSteps(float total) => Android.Host.Screen.SensorSteps(total);

        public string SensorAccel(float x, float y, float z) => Android.Host.Screen.SensorAccel(x, y, z);

        public string Push(IDictionary<string, string> data) => Android.Host.Screen.Push(data);

        public string Boot() => Android.Host.Screen.Boot();

        public string Wait(double seconds) => Android.Host.Screen.Wait(seconds);

        /// <summary>Runs command lines as typed on standard input (one per line) and returns the screen after the last.</summary>
        public string Run(string commands)
        {
            string screen = Screen;
            foreach (var line in commands.Split('\n'))
            {
                if (line.Trim().Length > 0)
                    screen = Android.Host.Screen.Execute(line.Trim());
            }
            return screen;
        }

        /// <summary>Waits until the UI is idle.</summary>
        public bool WaitIdle() => Android.Host.Screen.WaitIdle();

        // ---- start ----

        void PointAt(string home)
        {
            Set("HOME", home);
            Set("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
            Set("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        }

        void Set(string name, string value)
        {
            if (!savedEnvironment.ContainsKey(name))
                savedEnvironment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        void StartServer(int port = 0)
        {
            StubServer.StubServer.StopAsync().GetAwaiter().GetResult();
            ServerUrl = StubServer.StubServer.StartAsync(port, Path.Combine(Home, ".local", "share", "DalvaRioServer")).GetAwaiter().GetResult();
            Set("DALVARIO_SERVER", ServerUrl);
        }

        void Launch()
        {
            FreshProcess();
            AndroidHost.Launch(typeof(DalvaRio.Droid.SplashActivity).Assembly);
            Android.Host.Screen.WaitIdle();
        }

        /// <summary>What a new process would start with: a new main thread; no activities, pages, subscriptions,
        /// dialogs or cached services; the app's and the stand-ins' statics back to their initial values.</summary>
        static void FreshProcess()
        {
            // Work the last app still had under way (a reply, a timer) finishes before its process ends.
            if (!UiThread.HasQuit && Application.Current != null)
                Android.Host.Screen.WaitIdle();
            AndroidHost.Quit();
            UiThread.Start();
            AndroidHost.Reset();
            Android.Host.Screen.Reset();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            Application.ClearCurrent();
            ClearDependencyInstances();
            // The runtime runs a type initializer once only, so the initial values are taken before the first launch.
            if (initialValues == null)
                initialValues = InitialStatics();
            foreach (var entry in initialValues)
            {
                try
                {
                    entry.Key.SetValue(null, entry.Value);
                }
                catch (Exception)
                {
                    // A field that cannot be set keeps its value.
                }
            }
        }

        /// <summary>DependencyService keeps one instance per implementation once asked: dropped, as a new process has none.</summary>
        static void ClearDependencyInstances()
        {
            var field = typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.NonPublic | BindingFlags.Static);
            if (!(field?.GetValue(null) is IDictionary implementations))
                return;
            foreach (var data in implementations.Values.Cast<object>().Where(d => d != null).ToList())
            {
                var property = data.GetType().GetProperty("GlobalInstance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (property != null && property.CanWrite)
                    property.SetValue(data, null);
                else
                    data.GetType().GetField("GlobalInstance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(data, null);
            }
        }

        static Dictionary<FieldInfo, object> initialValues;

        /// <summary>The settable statics of the app's assemblies and the stand-ins, as their type initializers left them.</summary>
        static Dictionary<FieldInfo, object> InitialStatics()
        {
            var values = new Dictionary<FieldInfo, object>();
            foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                if (!AppSideAssemblies.Contains(name) && !StubPrefixes.Any(p => name.StartsWith(p, StringComparison.Ordinal)))
                    continue;
                foreach (var type in Types(Assembly.Load(new AssemblyName(name))))
                {
                    if (type.IsInterface || type.IsEnum || type.ContainsGenericParameters)
                        continue;
                    try
                    {
                        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                            if (!field.IsLiteral && !field.IsInitOnly)
                                values[field] = field.GetValue(null);
                    }
                    catch (Exception)
                    {
                        // A type whose initializer fails here has nothing to put back.
                    }
                }
            }
            return values;
        }

        static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            if (!UiThread.HasQuit)
                Android.Host.Screen.WaitIdle();
            AndroidHost.Quit();
            StubServer.StubServer.StopAsync().GetAwaiter().GetResult();
            foreach (var pair in savedEnvironment)
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            try
            {
                Directory.Delete(Home, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
