// The start of DalvaRio on this machine, doing what Android would do and nothing more: the server stand-in is
// started on a free 127.0.0.1 port and the app is pointed at it (DALVARIO_SERVER); the launcher activity
// (SplashActivity, which starts MainActivity and so the Forms app) is launched on the Android stand-in; standard
// input goes to the screen, which prints the top page and carries out one command per line.
using System;
using System.Threading.Tasks;
using Android.Host;

namespace DalvaRio.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string server = await StubServer.StubServer.StartAsync();
            Environment.SetEnvironmentVariable("DALVARIO_SERVER", server);
            Console.WriteLine("server stand-in: " + server);

            AndroidHost.Launch(typeof(DalvaRio.Droid.SplashActivity).Assembly);
            Screen.Run(Console.In, Console.Out);

            await StubServer.StubServer.StopAsync();
        }
    }
}
