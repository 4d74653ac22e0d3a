// Stands in for the platform part of Xam.Plugin.ExternalMaps: builds the maps query for the address (a geo: URI,
// as the Android maps app takes it) and hands it to Open, which prints `open <uri>` unless the platform replaced it.
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.ExternalMaps.Abstractions;

namespace Plugin.ExternalMaps
{
    public class ExternalMapsImplementation : IExternalMaps
    {
        /// <summary>Opens a URI in the maps app; by default prints `open &lt;uri&gt;`.</summary>
        public static Action<string> Open { get; set; } = uri => Console.WriteLine("open " + uri);

        public Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode, NavigationType navigationType = NavigationType.Default)
        {
            var address = string.Join(", ", new[] { street, city, state, zip, country }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
            var label = string.IsNullOrWhiteSpace(name) ? address : name.Trim() + ", " + address;
            var uri = "geo:0,0?q=" + Uri.EscapeDataString(label);
            if (navigationType == NavigationType.Driving)
                uri += "&mode=d";
            else if (navigationType == NavigationType.Walking)
                uri += "&mode=w";
            Open(uri);
            return Task.FromResult(true);
        }
    }
}
