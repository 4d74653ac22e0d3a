// Stands in for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android: Forms.Init installs the stand-in platform
// services (main-thread dispatch, timers, named sizes, OpenUri printed, assemblies for DependencyService), the
// device info (Android, phone) and the system resources, and registers the [ExportRenderer] attributes as written.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>True once Init has run.</summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>The activity that called Init (the app casts it to its MainActivity).</summary>
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            PageDialogs.Subscribe();
            global::Android.Host.Screen.Install();
            if (IsInitialized)
                return;

            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}
