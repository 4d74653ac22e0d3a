// Stands in for Microsoft.AppCenter.Crashes.Crashes (Microsoft.AppCenter.Crashes): the crash service; tracked
// errors are printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var text = properties == null ? "" : " " + string.Join(" ", properties.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("appcenter error " + exception?.GetType().Name + ": " + exception?.Message + text);
        }
    }
}
