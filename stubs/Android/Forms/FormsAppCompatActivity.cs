// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a Forms
// application. LoadApplication makes the app Application.Current; the activity's start, stop and restart become
// the app's OnStart, OnSleep and OnResume; the hardware back button goes to the Forms pages first (the modal or
// main page's OnBackButtonPressed, a modal popped) and finishes the activity when no page handles it.
using System;
using System.Linq;
using Android.OS;
using Android.Support.V7.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        bool started;
        bool sleeping;

        /// <summary>Layout ids of the tab bar and toolbar (nothing is inflated here).</summary>
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>The application this activity hosts (the screen reads it).</summary>
        internal Application FormsApplication => application;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            this.application = application;
            Application.SetCurrentApplication(application);
            FormsScreen.Attach(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (!started)
            {
                started = true;
                application.SendStart();
            }
            else if (sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application != null && started && !sleeping)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        public override void OnBackPressed()
        {
            if (SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }

        /// <summary>The top page (modal, else main) handles back; else a modal is popped. False when nothing handled it.</summary>
        bool SendBackButtonPressed()
        {
            if (application == null)
                return false;
            var modals = application.NavigationProxy.ModalStack;
            Page top = modals.Count > 0 ? modals[modals.Count - 1] : application.MainPage;
            if (top == null)
                return false;
            if (top.SendBackButtonPressed())
                return true;
            if (modals.Count > 0)
            {
                application.NavigationProxy.PopModalAsync(false);
                return true;
            }
            return false;
        }
    }
}
