// Stands in for Xamarin.Essentials.MapLaunchOptions: the maps options the app passes to Map.OpenAsync(string,
// MapLaunchOptions) (PartnerPage), the place's name and how to get there.
namespace Xamarin.Essentials
{
    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; } = NavigationMode.None;
    }
}
