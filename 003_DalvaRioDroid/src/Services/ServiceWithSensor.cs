/*
 * Foreground step-counting service built on the hardware step counter sensor. Each start lazily
 * creates one shared StepsCounterWithSensor for the default StepCounter sensor, then posts a
 * "counting steps" notification and promotes the service to the foreground. The sensor, manager
 * and counter are static, so they outlive a single service instance until OnDestroy unregisters
 * the counter and clears it. When the app's task is removed, a daily repeating alarm is set to
 * start the service again.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Support.V4.App;
using Java.Lang;
using DalvaRio.Droid.StepsControlSensor;
using DalvaRio.Service.Infra;
using JavaSystem = Java.Lang.JavaSystem;

namespace DalvaRio.Droid.Services
{
    [Android.App.Service(Enabled = true)]
    [IntentFilter(new string[] { "ServiceWithSensor" })]   
    public class ServiceWithSensor : Android.App.Service
    {

        // Same notification ID and channel ID as ServiceNoSensor, so whichever step service runs
        // shows and updates the same notification.
        public const int NOTIFICATION_ID = 10000;
        bool _warningState;

        // Static, so a service instance the system creates again reuses the counter already built;
        // a null _stepsCounter marks that none exists yet.
        public static Sensor _countSensor;
        public static SensorManager _sensorManager;
        public static StepsCounterWithSensor _stepsCounter;
        public AlarmManager _alarmMgr;
        public static bool _run=false;
        public static readonly string CHANNEL_ID = "MySaudeStep";

        public bool WarningState
        {
            get { return _warningState; }
            set { _warningState = value; }
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            CreateNotificationChannel();
        }

        // Runs on every OnCreate; Android treats a create with an existing ID as an update, not a
        // new channel. Min importance keeps the ongoing notification quiet.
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
            var channel = new NotificationChannel(CHANNEL_ID, name, NotificationImportance.Min)
            {
                Description = description
            };


            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        { 

            // Only a start with no counter builds one; later start commands reuse it, so repeated
            // starts never add a second counter.
            if (_stepsCounter == null)
            {
                _sensorManager = (SensorManager)GetSystemService(Context.SensorService);
                _countSensor = _sensorManager.GetDefaultSensor(SensorType.StepCounter);
                _stepsCounter = new StepsCounterWithSensor(_countSensor, _sensorManager);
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
                var notificationBuilder = new Notification.Builder(this, CHANNEL_ID)
                                          .SetSmallIcon(Resource.Drawable.walkIconeNotification)
                                          .SetContentTitle("Contando Passos")
                                          .SetContentText("O Serviço contador de passos foi Ativado"); var notification = notificationBuilder.Notification;


                //Ao iniciar o serviço quero que ela esteja em primeiro plano.
                //Seria aquele momento em que a aplicaçao que faz download de arquivo mostra o status
                StartForeground(NOTIFICATION_ID, notification);

                NotificationLaunch(notificationBuilder);
            }


            // The intent is null when the system restarts a Sticky service after killing it, so
            // the extra is read only when present.
            if (intent != null)
            {
                bool warning = intent.GetBooleanExtra("warning", _warningState);
            }


            // Sticky asks the system to recreate the service after it is killed, which is why
            // OnStartCommand must accept a null intent.
            return StartCommandResult.Sticky;
        }

        private void NotificationLaunch(Notification.Builder notificationBuilder)
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
        }

        // Unregisters the shared counter from the step sensor and clears it, so the next
        // OnStartCommand builds a fresh counter.
        public override void OnDestroy()
        {
            _sensorManager.UnregisterListener(_stepsCounter, _countSensor);
            _stepsCounter = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Evita o que o SO mate o nosso servico quando o nosso app for encerrado.
        /// </summary>
        /// <param name="rootIntent"></param>
        public override void OnTaskRemoved(Intent rootIntent)
        {

            DateTime time = DateTime.Today;
            DateTime endOfDay = DateTime.Today.AddDays(1);
            // Today and Today.AddDays(1) are midnights one day apart, so ticks is always
            // 86,400,000 ms and the alarm repeats once a day.
            long ticks = (long)(endOfDay - time).TotalMilliseconds;

            Intent intentNew = new Intent(this, typeof(ServiceWithSensor));
            intentNew.PutExtra("warning", false);
            _alarmMgr = (AlarmManager)GetSystemService(AlarmService);

            _alarmMgr.SetRepeating(AlarmType.RtcWakeup, DateTime.Now.Millisecond, ticks, PendingIntent.GetService(this, 11, intentNew, 0));
        }
    }
}
