// Stand-in for Xamarin.Essentials.DeviceInfo (the served package throws on net10.0).
using System;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string devicePlatform;

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        private DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// This host is no mobile device platform, so it reports Unknown.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Unknown;
    }
}
