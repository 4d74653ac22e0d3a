// Settings jobs: settings, profile, invite, talk to us, app info, device data, sync options and
// sync now; then the sync refused on a network the options do not allow.
using System;
using System.IO;
using System.Linq;
using DalvaRio.Service.Infra;
using DalvaRio.StubServer;
using Xunit;

namespace DalvaRio.Tests
{
    public class SettingsJobTests
    {
        /// <summary>
        /// Reads the sync settings row kept under the signed-in person's Uuid, blocking on the
        /// query; each call reads the database again, so an assertion sees what is stored at that
        /// moment.
        /// </summary>
        static Service.AsyncOff.Models.ConfigConnectionTable SyncConfig() =>
            App.Database.GetConnectionAsync(DalvaRioApplication.People.Uuid.ToString()).Result;

        [Fact]
        public void SettingsShowTheUserAndTheList()
        {
            using (var app = SignIn.Start())
            {
                var screen = app.Tap("TapSettings");
                Assert.Contains("=== SettingsPage", screen);
                // The user's name and e-mail show on the screen as angle-bracketed labels; the
                // name is also what the profile test taps to reach AccountPage.
                Assert.Contains("<" + SignIn.Name + ">", screen);
                Assert.Contains("<" + SignIn.Email + ">", screen);
                foreach (var item in new[] { "Dependentes", "Convidar um amigo", "Ajuda", "Informação adicional", "Contatos de emergência", "Opções de rede", "Sair" })
                    Assert.Contains("- " + item, screen);
            }
        }

        [Fact]
        public void ProfileEditedIsSavedAndShownNextVisit()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap \"" + SignIn.Name + "\"\ntap Editar");
                app.Type("socialNameIsEdtiting", "Ana S.");
                app.Pick("EthnicityPicker", "Parda");
                Assert.Contains("toast: Perfil atualizado com sucesso.", app.Tap("Salvar"));
                // The profile is checked on the server's party record, not only on screen: "Parda"
                // is stored as code "03", and the phone CreateAccount registered stays "55" + "11"
                // + "987654321" after the edit.
                var party = Mpi.Party(DalvaRioApplication.People.UuidPerson.ToString());
                Assert.Equal("Ana S.", Mpi.Data(party, Mpi.SocialNameKey));
                Assert.Equal("03", Mpi.Data(party, Mpi.EthnicityKey));
                Assert.Equal("5511987654321", Mpi.Phone(party));

                // Two TapBack steps leave AccountPage and SettingsPage, so reopening the profile
                // shows values read back again rather than the form just typed in.
                var screen = app.Run("tap TapBack\ntap TapBack\ntap TapSettings\ntap \"Ana S.\"");
                Assert.Contains("=== AccountPage", screen);
                Assert.Contains("[socialNameIsEdtiting] Ana S.", screen);
                Assert.Contains("{EthnicityPicker} Parda", screen);
            }
        }

        [Fact]
        public void InviteSharesTheText()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap \"Convidar um amigo\"");
                // Printed returns what was written while the tap ran; the share line joins its
                // title, subject, text and link with " | ".
                var printed = AttachmentJobTests.Printed(() => app.Tap("ShareIcon.png"));
                Assert.Contains("share Convidar um amigo via... | Conheça o MySaúde | Agende consultas, exames e acompanhe pelo o aplicativo. | http://app-invite.example/download", printed);
            }
        }

        [Fact]
        public void TalkToUsOpensItsLinks()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap Ajuda\ntap \"Fale Conosco\"");
                // Each social or contact tap prints one "open" line with the link it hands to the
                // platform.
                var printed = AttachmentJobTests.Printed(() => app.Run("tap TwitterCommand\ntap InstaCommand\ntap FaceCommand\ntap contato@clinic.example"));
                Assert.Contains("open https://twitter.com/exampleapp", printed);
                Assert.Contains("open https://www.instagram.com/exampleapp/", printed);
                Assert.Contains("open https://www.facebook.com/ExampleApp/", printed);
                Assert.Contains("open mailto:contato@app.example", printed);
            }
        }

        [Fact]
        public void AppInfoShowsVersionAndBuildOfThePackage()
        {
            using (var app = SignIn.Start())
            {
                var screen = app.Run("tap TapSettings\ntap Ajuda\ntap \"Dados do App\"");
                Assert.Contains("Versão: 1.0", screen);
                Assert.Contains("build: 1 (Production)", screen);
            }
        }

        [Fact]
        public void DeviceDataShowsThePhoneAndItsSensors()
        {
            using (var app = SignIn.Start())
            {
                var screen = app.Run("tap TapSettings\ntap \"Informação adicional\"");
                Assert.Contains("=== DataPhonePage", screen);
                Assert.Contains("Pixel 4a", screen);
                Assert.Contains("Android", screen);
                Assert.Contains("Disponível", screen);
            }
        }

        [Fact]
        public void SyncOptionsAreSaved()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap \"Opções de rede\"");
                app.Pick("networkPicker", "Somente Celular");
                app.Pick("backupPicker", "Mensal");
                // The pickers store their choice as soon as it is picked, with no save step:
                // "Somente Celular" becomes NetworkOptions 1 and "Mensal" becomes BackupOptions
                // 30.
                Assert.Equal((1, 30), (SyncConfig().NetworkOptions, SyncConfig().BackupOptions));

                // each reopening shows the choice and leaves it stored (its pickers' first writes raced)
                for (int i = 0; i < 5; i++)
                {
                    var screen = app.Run("back\ntap \"Opções de rede\"");
                    Assert.Contains("{networkPicker} Somente Celular", screen);
                    Assert.Contains("{backupPicker} Mensal", screen);
                    Assert.Equal((1, 30), (SyncConfig().NetworkOptions, SyncConfig().BackupOptions));
                }
            }
        }

        [Fact]
        public void SyncNowRunsTheSyncAndRecordsIt()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap \"Opções de rede\"");
                string screen = null;
                // The screen is captured inside the lambda because Printed returns only the
                // printed text; "[100/100]" is the printed progress of a sync that ran to its end.
                var printed = AttachmentJobTests.Printed(() => screen = app.Tap("SINCRONIZAR AGORA"));
                Assert.Contains("[100/100]", printed);
                Assert.False(DalvaRioApplication.IsSync);
                // The sync must have stamped LastSync within the last minute, and the page shows
                // today's date in dd/MM/yyyy.
                Assert.True(DateTime.Now - SyncConfig().LastSync < TimeSpan.FromMinutes(1));
                Assert.Contains(DateTime.Now.ToString("dd/MM/yyyy"), screen);
            }
        }

        /// <summary>A blood type set on home goes with the sync; a new phone (no local data) logging in gets it.</summary>
        [Fact]
        public void SyncNowSendsTheBloodTypeThatANewPhoneGets()
        {
            using (var app = SignIn.Start())
            {
                // Picks AB- through the home "Tipo" label, confirms it, then runs a manual sync
                // from the network options page.
                app.Run("tap \"Tipo: Adicionar\"\ntap AB-\ntap Sim\ntap TapSettings\ntap \"Opções de rede\"\ntap \"SINCRONIZAR AGORA\"");
                // After the sync the local blood type row is marked as synced, and the server
                // holds exactly one composition whose content contains "blood_match".
                Assert.True(Records.Db(d => d.GetListOfBloodTypeByUserUuidAsync(Records.User)).Single().SyncStatus);
                Assert.Single(Records.OnServer("blood_match"));

                app.Run("back\ntap Sair");
                // Pooled SQLite connections are reset before the database file is deleted, so the
                // restarted app opens an empty file: a phone with no local data.
                SQLite.SQLiteAsyncConnection.ResetPool();
                File.Delete(Path.Combine(app.Home, ".local", "share", "MySaudeSQLite.db"));
                app.Restart();
                app.LogIn(SignIn.Email, SignIn.Password);
                // Waits up to 10 s, because the home label is filled by the app's database and
                // server calls after login finishes.
                app.Until("<Tipo: AB->");
            }
        }

        [Fact]
        public void SyncOnANetworkTheOptionsDoNotAllowIsRefused()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap TapSettings\ntap \"Opções de rede\"");
                app.Pick("networkPicker", "Somente Celular");
                // LastSync is read before the attempt, so the test can show that the refused sync
                // stamped nothing.
                var lastSync = SyncConfig().LastSync;
                Assert.Contains("Por favor, verifique a configuração de sincronização!", app.Tap("SINCRONIZAR AGORA"));
                Assert.Equal(lastSync, SyncConfig().LastSync);
            }
        }
    }
}
