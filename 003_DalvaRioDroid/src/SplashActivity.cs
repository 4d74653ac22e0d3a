/*
 * Launcher activity with the splash theme that is kept out of history; it starts MainActivity and
 * then initializes Xamarin.Essentials.
 */
using Android.App;
using Android.OS;
using Xamarin.Essentials;

namespace DalvaRio.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
            Platform.Init(this, savedInstanceState);
        }
    }
}
