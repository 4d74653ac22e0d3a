// Stands in for Xamarin.Essentials.DeviceIdiom: the kind of device, shown by its name.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            _name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");

        public static DeviceIdiom Create(string deviceIdiom)
        {
            return new DeviceIdiom(deviceIdiom);
        }

        public bool Equals(DeviceIdiom other)
        {
            return string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceIdiom other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            // A null name, from default(DeviceIdiom) or Create(null), reads and compares as
            // "Unknown" here, whereas Xamarin.Essentials' Create throws on a null or empty name.
            return _name ?? "Unknown";
        }

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right)
        {
            return !left.Equals(right);
        }
    }
}
