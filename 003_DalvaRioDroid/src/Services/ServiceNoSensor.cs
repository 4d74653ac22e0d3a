using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Java.Lang;
using DalvaRio.Droid.StepControlNoSensor;
using System;
using System.Runtime.CompilerServices;
using JavaSystem = Java.Lang.JavaSystem;

namespace DalvaRio.Droid.Services
{
    /// <summary>
    /// Step service for devices without a step counter. It counts through the accelerometer via
    /// StartNoSensor and reschedules itself every hour.
    /// </summary>
    [Android.App.Service(Enabled = true)]
    [IntentFilter(new string[] { "ServiceNoSensor" })]
    public class ServiceNoSensor : Android.App.Service
    {
        // Shares id 10000 and channel "MySaudeStep" with ServiceWithSensor. Both services
        // therefore update the same notification.
        public const int NOTIFICATION_ID = 10000;
        bool _warningState;
        public bool run = false;
        public const string BROADCASTFILTER = Intent.ActionBootCompleted;
        public static readonly string CHANNEL_ID = "MySaudeStep";

        // Static so that the listener survives service restarts. OnStartCommand creates it only
        // once while _startNoSensor is not null.
        public static Sensor _countSensor;
        public static SensorManager _sensorManager;
        public static StartNoSensor _startNoSensor;
        public BootCompletedIntentReceiver bootCompleted;

        public bool WarningState
        {
            get { return _warningState; }
            set { _warningState = value; }
        }


        public ServiceNoSensor()
        {
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            CreateNotificationChannel();

            // Registers a receiver for BOOT_COMPLETED with bootCompleted as the receiver object.
            RegisterReceiver(bootCompleted, new IntentFilter(BROADCASTFILTER));
        }

        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            var name = new Java.Lang.String("MySaude StepCounter");
            var description = "Serviço de contador de passos";
            // Min importance keeps the ongoing step notification quiet and collapsed.
            var channel = new NotificationChannel(CHANNEL_ID, name, NotificationImportance.Min)
            {
                Description = description
            };


            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }



        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {

            // Every start schedules a restart one hour later. Request code 10 with UpdateCurrent
            // replaces any pending alarm, so only one restart is ever queued.
            var alarmManager = (AlarmManager)ApplicationContext.GetSystemService(AlarmService);

            //1 - A continuação da instancia do serviço 
            var intentNew = new Intent(this, typeof(ServiceNoSensor));
            intentNew.PutExtra("warning", _warningState);
            //2 - PendingIntent is used as the second parameter. This will do the actual starting of the service, idempotent of any step running.
            var pintent = PendingIntent.GetService(ApplicationContext, 10, intentNew, PendingIntentFlags.UpdateCurrent);
            // AlarmType.Rtc does not wake the device, so while it sleeps the restart is delayed
            // until it next wakes.
            alarmManager.Set(AlarmType.Rtc, JavaSystem.CurrentTimeMillis() + AlarmManager.IntervalHour, pintent);


            #region

            // Repeated start commands reuse the existing listener rather than registering a second
            // one.
            if (_startNoSensor == null)
            {
                _sensorManager = (SensorManager)GetSystemService(Context.SensorService);
                _countSensor = _sensorManager.GetDefaultSensor(SensorType.Accelerometer);
                _startNoSensor = new StartNoSensor(_countSensor, _sensorManager);
            }

            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                var notificationBuilder = new Notification.Builder(this)
                                                           .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                                                           .SetContentTitle("Contando Passos")
                                                           .SetContentText("O Serviço contador de passos foi Ativado"); var notification = notificationBuilder.Notification;

                //Ao iniciar o serviço quero que ela esteja em primeiro plano.
                //Seria aquele momento em que a aplicaçao que faz download de arquivo mostra o status
                StartForeground(NOTIFICATION_ID, notification);

                NotificationLaunch(notificationBuilder);
            }
            else
            {
                var notificationBuilder = new Notification.Builder(this,CHANNEL_ID)
                                                           .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                                                           .SetContentTitle("Contando Passos")
                                                           .SetContentText("O Serviço contador de passos foi Ativado"); var notification = notificationBuilder.Notification;


                //Ao iniciar o serviço quero que ela esteja em primeiro plano.
                //Seria aquele momento em que a aplicaçao que faz download de arquivo mostra o status
                StartForeground(NOTIFICATION_ID, notification);

                NotificationLaunch(notificationBuilder);
            }
            

            #endregion

            // The intent is null when the system restarts a sticky service. The warning extra read
            // here is not stored anywhere.
            if (intent != null)
            {
                bool warning = intent.GetBooleanExtra("warning",_warningState);
            }


            // Sticky asks the system to recreate the service after it is killed, with a null
            // intent.
            return StartCommandResult.Sticky;
        }
        private void NotificationLaunch(Notification.Builder notificationBuilder)
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
        }

        // Unregisters and clears the static listener, so the next start builds a new one.
        public override void OnDestroy()
        {
            _sensorManager.UnregisterListener(_startNoSensor, _countSensor);
            _startNoSensor = null;
            // A stop also ends the hourly restart that OnStartCommand keeps queued.
            ((AlarmManager)ApplicationContext.GetSystemService(AlarmService)).Cancel(PendingIntent.GetService(ApplicationContext, 10, new Intent(this, typeof(ServiceNoSensor)), PendingIntentFlags.UpdateCurrent));
            base.OnDestroy();
        }

        /// <summary>
        /// Evita o que o SO mate o nosso servico quando o nosso app for encerrado.
        /// </summary>
        /// <param name="rootIntent"></param>
        public override void OnTaskRemoved(Intent rootIntent)
        {
            //Calls Base Implementation
            base.OnTaskRemoved(rootIntent);

            //Persists the Service instance after the Activity it was started from is Killed.
            Intent intentNew = new Intent(this, typeof(ServiceNoSensor));
            // Restarts the service half a second after the app's task is swiped away. Request code
            // 11 keeps this separate from the hourly alarm's code 10.
            intentNew.PutExtra("warning", _warningState);
            var alarmManager = (AlarmManager)GetSystemService(AlarmService);
            alarmManager.Set(AlarmType.Rtc, JavaSystem.CurrentTimeMillis() + 500, PendingIntent.GetService(this, 11, intentNew, 0));
        }
    }

   
}
