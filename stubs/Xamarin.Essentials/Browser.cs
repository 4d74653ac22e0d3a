// Stands in for Xamarin.Essentials.Browser: opens a web address in the phone's browser, which the Android stand-in
// shows as a printed line `open <uri>`.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            HostOutput.WriteLine("open " + uri);
            return Task.CompletedTask;
        }
    }
}
