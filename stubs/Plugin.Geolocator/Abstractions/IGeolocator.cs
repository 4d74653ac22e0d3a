// Stands in for Plugin.Geolocator.Abstractions.IGeolocator (Xam.Plugin.Geolocator): asks the device for its position.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        /// <summary>Wanted accuracy in metres.</summary>
        double DesiredAccuracy { get; set; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}
