// Stands in for Microsoft.AppCenter.AppCenter (Microsoft.AppCenter): Start configures the services once and prints
// what was started; later calls start only services not yet started.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly HashSet<Type> _started = new HashSet<Type>();

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_started)
            {
                var added = (services ?? new Type[0]).Where(t => t != null && _started.Add(t)).ToList();
                if (Configured && added.Count == 0)
                    return;
                Configured = true;
                Console.WriteLine("appcenter start " + string.Join(", ", added.Select(t => t.Name)));
            }
        }
    }
}
