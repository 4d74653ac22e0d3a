// Stands in for Xamarin.Essentials.DeviceInfo: the facts of the phone. Settable, so the Android stand-in can give
// its own; the defaults describe a physical Android 11 phone.
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Manufacturer { get; set; } = "Google";

        public static string Model { get; set; } = "Pixel 4a";

        /// <summary>The name the user gave the device.</summary>
        public static string Name { get; set; } = "Pixel 4a";

        public static string VersionString { get; set; } = "11";

        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;

        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;

        public static DeviceType DeviceType { get; set; } = DeviceType.Physical;
    }
}
