// The maps options the app passes to Map.OpenAsync(string, NavigationOptions) (PartnerPage): the place's name and
// how to get there. Stands in for what Xamarin.Essentials calls MapLaunchOptions, under the name the app uses.
namespace Xamarin.Essentials
{
    public class NavigationOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; } = NavigationMode.None;
    }
}
