// Stands in for the platform part of Xam.Plugin.Geolocator: the fix comes from FixProvider, which by default reads
// the setting DALVARIO_POSITION ("lat,lon", invariant culture). With no fix the request ends as a timed-out
// request does: a TaskCanceledException.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public class GeolocatorImplementation : IGeolocator
    {
        /// <summary>Where a fix comes from: returns the current position, or null for no fix.</summary>
        public static Func<Position> FixProvider { get; set; } = ReadSetting;

        public double DesiredAccuracy { get; set; } = 100;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (token.HasValue && token.Value.IsCancellationRequested)
                return Task.FromCanceled<Position>(token.Value);
            var fix = FixProvider?.Invoke();
            if (fix == null)
                return Task.FromException<Position>(new TaskCanceledException("No position fix within the timeout."));
            var position = new Position(fix.Latitude, fix.Longitude)
            {
                Accuracy = fix.Accuracy > 0 ? fix.Accuracy : DesiredAccuracy,
                Timestamp = fix.Timestamp == default(DateTimeOffset) ? DateTimeOffset.Now : fix.Timestamp
            };
            return Task.FromResult(position);
        }

        /// <summary>Reads DALVARIO_POSITION as "lat,lon"; null when unset or not two numbers.</summary>
        public static Position ReadSetting()
        {
            var text = Environment.GetEnvironmentVariable("DALVARIO_POSITION");
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var parts = text.Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return null;
            return new Position(latitude, longitude);
        }
    }
}
