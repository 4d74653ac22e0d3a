// Stands in for Xamarin.Essentials.ConnectionProfile: a kind of network connection that is up.
namespace Xamarin.Essentials
{
    public enum ConnectionProfile
    {
        Unknown,
        Bluetooth,
        Cellular,
        Ethernet,
        WiFi
    }
}
