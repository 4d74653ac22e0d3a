// Notifications and background jobs on the Android stand-in: pushes, the bell, the pedometer
// services, the sync notification, the home load's token, bonus, migration and sync, offline attachments and
// connectivity alerts; then the rules they rest on (StepDetector, StepsCounterWithSensor's windows, the daily bonus).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using DalvaRio.Droid.Services;
using DalvaRio.Droid.StepControlNoSensor;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    public class BackgroundJobTests
    {
        const string AttachmentTemplate = "f4188d9c-ea30-4647-b6f6-9ead7d07e4fe";
        const string HealthHistoryTemplate = "4e1fe9c7-e4c5-407d-ac71-642434c8a074";

        /// <summary>
        /// Runs the async query on the thread pool and blocks the test thread until it gives its
        /// value, so a test can read the app's database in plain sequential code.
        /// </summary>
        static T Db<T>(Func<Task<T>> query) => Task.Run(query).GetAwaiter().GetResult();

        /// <summary>
        /// Depends on LoginUserInfo having been set, either by a sign-in or by the test itself, as
        /// StepCounterSavesEachWindowsRise does with its own user.
        /// </summary>
        static string UserUuid => DalvaRioApplication.LoginUserInfo.Uuid;

        /// <summary>
        /// The step values of the current user's StepTable rows, in the order the database returns
        /// them; the pedometer tests compare this list with the rows each window should have saved.
        /// </summary>
        static List<float> StepRows() => Db(() => App.Database.GetListOfStepTableAsync(UserUuid)).Select(s => s.StepValue).ToList();

        static bool Running<T>() => AndroidHost.Services.Any(s => s is T);

        /// <summary>The pedometer's 7-second window is over: its last registration moves back 8 seconds.</summary>
        static void WindowEnds(AppHarness app)
        {
            // The registrations are shifted on the UI thread, where the app keeps them, and
            // WaitIdle then lets whatever that queued finish before the next reading arrives.
            UiThread.Send(() =>
            {
                // Either service may not be running, so each is checked for null; moving
                // RegisterDate 8 seconds back makes the 7-second window look over at the next
                // reading.
                if (ServiceWithSensor._stepsCounter != null)
                    ServiceWithSensor._stepsCounter.step.RegisterDate = ServiceWithSensor._stepsCounter.step.RegisterDate.AddSeconds(-8);
                if (ServiceNoSensor._startNoSensor != null)
                    ServiceNoSensor._startNoSensor.step.RegisterDate = ServiceNoSensor._startNoSensor.step.RegisterDate.AddSeconds(-8);
            });
            app.WaitIdle();
        }

        /// <summary>Step-counter readings; "|" between them: the 7-second window ends.</summary>
        static void Readings(AppHarness app, string readings)
        {
            // Readings are split on spaces, empty entries dropped; "1000 | 1000 | 1250" gives
            // reading 1000, window end, reading 1000, window end, reading 1250.
            foreach (var word in readings.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (word == "|")
                    WindowEnds(app);
                else
                    app.SensorSteps(float.Parse(word));
            }
        }

        /// <summary>Accelerometer readings of a phone lying still (gravity only).</summary>
        static void Still(int count)
        {
            // A z of 9.81 is gravity alone, so these readings give the detector a resting signal
            // to measure a step's rise against.
            for (int i = 0; i < count; i++)
                AndroidHost.SensorAccel(0, 0, 9.81f);
        }

        /// <summary>One walking step on the accelerometer, half a second after the last: three readings 10 m/s² up,
        /// three down, then still.</summary>
        static void AccelStep(AppHarness app)
        {
            // The wait plus the readings' own time keeps steps further apart than the 400 ms
            // minimum that the StepDetector theory checks.
            app.Wait(0.45);
            // z goes from 9.81 to 19.81 and then to −0.19: a push of 10 each way, the shape the
            // StepDetector theory feeds directly with push 10.
            for (int i = 0; i < 3; i++)
                AndroidHost.SensorAccel(0, 0, 19.81f);
            for (int i = 0; i < 3; i++)
                AndroidHost.SensorAccel(0, 0, -0.19f);
            // Fifteen resting readings bring the signal back down, so the next AccelStep counts as
            // a new rise.
            Still(15);
            app.WaitIdle();
        }

        /// <summary>Lines the stand-in prints (notifications, toasts) while the action runs.</summary>
        static List<string> Printed(Action action)
        {
            var lines = new List<string>();
            Action<string, string> record = (kind, line) => { lock (lines) lines.Add(line); };
            AndroidHost.Printed += record;
            try
            {
                action();
            }
            finally
            {
                // Unsubscribed in finally, so a failing action leaves no handler recording into
                // this list for later tests.
                AndroidHost.Printed -= record;
            }
            return lines;
        }

        static List<JObject> Compositions(string templateId)
        {
            // The store is read under its Gate lock; ToList copies the matching compositions
            // before the lock is released.
            lock (StubServer.Store.Gate)
                return StubServer.Store.List("compositions").Cast<JObject>().Where(c => (string)c["templateId"] == templateId).ToList();
        }

        // ---- 94, 95 push messages ----

        /// <summary>Also at the next start with the session resumed (the handler is this process's own).</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PushIsShownAndStored(bool restarted)
        {
            using (var app = SignIn.Start())
            {
                // After Restart the previous process's handlers are gone, so the push can only be
                // shown and stored by a handler the new process registered.
                if (restarted)
                    app.Restart();
                app.Push(new Dictionary<string, string> { ["title"] = "Lembrete", ["body"] = "Consulta amanhã" });
                // The notification joins title and body with an em dash, while only the body is
                // stored as an active notification.
                Assert.Contains("Lembrete — Consulta amanhã", AndroidHost.Notifications.Values);
                Assert.Equal(new[] { "Consulta amanhã" }, Db(() => App.Database.GetListOfNotificationsActiveAsync()).Select(n => n.NotificationValue));
            }
        }

        [Fact]
        public void BellListsMessagesAndDismissesThem()
        {
            using (var app = SignIn.Start())
            {
                app.Push(new Dictionary<string, string> { ["title"] = "MySaúde", ["body"] = "Consulta amanhã" });
                app.Push(new Dictionary<string, string> { ["title"] = "MySaúde", ["body"] = "Beba água" });
                var screen = app.Tap("iconNoNotification");
                Assert.Contains("Consulta amanhã", screen);
                Assert.Contains("Beba água", screen);
                // After one Remover tap exactly one row stays active and exactly one of the two
                // bodies stays on screen; which one is not fixed here.
                screen = app.Tap("Remover");
                Assert.Single(Db(() => App.Database.GetListOfNotificationsActiveAsync()));
                Assert.Single(new[] { "Consulta amanhã", "Beba água" }.Where(screen.Contains));
            }
        }

        // ---- 96 steps ----

        [Fact]
        public void StepCounterReadingsBecomeStepsOnHomeAndChart()
        {
            using (var app = SignIn.Start())
            {
                Assert.True(Running<ServiceWithSensor>());
                // The service's notification is looked up by its NOTIFICATION_ID key.
                Assert.Equal("Contando Passos — O Serviço contador de passos foi Ativado", AndroidHost.Notifications[ServiceWithSensor.NOTIFICATION_ID]);
                // As in StepCounterSavesEachWindowsRise, these readings are expected to give one
                // row of 250, that is 1250 − 1000.
                Readings(app, "1000 | 1000 | 1250");
                Assert.Equal(new[] { 250f }, StepRows());
                // A later reading of 1260 in the same window adds no row; the home page shows the
                // saved 250.
                Assert.Contains("<Passos: 250>", app.SensorSteps(1260));
                // The chart line ends in 250, the same saved row.
                Assert.Matches(@"chart: .* 250\n", app.Tap("Passos: 250"));
            }
        }

        [Fact]
        public void AccelerometerCountsStepsWithoutStepCounter()
        {
            AndroidHost.HasStepCounter = false;
            try
            {
                using (var app = SignIn.Start())
                {
                    Assert.True(Running<ServiceNoSensor>());
                    Assert.False(Running<ServiceWithSensor>());
                    // After the resting baseline, three steps come before the window ends and a
                    // fourth after it; the test expects a single row of 3.
                    Still(20);
                    for (int i = 0; i < 3; i++)
                        AccelStep(app);
                    WindowEnds(app);
                    AccelStep(app);
                    Assert.Equal(new[] { 3f }, StepRows());
                }
            }
            finally
            {
                AndroidHost.HasStepCounter = true;
            }
        }

        /// <summary>Counting goes on at the next start with the session resumed, after Sair and logging in again, and
        /// when the phone has booted (the service stopped first, as a reboot leaves it).</summary>
        [Theory]
        [InlineData("restart")]
        [InlineData("log out and in")]
        [InlineData("boot")]
        public void CountingStartsAgain(string after)
        {
            using (var app = SignIn.Start())
            {
                if (after == "restart")
                    app.Restart();
                else if (after == "log out and in")
                    app.Run("tap TapSettings\ntap Sair\ntype E-mail " + SignIn.Email + "\ntype Senha " + SignIn.Password + "\ntap Entrar");
                else
                {
                    // A reboot leaves the service stopped, so it is stopped through IPedometer on
                    // the UI thread before Boot must start it again.
                    UiThread.Send(() => Xamarin.Forms.DependencyService.Get<DalvaRio.Infra.IPedometer>().StopService());
                    Assert.False(Running<ServiceWithSensor>());
                    app.Boot();
                }
                Assert.Contains("=== MainPage", app.Screen);
                Assert.True(Running<ServiceWithSensor>());
                // Each case must then save 120 from fresh readings, 620 − 500, which shows
                // counting restarted with a new baseline.
                Readings(app, "500 | 500 | 620");
                Assert.Equal(new[] { 120f }, StepRows());
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogOutStopsTheStepServiceItStarted(bool stepCounter)
        {
            // Runs with each kind of pedometer; exactly one of the two services must be running
            // before Sair and none after.
            AndroidHost.HasStepCounter = stepCounter;
            try
            {
                using (var app = SignIn.Start())
                {
                    Assert.Single(AndroidHost.Services.Where(s => s is ServiceWithSensor || s is ServiceNoSensor));
                    app.Tap("TapSettings");
                    Assert.Contains("=== LoginPage", app.Tap("Sair"));
                    Assert.Empty(AndroidHost.Services.Where(s => s is ServiceWithSensor || s is ServiceNoSensor));
                    // The counting notification goes away with the service.
                    Assert.False(AndroidHost.Notifications.ContainsKey(ServiceWithSensor.NOTIFICATION_ID));
                }
            }
            finally
            {
                AndroidHost.HasStepCounter = true;
            }
        }

        // ---- 97, 98 sync ----

        [Fact]
        public void SyncNowShowsProgressUntilDone()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("TapSettings");
                app.Tap("Opções de rede");
                var lines = Printed(() => app.Tap("SINCRONIZAR AGORA"));
                // The progress lines carry notification id 90000: the first shows 0/100, 100/100
                // appears among them, the last is the removal, and IsSync is false afterwards.
                var progress = lines.Where(l => l.StartsWith("notification 90000")).ToList();
                Assert.Equal("notification 90000: Sincronização — Sincronizando Dados [0/100]", progress.First());
                Assert.Contains("notification 90000: Sincronização — Sincronizando Dados [100/100]", progress);
                Assert.Equal("notification 90000 removed", progress.Last());
                Assert.False(DalvaRioApplication.IsSync);
            }
        }

        [Fact]
        public void HomeSyncsWhenThePeriodIsDue()
        {
            using (var app = SignIn.Start())
            {
                var person = DalvaRioApplication.People.Uuid.ToString();
                var config = Db(() => App.Database.GetConnectionAsync(person));
                // LastSync two days back makes the sync period due at the next start.
                config.LastSync = DateTime.Now.AddDays(-2);
                Db(() => App.Database.UpdateConnectionAsync(config));
                // Lines are captured during the restart, because the home load is what runs the
                // due sync.
                var lines = Printed(app.Restart);
                Assert.Contains("notification 90000: Sincronização — Sincronizando Dados [100/100]", lines);
                // LastSync must now be within the last minute, so the sync wrote its time back.
                Assert.True(Db(() => App.Database.GetConnectionAsync(person)).LastSync > DateTime.Now.AddMinutes(-1));
                Assert.False(DalvaRioApplication.IsSync);
            }
        }

        // ---- 99 push token ----

        [Fact]
        public void PushTokenIsRegisteredAndSaved()
        {
            using (var app = SignIn.Start())
            {
                var token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
                var saved = Db(() => App.Database.GetFcmByUserUuidAsync(UserUuid));
                Assert.Equal(token, saved.PushTokenFcmToken);
                lock (StubServer.Store.Gate)
                    Assert.Equal(token, (string)StubServer.Store.Table("pushTokens")[saved.PushTokenDeviceId]["pushTokenFcmToken"]);
            }
        }

        [Fact]
        public void ChangedPushTokenIsSentAgain()
        {
            using (var app = SignIn.Start())
            {
                var saved = Db(() => App.Database.GetFcmByUserUuidAsync(UserUuid));
                // An older token stored locally makes the next start see a change; afterwards the
                // local row holds the current token and the server still has one entry, so the
                // resend replaced it rather than adding one.
                saved.PushTokenFcmToken = "an-older-token";
                Db(() => App.Database.UpdateFcmAsync(saved));
                app.Restart();
                var token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
                Assert.Equal(token, Db(() => App.Database.GetFcmByUserUuidAsync(UserUuid)).PushTokenFcmToken);
                lock (StubServer.Store.Gate)
                    Assert.Single(StubServer.Store.Table("pushTokens").Properties());
            }
        }

        // ---- 100 daily bonus ----

        [Fact]
        public void DailyAccessEarnsOnePoint()
        {
            using (var app = SignIn.Start())
            {
                // The first sign-in gives exactly one DailyAccess score worth 1, and the total
                // score is 1.
                var scores = Db(() => App.Database.GetScoreAsyncByScoreOfByUserUuid("DailyAccess", UserUuid));
                Assert.Equal(1, Assert.Single(scores).ScoreValue);
                Assert.Equal(1, Db(() => App.Database.GetAnaliticalScoringAsyncByUserUuid(UserUuid)).TotalScore);
            }
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 2)]
        public void DailyAccessBonusIsOncePerDay(int lastBonusDaysAgo, int points)
        {
            using (var app = SignIn.Start())
            {
                // With the bonus moved 0 days back it is still today's, so the restart adds none
                // (1 point); moved 1 day back, the restart adds a second (2 points).
                var first = Db(() => App.Database.GetScoreAsyncByScoreOfByUserUuid("DailyAccess", UserUuid)).Single();
                first.RegisterDate = first.RegisterDate.AddDays(-lastBonusDaysAgo);
                Db(() => App.Database.UpdateScoreAsync(first));
                app.Restart();
                Assert.Equal(points, Db(() => App.Database.GetScoreAsyncByScoreOfByUserUuid("DailyAccess", UserUuid)).Count);
                Assert.Equal(points, Db(() => App.Database.GetAnaliticalScoringAsyncByUserUuid(UserUuid)).TotalScore);
            }
        }

        // ---- 101 migration ----

        [Fact]
        public void OldDiseaseRecordsMoveToHealthHistory()
        {
            using (var app = SignIn.Start())
            {
                // A disease record in the old form is created on the server through the service
                // calls, off the UI thread, and its composition id is kept.
                var old = Task.Run(async () =>
                {
                    var group = await UserServices.GetPeopleGroupByDocument(DalvaRioApplication.LoginUserInfo.DomainUsed, DalvaRioApplication.AccessTokenToLogin);
                    var date = new DateTimeMethods();
                    return await ClinicalServices.DailyHealthDisease(new DiseaseRequest
                    {
                        Disease = "Hipertensão", EFormatTypeComposition = "JSON_FLAT", Definitive = "true", Party_Self = "true", Type = "PERSON",
                        Namespace = group.Response.Uuid.ToString(), Value = DalvaRioApplication.LoginUserInfo.UuidPerson,
                    }, date.ConvertDateTimeToISOStringFormat(DateTime.Now), date.ConvertDateTimeToISOStringFormat(DateTime.Now, true), DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.EHRInfo);
                }).GetAwaiter().GetResult().Response.Id;
                // With StopUpdateHealthHistory false, the next start runs the move of old disease
                // records.
                UiThread.Send(() => Xamarin.Forms.DependencyService.Get<DalvaRio.Infra.IUserPreferences>().PutBool("StopUpdateHealthHistory", false));
                app.Restart();
                // After the restart there must be exactly one HealthHistory row, carrying the
                // disease and marked changed, and no local disease rows.
                var history = Assert.Single(Db(() => App.Database.GetListOfHealthHistoryAsync(UserUuid)));
                Assert.Equal("Hipertensão", history.DiseaseDescription);
                Assert.True(history.IsChanged);
                Assert.Empty(Db(() => App.Database.GetListOfDiseasesAsync(UserUuid)));
                // None of the compositions with that template id keeps the old record's id, while
                // the new row's ObjectUuid is among the health-history compositions.
                Assert.DoesNotContain(Compositions("6c9d3f76-c8ca-45fa-93a0-099b766ad5ae"), c => (string)c["compositionUuid"] == old);
                Assert.Contains(history.ObjectUuid, Compositions(HealthHistoryTemplate).Select(c => (string)c["compositionUuid"]));
            }
        }

        // ---- the pedometer's rules ----

        sealed class StepCount : StepListener
        {
            public int Steps;

            /// <summary>
            /// Only the number of Step calls matters here; the timestamp is ignored.
            /// </summary>
            public void Step(long timeNs) => Steps++;
        }

        [Theory]
        [InlineData(10f, 500, 2)]
        [InlineData(10f, 300, 1)]
        [InlineData(5f, 500, 0)]
        public void StepDetectorCountsPushesOverItsThresholdAtLeast400MsApart(float push, int gapMs, int steps)
        {
            var count = new StepCount();
            var detector = new StepDetector();
            detector.registerListener(count);
            // Timestamps are in nanoseconds, so ms is one millisecond and readings are 10 ms
            // apart.
            long ms = 1_000_000;
            for (int i = 0; i < 20; i++)
                detector.updateAccel(i * 10 * ms, 0, 0, 9.81f);
            // Two pushes start at 1000 ms and at 1000 + gap ms; each lasts 21 readings, 210 ms, so
            // even the 300 ms gap leaves the first push finished.
            foreach (long start in new[] { 1000 * ms, (1000 + gapMs) * ms })
            {
                // t grows before each reading, so a push's first reading is at its start plus 10
                // ms.
                long t = start;
                for (int i = 0; i < 3; i++)
                    detector.updateAccel(t += 10 * ms, 0, 0, 9.81f + push);
                for (int i = 0; i < 3; i++)
                    detector.updateAccel(t += 10 * ms, 0, 0, 9.81f - push);
                for (int i = 0; i < 15; i++)
                    detector.updateAccel(t += 10 * ms, 0, 0, 9.81f);
            }
            // Push 10 with a 500 ms gap gives 2 steps; with 300 ms the second push comes too soon
            // and only 1 counts; push 5 stays below the threshold and gives 0.
            Assert.Equal(steps, count.Steps);
        }

        /// <summary>Step-counter readings (steps since boot) and the StepTable rows they give: the first window only takes
        /// the baseline; each later window saves the readings' rise since the last window's end; a drop (the phone
        /// restarted) saves nothing and counting goes on from the new reading.</summary>
        [Theory]
        [InlineData("1000 | 1000 | 1250", new[] { 250f })]
        [InlineData("1000 1200 | 1300 | 1500", new[] { 200f })]
        [InlineData("1000 | 1000 | 1250 1300 | 1400", new[] { 250f, 150f })]
        [InlineData("1000 | 1000 1100 1200", new float[0])]
        [InlineData("1000 | 1000 | 1250 | 20 | 50", new[] { 250f, 30f })]
        [InlineData("1000 | 1000 | 1250 20 | 50", new[] { 250f })]
        public void StepCounterSavesEachWindowsRise(string readings, float[] rows)
        {
            // No sign-in here: the test sets LoginUserInfo to the user "walker", so StepRows reads
            // that user's rows, and starts the pedometer itself on the UI thread.
            using (var app = AppHarness.Start())
            {
                DalvaRioApplication.LoginUserInfo = new LoginUserInfo { Uuid = "walker" };
                UiThread.Send(() => Xamarin.Forms.DependencyService.Get<DalvaRio.Infra.IPedometer>().StartService());
                app.WaitIdle();
                // For "1000 | 1000 | 1250 | 20 | 50" the rows are 250, then nothing at the drop to
                // 20, then 30, which is 50 − 20; with 1250 and 20 in one window only 250 is
                // expected.
                Readings(app, readings);
                Assert.Equal(rows, StepRows());
            }
        }

        // ---- 102, 103 connectivity ----

        [Fact]
        public void AttachmentSavedOfflineIsSentWhenTheConnectionIsBack()
        {
            using (var app = SignIn.Start())
            {
                try
                {
                    // A new Outros attachment is described, then the network is turned off, so the
                    // photo must bring the message that it will be stored.
                    app.Run("tap Anexos\ntap TapPlusIcon\ntap Outros\ntype Descrição Receita\ntap OK\nnetwork off");
                    Assert.Contains("Iremos armazenar", app.Tap("Tirar uma Foto"));
                    // A second picture is kept offline too (the list visited offline sends nothing).
                    app.Run("tap Ok\ntap Outros\nback\nnetwork on\ntap TapPlusIcon\ntap Outros\ntype Descrição Atestado\ntap OK\nnetwork off");
                    Assert.Contains("Iremos armazenar", app.Tap("Tirar uma Foto"));
                    app.Run("tap Ok\nnetwork on\nback");
                    // With the network back but the attachments list not yet opened again, the
                    // server store still has no attachment composition.
                    Assert.Empty(Compositions(AttachmentTemplate));
                    // Opening Anexos again is what sends the stored pictures.
                    Assert.Contains("Documento adicionado com sucesso.", app.Tap("Anexos"));
                    // Each picture goes out with its own description.
                    var contents = Compositions(AttachmentTemplate).Select(c => (string)c["content"]).ToArray();
                    Assert.Equal(2, contents.Length);
                    Assert.Contains(contents, c => c.Contains("Receita"));
                    Assert.Contains(contents, c => c.Contains("Atestado"));
                    // Both local files must be marked persisted and keep the Others type.
                    var files = Db(() => App.Database.GetAttachmentFileAsync());
                    Assert.Equal(2, files.Count);
                    Assert.All(files, file => Assert.True(file.IsPersisted));
                    Assert.All(files, file => Assert.Equal("Others", file.FileType));
                }
                finally
                {
                    AndroidHost.Connected = true;
                }
            }
        }

        [Fact]
        public void ConnectivityChangesShowAlerts()
        {
            using (var app = SignIn.Start())
            {
                try
                {
                    // Turning the network off and then on each shows its own toast.
                    Assert.Contains("toast: Sem conexão a internet", app.Run("network off"));
                    Assert.Contains("toast: Reconectado a internet", app.Run("network on"));
                }
                finally
                {
                    AndroidHost.Connected = true;
                }
            }
        }
    }
}
