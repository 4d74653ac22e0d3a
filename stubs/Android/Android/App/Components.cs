// Stands in for Android.App.Activity, Application and Service (Mono.Android): the component classes whose
// lifecycle methods the stand-in system (Android.Host.AndroidHost) calls on the main thread.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public class Activity : ContextThemeWrapper
    {
        Android.Views.Window window;

        public Activity()
        {
        }

        /// <summary>
        /// Both arguments are ignored here, whereas in Mono.Android this constructor ties the new
        /// instance to the existing Java object it is handed.
        /// </summary>
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Intent Intent { get; set; }

        internal bool Resumed;

        internal bool Started;

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        public Android.Views.Window Window => window ?? (window = new Android.Views.Window(this));

        /// <summary>
        /// These lifecycle hooks have empty bodies, and nothing checks that an override calls the
        /// base method; Android throws SuperNotCalledException when an override of onCreate,
        /// onStart, onRestart, onResume, onPause, onStop or onDestroy skips it.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>The hardware back key; by default the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void Finish() => AndroidHost.FinishActivity(this);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);

        public void RunOnUiThread(Action action)
        {
            if (UiThread.IsCurrent)
                action();
            else
                UiThread.Post(action);
        }

        internal void PerformCreate(Bundle state) => OnCreate(state);

        internal void PerformStart() => OnStart();

        internal void PerformRestart() => OnRestart();

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The application context of the process.</summary>
        public static global::Android.Content.Context Context => AndroidHost.Application;

        public virtual void OnCreate()
        {
        }
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        /// <summary>Makes the service a foreground service and posts its ongoing notification.</summary>
        public void StartForeground(int id, Notification notification)
        {
            ForegroundId = id;
            NotificationManager.Instance.Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && ForegroundId != 0)
                NotificationManager.Instance.Cancel(ForegroundId);
            ForegroundId = 0;
        }

        /// <summary>Stops this service, as Context.StopService does for it.</summary>
        public void StopSelf() => AndroidHost.StopService(new Intent(this, GetType()));

        internal int ForegroundId { get; private set; }
    }
}
