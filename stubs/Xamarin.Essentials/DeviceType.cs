// Stands in for Xamarin.Essentials.DeviceType: a real device or an emulator.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }
}
