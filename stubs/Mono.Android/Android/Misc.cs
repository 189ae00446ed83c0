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

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }
    public enum NetworkCapabilities { Internet = 12, Validated = 16 }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
        public Network ActiveNetwork => new Network();
        public NetworkInfo GetNetworkInfo(ConnectivityType type) => new NetworkInfo { Type = type };
        public NetworkInfo[] GetAllNetworkInfo() => new[] { new NetworkInfo() };
        public Android.Net.NetworkCapabilitiesInfo GetNetworkCapabilities(Network network) => new NetworkCapabilitiesInfo();
    }

    public class Network : Java.Lang.Object { }
    public class NetworkCapabilitiesInfo : Java.Lang.Object { public bool HasCapability(NetworkCapabilities c) => true; public bool HasTransport(int t) => true; }

    public enum NetworkInfoState { Connecting = 0, Connected = 1, Suspended = 2, Disconnecting = 3, Disconnected = 4, Unknown = 5 }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public ConnectivityType Type { get; set; } = ConnectivityType.Wifi;
        public string TypeName => Type.ToString().ToUpperInvariant();
        public string ExtraInfo => null;
        public NetworkInfoState GetState() => NetworkInfoState.Connected;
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

    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    public class SQLException : Java.Lang.RuntimeException { public SQLException(string message) : base(message) { } }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public Location(Location l) { Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Accuracy = l.Accuracy; Time = l.Time; }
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
        public const string FusedProvider = "fused";
        public static Location Current { get; set; }
        readonly List<ILocationListener> listeners = new List<ILocationListener>();
        public bool IsProviderEnabled(string provider) => true;
        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        public IList<string> GetProviders(bool enabledOnly) => AllProviders;
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => AllProviders;
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
        public Location GetLastKnownLocation(string provider) => Current == null ? null : new Location(Current) { Provider = provider };
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            listeners.Add(listener);
            if (Current != null) Device.Post(() => listener.OnLocationChanged(new Location(Current) { Provider = provider }));
        }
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
        public IEnumerable<GpsSatellite> Satellites => new List<GpsSatellite>();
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

    /// <summary>No geocoding service exists here: lookups find nothing.</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public Geocoder(Context context, Java.Util.Locale locale) { }
        public static bool IsPresent => false;
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
        public IList<Address> GetFromLocationName(string locationName, int maxResults) => new List<Address>();
        public System.Threading.Tasks.Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults) => System.Threading.Tasks.Task.FromResult(GetFromLocation(latitude, longitude, maxResults));
        public System.Threading.Tasks.Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => System.Threading.Tasks.Task.FromResult(GetFromLocationName(locationName, maxResults));
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => "000000000000000";
        public string Imei => DeviceId;
        public string Line1Number => "";
        public string NetworkOperatorName => "";
        public string SimSerialNumber => "";
        public string GetDeviceId(int slot) => DeviceId;
        public string GetImei(int slot) => DeviceId;
    }
    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new SmsManager();
        public void SendTextMessage(string destinationAddress, string scAddress, string text, Android.App.PendingIntent sentIntent, Android.App.PendingIntent deliveryIntent) => Device.External.Add("sms " + destinationAddress + ": " + text);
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
        public void SetWebViewClient(WebViewClient client) { }
        public void SetWebChromeClient(WebChromeClient client) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }
        public void EvaluateJavascript(string script, IValueCallback resultCallback) { }
        public bool CanGoBack() => false;
        public void GoBack() { }
        public void Reload() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void StopLoading() { }
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }
    public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }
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
        public CacheModes CacheMode { get; set; }
        public MixedContentHandling MixedContentMode { get; set; }
    }
    public enum CacheModes { Default = -1, NoCache = 2, CacheElseNetwork = 1, CacheOnly = 3 }
    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }
    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
    }
    public class WebChromeClient : Java.Lang.Object { public virtual void OnProgressChanged(WebView view, int newProgress) { } }
    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        static readonly Dictionary<string, string> types = new Dictionary<string, string> { ["pdf"] = "application/pdf", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["txt"] = "text/plain", ["html"] = "text/html", ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document", ["zip"] = "application/zip", ["mp4"] = "video/mp4" };
        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension.ToLowerInvariant(), out var t) ? t : null;
        public string GetExtensionFromMimeType(string mimeType) { foreach (var kv in types) if (kv.Value == mimeType) return kv.Key; return null; }
        public bool HasExtension(string extension) => extension != null && types.ContainsKey(extension.ToLowerInvariant());
        public static string GetFileExtensionFromUrl(string url) { var e = System.IO.Path.GetExtension(url ?? ""); return e.Length > 0 ? e.Substring(1) : ""; }
    }
    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        public void RemoveAllCookie() { }
        public void SetAcceptCookie(bool accept) { }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionDateSettings = "android.settings.DATE_SETTINGS";
        public const string ActionManageAllFilesAccessPermission = "android.settings.MANAGE_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public static bool CanDrawOverlays(Context context) => true;
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public const string LocationMode = "location_mode";
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "0000000000000000" : null;
            public static int GetInt(ContentResolver resolver, string name) => 3;
            public static int GetInt(ContentResolver resolver, string name, int def) => 3;
        }
        public static class System
        {
            public static string GetString(ContentResolver resolver, string name) => null;
            public static int GetInt(ContentResolver resolver, string name, int def) => def;
        }
        public static class Global
        {
            public const string AutoTime = "auto_time";
            public const string AutoTimeZone = "auto_time_zone";
            public static int GetInt(ContentResolver resolver, string name) => 1;
            public static int GetInt(ContentResolver resolver, string name, int def) => 1;
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                public static string InsertImage(ContentResolver cr, Android.Graphics.Bitmap source, string title, string description) => null;
                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url) => Android.Graphics.BitmapFactory.DecodeFile(url.LocalPath());
            }
        }
        public static class IMediaColumns { public const string Data = "_data"; public const string DisplayName = "_display_name"; }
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

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";
        public const string TagGpsLatitude = "GPSLatitude";
        public const string TagGpsLongitude = "GPSLongitude";
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        public ExifInterface(string filename) { }
        public ExifInterface(Stream stream) { }
        public int GetAttributeInt(string tag, int defaultValue) => tags.TryGetValue(tag, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public string GetAttribute(string tag) => tags.TryGetValue(tag, out var v) ? v : null;
        public void SetAttribute(string tag, string value) => tags[tag] = value;
        public void SaveAttributes() { }
    }


    public class MediaPlayer : Java.Lang.Object
    {
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer();
        public void Start() { }
        public void Stop() { }
        public void Release() { }
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone();
    }
    public class Ringtone : Java.Lang.Object { public void Play() { } }
    [Flags] public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(Device.PackageName + "_preferences", FileCreationMode.Private);
    }
}
