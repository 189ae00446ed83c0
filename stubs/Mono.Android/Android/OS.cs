// Stand-in for Mono.Android's Android.OS: Bundle, Build, Handler/Looper on the host's UI thread,
// external storage under the host's data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject { }
    public interface IBinder : IJavaObject { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b.map) map[kv.Key] = kv.Value; }

        internal void Put(string key, object value) => map[key] = value;
        T Get<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;

        public bool ContainsKey(string key) => map.ContainsKey(key);
        public bool IsEmpty => map.Count == 0;
        public int Size() => map.Count;
        public ICollection<string> KeySet() => map.Keys.ToList();
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public void PutAll(Bundle b) { if (b != null) foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? Java.Lang.Object.FromNet(v) : null;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutShort(string key, short value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutIntArray(string key, int[] value) => Put(key, value);
        public void PutLongArray(string key, long[] value) => Put(key, value);
        public void PutByteArray(string key, byte[] value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutSerializable(string key, Java.IO.ISerializable value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value?.ToList());
        public void PutCharSequence(string key, Java.Lang.ICharSequence value) => Put(key, value?.ToString());

        /// <summary>As Android: a value of another type (a long put as an extra) reads as null.</summary>
        public string GetString(string key) => map.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => map.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public long GetLong(string key) => GetLong(key, 0);
        public long GetLong(string key, long defaultValue) => map.TryGetValue(key, out var v) ? (v is long l ? l : v is int i ? i : defaultValue) : defaultValue;
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => GetDouble(key, 0);
        public double GetDouble(string key, double defaultValue) => map.TryGetValue(key, out var v) && (v is double || v is float || v is int || v is long) ? Convert.ToDouble(v) : defaultValue;
        public float GetFloat(string key) => GetFloat(key, 0);
        public float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public short GetShort(string key, short defaultValue) => Get(key, defaultValue);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public int[] GetIntArray(string key) => Get<int[]>(key, null);
        public long[] GetLongArray(string key) => Get<long[]>(key, null);
        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public IParcelable GetParcelable(string key) => Get<IParcelable>(key, null);
        public Java.IO.ISerializable GetSerializable(string key) => Get<Java.IO.ISerializable>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<List<string>>(key, null);
        public Java.Lang.ICharSequence GetCharSequence(string key) => GetString(key) is string s ? new Java.Lang.String(s) : null;
    }

    public enum BuildVersionCodes
    {
        Base = 1, Donut = 4, Eclair = 5, Froyo = 8, Gingerbread = 9, Honeycomb = 11, IceCreamSandwich = 14,
        JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, KitkatWatch = 20, Lollipop = 21,
        LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31,
        Tiramisu = 33, CurDevelopment = 10000,
    }

    public static class Build
    {
        public static string Model => "host";
        public static string Manufacturer => "host";
        public static string Brand => "host";
        public static string Device => "host";
        public static string Product => "host";
        public static string Serial => "0";
        public static string Hardware => "host";
        public static string Id => "host";
        public static string Board => "host";
        public static string Fingerprint => "host/host/host:9/host/1:user/release-keys";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
            public static string Sdk => "28";
        }
    }

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => Android.Host.Device.IsUiThread ? MainLooper : null;
        public static void Prepare() { }
        public static void Loop() { }
        public Java.Lang.Thread Thread => null;
    }

    public class Message : Java.Lang.Object
    {
        public int What;
        public int Arg1;
        public int Arg2;
        public Java.Lang.Object Obj;
        public Bundle Data { get; set; } = new Bundle();
        public static Message Obtain() => new Message();
        public static Message Obtain(Handler h, int what) => new Message { What = what, Target = h };
        public Handler Target { get; set; }
        public void SendToTarget() => Target?.SendMessage(this);
    }

    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> callback;
        public Handler() { }
        public Handler(Looper looper) { }
        public Handler(Action<Message> handler) { callback = handler; }
        public Handler(Looper looper, Action<Message> handler) { callback = handler; }
        public Looper Looper => Looper.MainLooper;
        public bool Post(Action action) { Android.Host.Device.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable r) { Android.Host.Device.Post(r.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Android.Host.Device.PostDelayed(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Android.Host.Device.PostDelayed(r.Run, delayMillis); return true; }
        public void RemoveCallbacks(Action action) { }
        public void RemoveCallbacks(Java.Lang.IRunnable r) { }
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
        public bool SendMessage(Message msg) { Android.Host.Device.Post(() => HandleMessage(msg)); return true; }
        public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });
        public bool SendMessageDelayed(Message msg, long delayMillis) { Android.Host.Device.PostDelayed(() => HandleMessage(msg), delayMillis); return true; }
        public Message ObtainMessage(int what) => new Message { What = what, Target = this };
        public virtual void HandleMessage(Message msg) => callback?.Invoke(msg);
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;
        public static int MyUid() => 10000;
        public static void KillProcess(int pid)
        {
            Console.Error.WriteLine("I/Process: Sending signal. PID: " + pid + " SIG: 9");
            Environment.Exit(0);
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDocuments => "Documents";
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryMovies => "Movies";
        public static string DirectoryMusic => "Music";
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Android.Host.Device.ExternalStorage);
        public static Java.IO.File DataDirectory => new Java.IO.File(Android.Host.Device.DataFolder);
        public static Java.IO.File RootDirectory => new Java.IO.File(Android.Host.Device.DataFolder);
        public static Java.IO.File DownloadCacheDirectory => new Java.IO.File(Android.Host.Device.CacheDir);
        public static bool IsExternalStorageManager => true;
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(Android.Host.Device.Dir("sdcard/" + type));
        public static string GetExternalStorageState(Java.IO.File path) => MediaMounted;
        internal static int ProcessId => System.Environment.ProcessId;
        internal static long TickCount64 => System.Environment.TickCount64;
        internal static void Exit(int code) => System.Environment.Exit(code);
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;
        public bool IsScreenOn => true;
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();
        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            public void Acquire(long timeout) => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, AcquireCausesWakeup = 268435456, OnAfterRelease = 536870912 }
}
