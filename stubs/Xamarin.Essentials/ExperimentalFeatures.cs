// Stands in for Xamarin.Essentials.ExperimentalFeatures: remembers which experimental features the app switched on.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class ExperimentalFeatures
    {
        private static readonly HashSet<string> _enabled = new HashSet<string>();

        public static void Enable(params string[] featureNames)
        {
            lock (_enabled)
            {
                foreach (var name in featureNames ?? new string[0])
                {
                    if (name != null)
                        _enabled.Add(name);
                }
            }
        }

        public static bool IsEnabled(string featureName)
        {
            lock (_enabled)
                return _enabled.Contains(featureName);
        }
    }
}
