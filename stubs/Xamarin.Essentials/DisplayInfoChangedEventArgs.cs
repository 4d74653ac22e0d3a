// Stands in for Xamarin.Essentials.DisplayInfoChangedEventArgs: the screen after a change.
using System;

namespace Xamarin.Essentials
{
    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }
}
