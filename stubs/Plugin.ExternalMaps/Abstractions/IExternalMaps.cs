// Stands in for Plugin.ExternalMaps.Abstractions.IExternalMaps (Xam.Plugin.ExternalMaps): opens the maps app at an address.
using System.Threading.Tasks;

namespace Plugin.ExternalMaps.Abstractions
{
    public interface IExternalMaps
    {
        Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode, NavigationType navigationType = NavigationType.Default);
    }
}
