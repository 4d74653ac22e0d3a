// Stands in for Xamarin.Essentials.Connectivity: the phone's network state. The Android stand-in reports changes
// with SetState, which raises ConnectivityChanged when the state differs; the default is Internet over Wi-Fi.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        private static readonly object _lock = new object();
        private static NetworkAccess _access = NetworkAccess.Internet;
        private static List<ConnectionProfile> _profiles = new List<ConnectionProfile> { ConnectionProfile.WiFi };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get { lock (_lock) return _access; }
        }

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get { lock (_lock) return _profiles.ToList(); }
        }

        /// <summary>The platform's new network state; raises ConnectivityChanged when it is not the current one.</summary>
        public static void SetState(NetworkAccess access, IEnumerable<ConnectionProfile> profiles)
        {
            var list = (profiles ?? Enumerable.Empty<ConnectionProfile>()).Distinct().ToList();
            lock (_lock)
            {
                if (_access == access && _profiles.Count == list.Count && !_profiles.Except(list).Any())
                    return;
                _access = access;
                _profiles = list;
            }
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, list));
        }
    }
}
