/*
 * Hosts the Forms app on Android and acts as the hub for activity and permission results. OnCreate
 * sets the toolbar layouts and VM policy, starts the UI plugins, chains the startup permission
 * requests, installs toast handlers for unhandled exceptions, subscribes to the pedometer message
 * and loads App. Services register a one-shot callback through ConfigureActivityResultCallback
 * before starting an activity. OnActivityResult runs that callback, sends request code 2 to
 * GoogleManager and passes every result to the Facebook callback manager. Each permission answer
 * moves the startup chain on.
 */
using System;
using Android.App;
using Prism;
using Prism.Ioc;
using FFImageLoading.Forms.Platform;
using DalvaRio.Shared;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android;
using Android.Content.PM;
using Android.Content;
using Android.Widget;
using Android.OS;
using XamEffects.Droid;
using XamForms.Controls;
using Xamarin.Forms.Platform.Android;
using Android.Runtime;
using Plugin.Permissions;
using Plugin.CurrentActivity;
using Newtonsoft.Json.Linq;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using DalvaRio.Infra;

namespace DalvaRio.Droid
{
    /// <summary>
    /// Portrait only; orientation and screen-size changes are handled in place rather than by
    /// recreating the activity.
    /// </summary>
    [Activity(Label = "DalvaRio", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity, IComponentCallbacks2
    {
        /// <summary>
        /// Single slot: a second registration before a result replaces the first.
        /// </summary>
        private Action<int, Android.App.Result, Intent> _activityResultCallback;

        protected override void OnCreate(Bundle bundle)
        {
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            // Set before base.OnCreate, which reads them to inflate the tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Inicialize User Dialogs
            Acr.UserDialogs.UserDialogs.Init(this);

            // pop-up
            Rg.Plugins.Popup.Popup.Init(this, bundle);

            // Caching images
            CachedImageRenderer.Init(true);

            // animação de botões
            Effects.Init();
            // Asks for each permission at startup, one after another as each answer arrives. The request
            // codes are the same ones CameraService uses.
            RequestNextStartupPermission();

            AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                // Both handlers only show the exception text as a long toast.
                Toast.MakeText(this, args.Exception.ToString(), ToastLength.Long).Show();
            };
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                Toast.MakeText(this, e.ExceptionObject.ToString(), ToastLength.Long).Show();
            };
            global::Xamarin.Forms.Forms.Init(this, bundle);
            XamForms.Controls.Droid.Calendar.Init();
            CrossCurrentActivity.Current.Init(this, bundle);

            // The home load asks for the pedometer: the step counter where the device has one,
            // else the accelerometer.
            Xamarin.Forms.MessagingCenter.Subscribe<object>(this, "StartSteps", (sender) =>
            {
                // When the IPedometer service reports false, ServiceNoSensor is started instead.
                if (!Xamarin.Forms.DependencyService.Get<IPedometer>().StartService())
                    StartService(new Intent(this, typeof(Services.ServiceNoSensor)));
            });

            LoadApplication(new App(new AndroidInitializer()));
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Index of the next startup permission to check; it only grows, so each permission is
        /// considered once per activity instance.
        /// </summary>
        private int _startupPermissionStep;

        private void RequestNextStartupPermission()
        {
            string[] startupPermissions = { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage };
            int[] startupCodes = { 101, 103, 102 };
            // Granted permissions are skipped; the first denied one is requested and the loop
            // returns until its answer arrives. Example: camera granted and write denied moves the
            // step from 0 to 2 and requests code 103; the answer then leads to the read check.
            while (_startupPermissionStep < startupPermissions.Length)
            {
                int i = _startupPermissionStep++;
                if (ContextCompat.CheckSelfPermission(this, startupPermissions[i]) == Permission.Denied)
                {
                    ActivityCompat.RequestPermissions(this, new string[] { startupPermissions[i] }, startupCodes[i]);
                    return;
                }
            }
        }

        public void ConfigureActivityResultCallback(Action<int, Android.App.Result, Intent> callback)
        {
            _activityResultCallback = callback;
        }



        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Plugin.Permissions sees the answer first; any answer, including ones to
            // CameraService's requests, then advances the startup chain.
            RequestNextStartupPermission();
        }

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (_activityResultCallback != null)
            {
                // Runs for whatever request code arrives, then clears, so one registration serves
                // one result.
                _activityResultCallback?.Invoke(requestCode, resultCode, data);
                _activityResultCallback = null;
            }

            if (requestCode == 2)
            {
                var state = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                // Not awaited; GoogleManager reports through its own delegate.
                GoogleManager.Instance.OnAuthCompletedAsync(state);
            }

            var facebookManager = Xamarin.Forms.DependencyService.Get<IFacebookManager>() as DalvaRio.Droid.Infra.FacebookManager;
            if (facebookManager != null)
            {
                // Every result, whatever its code, is also offered to the Facebook callback
                // manager when that service is the Android FacebookManager.
                facebookManager._callbackManager?.OnActivityResult(requestCode, (int)resultCode, data);
            }
        }

        public void onTrimMemory(int level)
        {
            // Every level, listed or not, ends in the same full GC.Collect.
            switch (level)
            {
                case ComponentCallbacks2.TrimMemoryUiHidden:
                    {
                        System.GC.Collect();
                        break;
                    }
                case ComponentCallbacks2.TrimMemoryRunningCritical:
                case ComponentCallbacks2.TrimMemoryRunningLow:
                case ComponentCallbacks2.TrimMemoryRunningModerate:
                    {
                        System.GC.Collect();
                        break;
                    }
                case ComponentCallbacks2.TrimMemoryBackground:
                case ComponentCallbacks2.TrimMemoryComplete:
                case ComponentCallbacks2.TrimMemoryModerate:
                    {
                        System.GC.Collect();
                        break;
                    }
                default:
                    {
                        System.GC.Collect();
                        break;
                    }
            }
        }

        /// <summary>
        /// Prism hook for platform types; it registers none.
        /// </summary>
        public class AndroidInitializer : IPlatformInitializer
        {
            public void RegisterTypes(IContainerRegistry container)
            {
            }
        }
    }
}
