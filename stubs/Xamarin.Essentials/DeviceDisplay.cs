// Stands in for Xamarin.Essentials.DeviceDisplay: the main screen. The Android stand-in reports changes (e.g. a
// rotation) with SetMainDisplayInfo, which raises MainDisplayInfoChanged; the default is a portrait phone screen.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        private static DisplayInfo _main = new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        public static DisplayInfo MainDisplayInfo
        {
            get { return _main; }
        }

        /// <summary>The platform's new screen state; raises MainDisplayInfoChanged when it differs from the current one.</summary>
        public static void SetMainDisplayInfo(DisplayInfo displayInfo)
        {
            if (_main.Equals(displayInfo))
                return;
            _main = displayInfo;
            MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(displayInfo));
        }
    }
}
