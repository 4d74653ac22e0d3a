// Stands in for Xamarin.Essentials.Map: opens the maps app at an address, as a geo: URI with the address as the
// query (and the directions mode, when one is asked for). The Android stand-in shows it as a printed line `open <uri>`.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Map
    {
        public static Task OpenAsync(string address, MapLaunchOptions options)
        {
            if (string.IsNullOrWhiteSpace(address))
                return Task.FromException(new ArgumentException("There is no address to open.", nameof(address)));
            var query = address.Trim();
            if (!string.IsNullOrWhiteSpace(options?.Name))
                query += " (" + options.Name.Trim() + ")";
            var uri = "geo:0,0?q=" + Uri.EscapeDataString(query);
            var mode = ModeOf(options?.NavigationMode ?? NavigationMode.None);
            if (mode != null)
                uri += "&mode=" + mode;
            HostOutput.WriteLine("open " + uri);
            return Task.CompletedTask;
        }

        private static string ModeOf(NavigationMode mode)
        {
            switch (mode)
            {
                case NavigationMode.Driving: return "d";
                case NavigationMode.Walking: return "w";
                case NavigationMode.Bicycling: return "b";
                case NavigationMode.Transit: return "r";
                default: return null;
            }
        }
    }
}
