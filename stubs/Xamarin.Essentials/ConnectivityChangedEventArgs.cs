// Stands in for Xamarin.Essentials.ConnectivityChangedEventArgs: the network state after a change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Essentials
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = (connectionProfiles ?? Enumerable.Empty<ConnectionProfile>()).ToList();
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }
}
