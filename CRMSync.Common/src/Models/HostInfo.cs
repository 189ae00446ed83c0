using System;
using System.Collections.Generic;

namespace CRMSync.Common.Models
{
    /// <summary>
    /// The device a sync session runs on, sent to the server when the session starts.
    /// </summary>
    public class HostInfo
    {
        public DateTime HostTime { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Altitude { get; set; }
        public AppInfo App { get; set; }
        public DeviceInfo Device { get; set; }
        public NetworkInfo NetworkInfo { get; set; }
    }

    public class AppInfo
    {
        public string PackageName { get; set; }
        public string VersionCode { get; set; }
        public string VersionName { get; set; }
        public string Plataforma { get; set; }
    }

    public class DeviceInfo
    {
        public string VersionRelease { get; set; }
        public string VersionSdk { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceName { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string DeviceType { get; set; }
        /// <summary>
        /// Free memory of the device in bytes, when the host reports it.
        /// </summary>
        public long? AvailMem { get; set; }
    }

    public class NetworkInfo
    {
        public string TypeName { get; set; }
        public string ExtraInfo { get; set; }
        public string WiFiLevel { get; set; }
        public List<string> Adapters { get; set; } = new List<string>();
    }
}
