// Stand-in for smaller Mono.Android namespaces (Android.Net, Database, Locations, Telephony,
// Webkit, Provider, Media, Preferences): only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Host;
using Android.Runtime;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri Empty { get; } = new Uri("");
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");
        public static string Decode(string s) => System.Uri.UnescapeDataString(s ?? "");
        System.Uri U => System.Uri.TryCreate(s, UriKind.Absolute, out var u) ? u : null;
        public string Scheme => U?.Scheme;
        public string Path => U?.AbsolutePath ?? s;
        public string Host => U?.Host;
        public string LastPathSegment => System.IO.Path.GetFileName(Path);
        public string Query => U?.Query.TrimStart('?');
        public string EncodedPath => Path;
        public IList<string> PathSegments => Path.Trim('/').Split('/');
        public string GetQueryParameter(string key)
        {
            foreach (var part in (Query ?? "").Split('&'))
            {
                var kv = part.Split('=', 2);
                if (kv[0] == key) return kv.Length > 1 ? Decode(kv[1]) : "";
            }
            return null;
        }
        internal string LocalPath() => Scheme == "file" ? U.LocalPath : s;
        public Builder BuildUpon() => new Builder(s);
        public override string ToString() => s;
        public override bool Equals(object obj) => obj is Uri u && u.s == s;
        public override int GetHashCode() => s.GetHashCode();
        public class Builder : Java.Lang.Object
        {
            string s;
            public Builder() { s = ""; }
            internal Builder(string s) { this.s = s; }
            public Builder Scheme(string scheme) { s = scheme + "://" + s; return this; }
            public Builder Authority(string a) { s += a; return this; }
            public Builder AppendPath(string p) { s = s.TrimEnd('/') + "/" + p; return this; }
            public Builder AppendQueryParameter(string k, string v) { s += (s.Contains("?") ? "&" : "?") + Encode(k) + "=" + Encode(v); return this; }
            public Uri Build() => new Uri(s);
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
        public NetworkInfo[] GetAllNetworkInfo() => new[] { new NetworkInfo() };
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public string TypeName => "WIFI";
        public string ExtraInfo => null;
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled => true;
        public WifiInfo ConnectionInfo => new WifiInfo();
        public static int CalculateSignalLevel(int rssi, int numLevels) => rssi <= -100 ? 0 : rssi >= -55 ? numLevels - 1 : (int)((rssi + 100) * (numLevels - 1) / 45.0);
    }
    public class WifiInfo : Java.Lang.Object { public string SSID => "host"; public string MacAddress => "02:00:00:00:00:00"; public int Rssi => -50; }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public Location(Location l) { Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Altitude = l.Altitude; Accuracy = l.Accuracy; Time = l.Time; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Speed { get; set; }
        public float Bearing { get; set; }
        public long Time { get; set; }
        public bool HasAccuracy => Accuracy > 0;
        public bool HasAltitude => Altitude != 0;
        public bool HasSpeed => Speed > 0;
        public bool IsFromMockProvider => false;
        public Android.OS.Bundle Extras { get; set; }
        public float DistanceTo(Location dest)
        {
            DistanceBetween(Latitude, Longitude, dest.Latitude, dest.Longitude, out var d);
            return d;
        }
        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            DistanceBetween(startLatitude, startLongitude, endLatitude, endLongitude, out var d);
            results[0] = d;
        }
        static void DistanceBetween(double lat1, double lon1, double lat2, double lon2, out float meters)
        {
            const double R = 6371008.8;
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            meters = (float)(2 * R * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2, Low = 1, Medium = 2, High = 3 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
        public bool AltitudeRequired { get; set; }
        public bool BearingRequired { get; set; }
        public bool SpeedRequired { get; set; }
        public bool CostAllowed { get; set; }
    }

    /// <summary>The device's position: the runner may set one (no GPS here).</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public static Location Current { get; set; }
        readonly List<ILocationListener> listeners = new List<ILocationListener>();
        public bool IsProviderEnabled(string provider) => true;
        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        public IList<string> GetProviders(bool enabledOnly) => AllProviders;
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => AllProviders;
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
        public Location GetLastKnownLocation(string provider) => Current == null ? null : new Location(Current) { Provider = provider };
        /// <summary>
        /// The first fix comes at once; with no minimum distance (the device does not move) a new
        /// fix follows every minTime ms while the listener is registered, as on a device.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            listeners.Add(listener);
            if (Current != null) Device.Post(() => listener.OnLocationChanged(new Location(Current) { Provider = provider }));
            if (minDistance <= 0 && minTime > 0) Repete(provider, minTime, listener);
        }
        void Repete(string provider, long minTime, ILocationListener listener) => Device.PostDelayed(() =>
        {
            if (!listeners.Contains(listener)) return;
            if (Current != null) listener.OnLocationChanged(new Location(Current) { Provider = provider });
            Repete(provider, minTime, listener);
        }, minTime);
        public void RequestSingleUpdate(string provider, ILocationListener listener, Android.OS.Looper looper) => RequestLocationUpdates(provider, 0, 0, listener);
        public void RemoveUpdates(ILocationListener listener) => listeners.Remove(listener);
        public bool AddGpsStatusListener(GpsStatus.IListener listener) => true;
        public void RemoveGpsStatusListener(GpsStatus.IListener listener) { }
        public GpsStatus GetGpsStatus(GpsStatus status) => new GpsStatus();
        public bool RegisterGnssStatusCallback(GnssStatus.Callback callback) => true;
        public void UnregisterGnssStatusCallback(GnssStatus.Callback callback) { }
        public bool IsLocationEnabled => true;
    }

    public class GpsStatus : Java.Lang.Object
    {
        public int MaxSatellites => 0;
        public Java.Lang.IIterable Satellites => new Java.Lang.ListIterable<GpsSatellite>(new List<GpsSatellite>());
        public int TimeToFirstFix => 0;
        public interface IListener : IJavaObject { void OnGpsStatusChanged(GpsEvent e); }
    }
    public class GpsSatellite : Java.Lang.Object { public bool UsedInFix() => false; public float Snr => 0; }
    public enum GpsEvent { Started = 1, Stopped = 2, FirstFix = 3, SatelliteStatus = 4 }

    public class GnssStatus : Java.Lang.Object
    {
        public int SatelliteCount => 0;
        public bool UsedInFix(int satelliteIndex) => false;
        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnSatelliteStatusChanged(GnssStatus status) { }
            public virtual void OnStarted() { }
            public virtual void OnStopped() { }
            public virtual void OnFirstFix(int ttffMillis) { }
        }
    }

    public class LocationChangedEventArgs : EventArgs { public LocationChangedEventArgs(Location location) { Location = location; } public Location Location { get; } }
    public class ProviderEnabledEventArgs : EventArgs { public ProviderEnabledEventArgs(string provider) { Provider = provider; } public string Provider { get; } }
    public class ProviderDisabledEventArgs : EventArgs { public ProviderDisabledEventArgs(string provider) { Provider = provider; } public string Provider { get; } }
    public class StatusChangedEventArgs : EventArgs { public StatusChangedEventArgs(string provider, Availability status, Android.OS.Bundle extras) { Provider = provider; Status = status; Extras = extras; } public string Provider { get; } public Availability Status { get; } public Android.OS.Bundle Extras { get; } }

    public class Address : Java.Lang.Object
    {
        public Address(Java.Util.Locale locale) { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Locality { get; set; }
        public string SubLocality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string FeatureName { get; set; }
        public int MaxAddressLineIndex => -1;
        public string GetAddressLine(int index) => null;
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        internal string Html;
        public void LoadUrl(string url) => Url = url;
        public void SetInitialScale(int scaleInPercent) { }
        public void LoadData(string data, string mimeType, string encoding) => Html = data;
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Html = data;
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }
        public bool CanGoBack() => false;
        public void GoBack() { }
        public void Reload() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void StopLoading() { }
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public string DefaultTextEncodingName { get; set; }
        public void SetSupportZoom(bool support) { }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static bool CanDrawOverlays(Context context) => true;
    }
}

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
        public MediaScannerConnection(Context context, IMediaScannerConnectionClient client) { }
        public void Connect() { }
        public void Disconnect() { }
        public void ScanFile(string path, string mimeType) { }
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback) { }
        public interface IMediaScannerConnectionClient : IOnScanCompletedListener { void OnMediaScannerConnected(); }
        public interface IOnScanCompletedListener : IJavaObject { void OnScanCompleted(string path, Android.Net.Uri uri); }
    }
}
