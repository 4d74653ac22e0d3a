// Part of the Xamarin.Essentials stand-in (no such type in the package): where Share, Browser and Map print what
// the phone would show (`share ...`, `open <uri>`). Console by default; the Android stand-in may route it.
using System;

namespace Xamarin.Essentials
{
    public static class HostOutput
    {
        public static Action<string> WriteLine { get; set; } = Console.WriteLine;
    }
}
