/*
 * Sets the window's status bar and title colors from a hex string on the current MainActivity, and
 * does nothing before Lollipop.
 */
using DalvaRio.Droid.StepControlNoSensor;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Droid.Infra
{
    public class StatusBar : IStatusBar
    {
        public void ChangeStatusBarColor(string hexColor)
        {
            // A context of another type makes this cast throw; a null context passes the cast and
            // is caught by the check.
            var currentActivity = (MainActivity)Forms.Context;

            if (currentActivity != null && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                // ParseColor accepts forms like #RRGGBB or #AARRGGBB and throws on anything else.
                currentActivity.Window.SetStatusBarColor(Android.Graphics.Color.ParseColor(hexColor));
            }
        }

        public void ChangeStatusBarTextColor(string hexColor)
        {
            var currentActivity = (MainActivity)Forms.Context;

            if (currentActivity != null && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                currentActivity.Window.SetTitleColor(Android.Graphics.Color.ParseColor(hexColor));
            }
        }
    }
}
