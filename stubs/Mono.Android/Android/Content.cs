// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res:
// contexts, intents, shared preferences (kept in a JSON file under the host's data folder),
// resources from the app's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000,
        ClearTop = 0x04000000, ForwardResult = 0x02000000, ClearTask = 0x00008000, NoAnimation = 0x00010000,
        ReorderToFront = 0x00020000, ClearWhenTaskReset = 0x00080000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2,
        ExcludeFromRecents = 0x00800000,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";
        public const string WindowService = "window";
        public const string PowerService = "power";
        public const string WifiService = "wifi";
        public const string ClipboardService = "clipboard";
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract Android.Content.Res.Resources Resources { get; }
        public virtual Context ApplicationContext => Device.Application;
        public virtual string PackageName => Device.PackageName;
        public virtual Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();
        public virtual Android.Content.Res.Resources.Theme Theme => new Android.Content.Res.Resources.Theme();
        public virtual Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public virtual Java.IO.File FilesDir => new Java.IO.File(Device.FilesDir);
        public virtual Java.IO.File CacheDir => new Java.IO.File(Device.CacheDir);
        public virtual Java.IO.File ExternalCacheDir => new Java.IO.File(Device.Dir("sdcard/Android/data/" + Device.PackageName + "/cache"));
        public virtual Java.IO.File DataDir => new Java.IO.File(Device.DataFolder);
        public virtual Android.Views.IWindowManager WindowManager => new Android.Views.WindowManagerImpl();
        public virtual Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Device.Dir("sdcard/Android/data/" + Device.PackageName + "/files" + (type == null ? "" : "/" + type)));
        public virtual Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };
        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(Device.Dir("databases"), name));
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => new Java.IO.File(Device.Dir("app_" + name));
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(Device.FilesDir, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public virtual Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(Device.FilesDir, name));
        public virtual bool DeleteFile(string name) { var p = Path.Combine(Device.FilesDir, name); bool had = File.Exists(p); File.Delete(p); return had; }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetText(int resId) => GetString(resId);
        public Java.Lang.ICharSequence GetTextFormatted(int resId) => new Java.Lang.String(GetString(resId));
        public Android.Graphics.Color GetColor(int resId) => Resources.GetColor(resId);
        public Android.Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId);
        public Android.Content.Res.ColorStateList GetColorStateList(int resId) => Resources.GetColorStateList(resId);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual Java.Lang.Object GetSystemService(string name) => (Java.Lang.Object)SystemServices.Get(this, name);
        public virtual Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) => null;

        public virtual void StartActivity(Intent intent) => Device.Post(() => Device.StartActivity(this as Android.App.Activity, intent, -1));
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        public virtual ComponentName StartService(Intent service) => ServiceHost.Start(this, service);
        public virtual ComponentName StartForegroundService(Intent service) => ServiceHost.Start(this, service);
        public virtual bool StopService(Intent service) => ServiceHost.Stop(service);
        public virtual void UnbindService(IServiceConnection conn) { }
        public virtual void SendBroadcast(Intent intent) => BroadcastHost.Send(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { BroadcastHost.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastHost.Unregister(receiver);
        public virtual int CheckSelfPermission(string permission) => 0;
        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) =>
            new Android.Content.Res.TypedArray(set, attrs);
        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) =>
            new Android.Content.Res.TypedArray(set, attrs);
        public Android.Content.Res.TypedArray ObtainStyledAttributes(int[] attrs) => new Android.Content.Res.TypedArray(null, attrs);
        public virtual void SetTheme(int resid) { }
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { this.baseContext = baseContext; }
        public ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext => baseContext ?? this;
        protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
        public override Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public override void StartActivity(Intent intent)
        {
            if (baseContext != null && baseContext != this) baseContext.StartActivity(intent);
            else base.StartActivity(intent);
        }
    }

    public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Type cls) { PackageName = Device.PackageName; Type = cls; ClassName = cls.FullName; }
        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg, cls.Type) { }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; Type = Device.FindType(cls); }
        public string PackageName { get; }
        public string ClassName { get; }
        public string ShortClassName => ClassName;
        internal Type Type { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }
        public Intent(Context packageContext, Java.Lang.Class cls) { SetClass(packageContext, cls.Type); }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; Flags = o.Flags;
            if (o.extras != null) extras = new Bundle(o.extras);
            categories.AddRange(o.categories);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        public ICollection<string> Categories => categories;
        public ComponentName Component => ComponentType == null ? null : new ComponentName(null, ComponentType);
        internal Type ComponentType { get; private set; }
        public ClipData ClipData { get; set; }

        public Intent SetClass(Context packageContext, Type type) { ComponentType = type; return this; }
        public Intent SetComponent(ComponentName component) { ComponentType = component?.Type; return this; }
        public Intent SetClassName(string packageName, string className) { ComponentType = Device.FindType(className); return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent SetPackage(string packageName) { return this; }
        public static Intent CreateChooser(Intent target, string title) => target;
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => target;

        Bundle E => extras ?? (extras = new Bundle());
        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { E.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { E.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, short value) { E.PutShort(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { E.PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, long[] value) { E.PutLongArray(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { E.PutByteArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public Intent PutExtra(string name, Java.IO.ISerializable value) { E.PutSerializable(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.ICharSequence value) { E.PutString(name, value?.ToString()); return this; }
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { if (src.extras != null) E.PutAll(src.extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { E.PutStringArrayList(name, value); return this; }
        public Intent PutIntegerArrayListExtra(string name, IList<Java.Lang.Integer> value) { E.Put(name, value?.ToList()); return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { E.Put(name, value?.ToList()); return this; }
        public void RemoveExtra(string name) => extras?.Remove(name);

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => extras == null ? defaultValue : extras.GetFloat(name, defaultValue);
        public short GetShortExtra(string name, short defaultValue) => extras == null ? defaultValue : extras.GetShort(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public int[] GetIntArrayExtra(string name) => extras?.GetIntArray(name);
        public long[] GetLongArrayExtra(string name) => extras?.GetLongArray(name);
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.GetParcelable(name) as Java.Lang.Object;
        public Java.IO.ISerializable GetSerializableExtra(string name) => extras?.GetSerializable(name);
        public Java.Lang.ICharSequence GetCharSequenceExtra(string name) => extras?.GetString(name) is string s ? new Java.Lang.String(s) : null;

        public override string ToString() =>
            "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") +
            (Type != null ? "typ=" + Type + " " : "") + (ComponentType != null ? "cmp=" + ComponentType.FullName + " " : "") +
            (extras != null && extras.Size() > 0 ? "(has extras) " : "") + "}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        internal readonly List<string> Actions = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
        public void AddCategory(string category) { }
        public bool HasAction(string action) => Actions.Contains(action);
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();
        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];
        public static ClipData NewPlainText(string label, string text) { var c = new ClipData(); c.items.Add(new Item(text)); return c; }
        public class Item : Java.Lang.Object
        {
            public Item(string text) { Text = text; }
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public string Text { get; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public Android.Net.Uri Uri { get; }
        }
    }

    public class ClipDescription : Java.Lang.Object
    {
        public ClipDescription(string label, string[] mimeTypes) { Label = label; MimeTypes = mimeTypes; }
        public string Label { get; }
        internal string[] MimeTypes;
        public bool HasMimeType(string mimeType) => MimeTypes != null && Array.IndexOf(MimeTypes, mimeType) >= 0;
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
        public string Text { get => PrimaryClip?.ItemCount > 0 ? PrimaryClip.GetItemAt(0).Text?.ToString() : null; set => PrimaryClip = ClipData.NewPlainText("", value); }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnKeyListener : IJavaObject { bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e); }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
        public int Which { get; }
        public bool IsChecked { get; }
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Android.Views.Keycode keyCode, Android.Views.KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
        public bool Handled { get; set; }
        public Android.Views.Keycode KeyCode { get; }
        public Android.Views.KeyEvent Event { get; }
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Preferences kept as a JSON file in the data folder's shared_prefs.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> map;

        public static SharedPreferences Open(string name)
        {
            lock (open)
            {
                if (!open.TryGetValue(name, out var p)) open[name] = p = new SharedPreferences(Path.Combine(Device.Dir("shared_prefs"), name + ".json"));
                return p;
            }
        }

        SharedPreferences(string path)
        {
            this.path = path;
            map = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var v = p.Value;
                map[p.Name] = v.ValueKind switch
                {
                    System.Text.Json.JsonValueKind.True => true,
                    System.Text.Json.JsonValueKind.False => false,
                    System.Text.Json.JsonValueKind.Number => v.TryGetInt64(out var l) ? (l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l) : (object)(float)v.GetDouble(),
                    System.Text.Json.JsonValueKind.Array => v.EnumerateArray().Select(x => x.GetString()).ToList(),
                    _ => v.GetString(),
                };
            }
        }

        public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }
        public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        T Get<T>(string key, T def) { lock (map) return map.TryGetValue(key, out var v) && v != null ? (T)Convert.ChangeType(v, typeof(T)) : def; }
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) { lock (map) return map.TryGetValue(key, out var v) ? v as string ?? v?.ToString() : defValue; }
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) { lock (map) return map.TryGetValue(key, out var v) && v is List<string> l ? new List<string>(l) : defValues; }

        void Write(Dictionary<string, object> changes, HashSet<string> removed, bool clear)
        {
            lock (map)
            {
                if (clear) map.Clear();
                foreach (var k in removed) map.Remove(k);
                foreach (var kv in changes) map[kv.Key] = kv.Value;
                File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(map, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            bool clear;
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; removed.Remove(key); return this; }
            public void Apply() => Commit();
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public bool Commit() { prefs.Write(changes, removed, clear); return true; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
        }
    }

    public class BroadcastReceiver : Java.Lang.Object
    {
        public BroadcastReceiver() { }
        public BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnReceive(Context context, Intent intent) { }
    }

    static class BroadcastHost
    {
        static readonly List<(BroadcastReceiver r, IntentFilter f)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        public static void Register(BroadcastReceiver r, IntentFilter f) { lock (receivers) receivers.Add((r, f)); }
        public static void Unregister(BroadcastReceiver r) { lock (receivers) receivers.RemoveAll(x => x.r == r); }
        public static void Send(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers) targets = receivers.Where(x => x.f.HasAction(intent.Action)).Select(x => x.r).ToList();
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
                targets.Add((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType));
            foreach (var r in targets) Device.RunOnUi(() => r.OnReceive(context, intent));
        }
    }

    static class ServiceHost
    {
        static readonly Dictionary<Type, Android.App.Service> running = new Dictionary<Type, Android.App.Service>();
        public static List<Type> RunningTypes { get { lock (running) return running.Keys.ToList(); } }
        public static ComponentName Start(Context context, Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Android.App.Service).IsAssignableFrom(type)) return null;
            Device.RunOnUi(() =>
            {
                if (!running.TryGetValue(type, out var s))
                {
                    s = (Android.App.Service)Activator.CreateInstance(type);
                    running[type] = s;
                    s.OnCreate();
                }
                s.OnStartCommand(intent, 0, 1);
            });
            return new ComponentName(context, type);
        }
        public static bool Stop(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !running.TryGetValue(type, out var s)) return false;
            running.Remove(type);
            Device.RunOnUi(s.OnDestroy);
            return true;
        }
    }

    static class SystemServices
    {
        static readonly Dictionary<string, object> services = new Dictionary<string, object>();
        public static object Get(Context context, string name)
        {
            if (name == Context.LayoutInflaterService) return Android.Views.LayoutInflater.From(context);
            lock (services)
            {
                if (services.TryGetValue(name, out var s)) return s;
                s = name switch
                {
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.ConnectivityService => new Android.Net.ConnectivityManager(),
                    Context.ClipboardService => new ClipboardManager(),
                    Context.WindowService => new Android.Views.WindowManagerImpl(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    Context.PowerService => new Android.OS.PowerManager(),
                    Context.ActivityService => new Android.App.ActivityManager(),
                    Context.NotificationService => new Android.App.NotificationManager(),
                    Context.AlarmService => new Android.App.AlarmManager(),
                    _ => null,
                };
                services[name] = s;
                return s;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    /// <summary>The configuration changes an activity handles itself, by the names of the newer bindings.</summary>
    public static class ActivityConfigChanges
    {
        public const ConfigChanges Layout = ConfigChanges.ScreenLayout;
        public const ConfigChanges Orientation = ConfigChanges.Orientation;
        public const ConfigChanges KeyboardHidden = ConfigChanges.KeyboardHidden;
        public const ConfigChanges Keyboard = ConfigChanges.Keyboard;
        public const ConfigChanges ScreenSize = ConfigChanges.ScreenSize;
        public const ConfigChanges SmallestScreenSize = ConfigChanges.SmallestScreenSize;
        public const ConfigChanges Locale = ConfigChanges.Locale;
        public const ConfigChanges UiMode = ConfigChanges.UiMode;
        public const ConfigChanges Density = ConfigChanges.Density;
        public const ConfigChanges LayoutDirection = ConfigChanges.LayoutDirection;
    }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5,
        SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10,
        UserLandscape = 11, UserPortrait = 12, FullUser = 13, Locked = 14,
    }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64, Permissions = 4096, Configurations = 16384 }

    public enum Permission { Granted = 0, Denied = -1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
        public long FirstInstallTime { get; set; }
        public long LastUpdateTime { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Device.VersionName, VersionCode = Device.VersionCode, LongVersionCode = Device.VersionCode };
        }
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        public bool HasSystemFeature(string name) => false;
        public Intent GetLaunchIntentForPackage(string packageName) => null;
        public Permission CheckPermission(string permName, string pkgName) => Permission.Granted;

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    [Flags]
    public enum ScreenLayout { SizeMask = 15, SizeSmall = 1, SizeNormal = 2, SizeLarge = 3, SizeXlarge = 4 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { Locale = o.Locale; Orientation = o.Orientation; FontScale = o.FontScale; }
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeLarge;
        public float FontScale { get; set; } = 1f;
        public int ScreenWidthDp { get; set; } = 800;
        public int ScreenHeightDp { get; set; } = 1280;
        public int SmallestScreenWidthDp { get; set; } = 800;
        public int DensityDpi { get; set; } = 160;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public bool IsLayoutSizeAtLeast(ScreenLayout size) => (ScreenLayout & ScreenLayout.SizeMask) >= size;
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public static Resources System => Instance;
        readonly Configuration configuration = new Configuration();
        readonly Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();

        public Configuration Configuration => configuration;
        public Android.Util.DisplayMetrics DisplayMetrics => metrics;
        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) { if (config != null) configuration.Locale = config.Locale; }

        public string GetString(int id) => Device.Resources.GetString(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Format(GetString(id), formatArgs?.Select(Java.Lang.JavaObjectExtensions.ToNetObject).ToArray());
        public string GetString(int id, params object[] formatArgs) => Format(GetString(id), formatArgs);
        public string GetText(int id) => GetString(id);
        public Java.Lang.ICharSequence GetTextFormatted(int id) => new Java.Lang.String(GetString(id));
        public string GetQuantityString(int id, int quantity) => Device.Resources.Plural(id, quantity);
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs) => Format(GetQuantityString(id, quantity), formatArgs?.Select(Java.Lang.JavaObjectExtensions.ToNetObject).ToArray());
        public string[] GetStringArray(int id) => Device.Resources.GetStringArray(id);
        public Java.Lang.ICharSequence[] GetTextArray(int id) => GetStringArray(id).Select(s => (Java.Lang.ICharSequence)new Java.Lang.String(s)).ToArray();
        public int[] GetIntArray(int id) => GetStringArray(id).Select(s => int.Parse(s)).ToArray();
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(Device.Resources.GetColor(id));
        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public float GetDimension(int id) => Device.Resources.GetDimension(id) * metrics.Density;
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);
        public int GetInteger(int id) => Device.Resources.GetInteger(id);
        public bool GetBoolean(int id) => Device.Resources.GetBoolean(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ResourceDrawable(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        public Android.Graphics.Typeface GetFont(int id) => Android.Graphics.Typeface.Default;
        public string GetResourceName(int id) => Device.PackageName + ":" + Device.Resources.Kind(id) + "/" + Device.Resources.Name(id);
        public string GetResourceEntryName(int id) => Device.Resources.Name(id);
        public string GetResourceTypeName(int id) => Device.Resources.Kind(id);
        public int GetIdentifier(string name, string defType, string defPackage) => name.Contains('/') ? Device.Resources.Reference("@" + name) : Device.Resources.Id(defType, (defPackage == "android" ? "android:" : "") + name);
        public System.IO.Stream OpenRawResource(int id) => global::System.IO.File.OpenRead(global::System.IO.Path.Combine(Device.Resources.ResourcesDir, "raw", Device.Resources.Name(id)));

        // Android formats with java.util.Formatter: %s, %d, %1$s ... become .NET composite format items
        static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0) return format;
            var sb = new global::System.Text.StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length) { sb.Append(c); continue; }
                if (format[i + 1] == '%') { sb.Append('%'); i++; continue; }
                int j = i + 1, index = -1;
                int digits = j;
                while (digits < format.Length && char.IsDigit(format[digits])) digits++;
                if (digits < format.Length && format[digits] == '$' && digits > j) { index = int.Parse(format.Substring(j, digits - j)) - 1; j = digits + 1; }
                while (j < format.Length && !char.IsLetter(format[j])) j++;
                if (j >= format.Length) { sb.Append(c); continue; }
                object arg = args[Math.Min(index >= 0 ? index : next++, args.Length - 1)];
                sb.Append(global::System.Convert.ToString(arg, global::System.Globalization.CultureInfo.CurrentCulture));
                i = j;
            }
            return sb.ToString();
        }

        public class Theme : Java.Lang.Object
        {
            public void ApplyStyle(int resId, bool force) { }
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs) => false;
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(null, attrs);
            public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
        }

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[0] : 0; }
        public int DefaultColor { get; private set; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new int[0][], new[] { color.ToArgb() });
    }

    /// <summary>Layout attributes looked up through a styleable's attribute ids.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly Android.Util.IAttributeSet set;
        readonly int[] attrs;
        public TypedArray(Android.Util.IAttributeSet set, int[] attrs) { this.set = set; this.attrs = attrs ?? new int[0]; }
        string Raw(int index)
        {
            if (set == null || index < 0 || index >= attrs.Length) return null;
            string name = Device.Resources.Name(attrs[index]);
            if (name.StartsWith("android:")) name = name.Substring(8);
            for (int i = 0; i < set.AttributeCount; i++)
                if (set.GetAttributeName(i) == name) return set.GetAttributeValue(i);
            return null;
        }
        public int Length() => attrs.Length;
        public int IndexCount => attrs.Length;
        public bool HasValue(int index) => Raw(index) != null;
        public string GetString(int index) => Device.Resources.ResolveText(Raw(index));
        public Java.Lang.ICharSequence GetText(int index) => GetString(index) is string s ? new Java.Lang.String(s) : null;
        public bool GetBoolean(int index, bool defValue) => Raw(index) is string s ? s == "true" : defValue;
        public int GetInt(int index, int defValue) => int.TryParse(Raw(index), out var v) ? v : defValue;
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public float GetFloat(int index, float defValue) => float.TryParse(Raw(index), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defValue;
        public float GetDimension(int index, float defValue) => Raw(index) is string s ? Android.Host.ResourceTable.ParseDimension(s) : defValue;
        public int GetDimensionPixelSize(int index, int defValue) => (int)GetDimension(index, defValue);
        public int GetResourceId(int index, int defValue) => Raw(index) is string s && s.StartsWith("@") ? Device.Resources.Reference(s) : defValue;
        public Android.Graphics.Color GetColor(int index, int defValue) => new Android.Graphics.Color(Raw(index) is string s && s.StartsWith("#") ? Android.Host.ResourceTable.ParseColor(s) : defValue);
        public Android.Graphics.Drawables.Drawable GetDrawable(int index) => GetResourceId(index, 0) is int id && id != 0 ? new Android.Graphics.Drawables.ResourceDrawable(id) : null;
        public void Recycle() { }
    }

    public class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName) => global::System.IO.File.OpenRead(global::System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        public string[] List(string path)
        {
            var d = global::System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", path);
            return global::System.IO.Directory.Exists(d) ? global::System.IO.Directory.GetFileSystemEntries(d).Select(global::System.IO.Path.GetFileName).ToArray() : new string[0];
        }
    }
}
