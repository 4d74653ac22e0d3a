// Stands in for Xamarin.Essentials.NetworkAccess: how far the network reaches.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }
}
