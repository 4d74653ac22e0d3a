// Stands in for Microsoft.AppCenter.Analytics.Analytics (Microsoft.AppCenter.Analytics): the analytics service;
// tracked events are printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var text = properties == null ? "" : " " + string.Join(" ", properties.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("appcenter event " + name + text);
        }
    }
}
