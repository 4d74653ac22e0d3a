// Shared steps of the home, diary and health-record tests: what the app saved (App.Database, for the signed-in
// user), what the server stand-in holds (its compositions), and waiting until the screen shows a text (lists and
// labels are filled by the app's database calls, which finish after the tap that started them).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff;
using DalvaRio.Service.Infra;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    public static class Records
    {
        /// <summary>The signed-in user's id, as the app files its rows under.</summary>
        public static string User => DalvaRioApplication.LoginUserInfo.Uuid;

        /// <summary>Runs a query of the app's own database (App.Database) and returns its result.</summary>
        public static T Db<T>(Func<DbAsync, Task<T>> query) => Task.Run(() => query(App.Database)).GetAwaiter().GetResult();

        /// <summary>The server's compositions whose content holds the given text (an archetype, a value).</summary>
        public static JObject[] OnServer(string contentPart)
        {
            lock (StubServer.Store.Gate)
                return StubServer.Store.List("compositions").OfType<JObject>().Where(c => ((string)c["content"] ?? "").Contains(contentPart)).ToArray();
        }

        /// <summary>The screen once it shows the text (within 10 s); fails with the last screen otherwise.</summary>
        public static string Until(this AppHarness app, string text)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            var screen = app.Screen;
            while (!screen.Contains(text) && DateTime.UtcNow < end)
            {
                Thread.Sleep(100);
                screen = app.Screen;
            }
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>Home ▸ Diary ▸ "Diário" hub ▸ the tile of a measurement: its chart (ChartGenericPage).</summary>
        public static string OpenChart(this AppHarness app, string tile)
        {
            app.Tap("DiaryImage");
            app.Tap("Diário");
            return app.Tap(tile);
        }
    }
}
