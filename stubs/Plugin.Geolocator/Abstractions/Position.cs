// Stands in for Plugin.Geolocator.Abstractions.Position (Xam.Plugin.Geolocator): a position fix.
using System;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// Lacks the library's altitude, heading and speed properties.
    /// </summary>
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Accuracy { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}
