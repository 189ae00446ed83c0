// Stand-in for the Android device (no Android runtime here): the UI thread, the activity stack,
// the app's resources and what the app showed (toasts, dialogs). The runner (stubs/AndroidHost)
// boots it and drives it with typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AndroidHost")]

namespace Android.Host
{
    public static class Device
    {
        public static string DataFolder { get; private set; } = Path.Combine(Path.GetTempPath(), "android-host");
        public static string PackageName { get; private set; } = "app";
        public static string VersionName { get; private set; } = "1.0";
        public static int VersionCode { get; private set; } = 1;
        public static Assembly AppAssembly { get; private set; }
        public static ResourceTable Resources { get; } = new ResourceTable();
        public static Application Application { get; internal set; }

        /// <summary>Started activities, the one in front last.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        public static Activity Current => Activities.Count == 0 ? null : Activities[Activities.Count - 1];

        /// <summary>Toasts shown since the runner last took them.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>Dialogs on screen, the one in front last.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        /// <summary>Exceptions no handler of the app took (on a device the app would close).</summary>
        public static readonly List<string> Crashes = new List<string>();
        /// <summary>Intents the app sent to other apps (camera, maps, share ...), which do not exist here.</summary>
        public static readonly List<string> External = new List<string>();

        public static string FilesDir => Dir("files");
        public static string CacheDir => Dir("cache");
        public static string ExternalStorage => Dir("sdcard");

        public static string Dir(string name)
        {
            var d = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(d);
            return d;
        }

        // ---- the UI thread ----
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int uiThreadId = -1;
        static long lastActivity = Environment.TickCount64;
        public static bool IsUiThread => Thread.CurrentThread.ManagedThreadId == uiThreadId;

        /// <summary>Posts work to the UI thread (Handler.Post, RunOnUiThread from a worker, await continuations).</summary>
        public static void Post(Action action)
        {
            queue.Add(action);
        }

        public static void PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) { Post(action); return; }
            var t = new System.Threading.Timer(_ => Post(action), null, delayMillis, Timeout.Infinite);
            lock (timers) timers.Add(t);
        }
        static readonly List<System.Threading.Timer> timers = new List<System.Threading.Timer>();

        /// <summary>Runs an action now when on the UI thread, or posts it.</summary>
        public static void RunOnUi(Action action)
        {
            if (IsUiThread) Run(action);
            else Post(action);
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (!Android.Runtime.AndroidEnvironment.RaiseUnhandled(e))
                {
                    Console.Error.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main\n" + e);
                    lock (Crashes) Crashes.Add(e.GetType().Name + ": " + e.Message);
                }
            }
            lastActivity = Environment.TickCount64;
        }

        /// <summary>Makes the calling thread the UI thread (the runner's main thread).</summary>
        public static void BecomeUiThread()
        {
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
        }

        /// <summary>Runs posted UI work until nothing has happened for idleMillis while no worker
        /// thread is busy (the app's background work may still post back), at most maxMillis.</summary>
        public static void Pump(int idleMillis = 300, int maxMillis = 30000)
        {
            var start = Environment.TickCount64;
            lastActivity = Environment.TickCount64;
            while (Environment.TickCount64 - start < maxMillis)
            {
                if (queue.TryTake(out var action, 20))
                {
                    Run(action);
                    continue;
                }
                if (WorkersBusy()) lastActivity = Environment.TickCount64;
                if (Environment.TickCount64 - lastActivity >= idleMillis)
                    break;
            }
        }

        static bool WorkersBusy()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available > 0 || ThreadPool.PendingWorkItemCount > 0;
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Device.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        // ---- boot ----

        /// <summary>Loads the app's manifest, Resource class and Resources folder and creates the
        /// [Application] class named in the manifest.</summary>
        public static void Boot(Assembly app, string manifestPath, string resourcesDir, string dataFolder)
        {
            AppAssembly = app;
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            // On a device the personal folder is the app's files folder. .NET on Unix takes
            // SpecialFolder.Personal from XDG_DOCUMENTS_DIR (else HOME/Documents), so both are set.
            Environment.SetEnvironmentVariable("HOME", FilesDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FilesDir);
            Manifest = Manifest.Load(manifestPath);
            PackageName = Manifest.Package;
            VersionName = Manifest.VersionName;
            VersionCode = Manifest.VersionCode;
            Resources.Load(app, resourcesDir);
            BecomeUiThread();
            Type appType = Manifest.ApplicationName == null ? null : FindType(Manifest.ApplicationName);
            appType = appType ?? app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = appType == null ? new Application() : (Application)Create(appType);
            Application.AttachHost();
            Run(Application.OnCreate);
        }

        public static Manifest Manifest { get; private set; }

        static object Create(Type type)
        {
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null) return ctor.Invoke(null);
            ctor = type.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
            if (ctor != null) return ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            throw new MissingMethodException(type.FullName + " has no constructor the host can call");
        }

        /// <summary>Finds an app or library type by its .NET name or its Java name (case-insensitive).</summary>
        public static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var cached)) return cached;
            // the libraries the app references hold views its layouts name (not loaded until used)
            if (!referencesLoaded && AppAssembly != null)
            {
                referencesLoaded = true;
                foreach (var r in AppAssembly.GetReferencedAssemblies())
                    try { Assembly.Load(r); } catch (Exception) { }
            }
            Type found = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
                if (found != null) break;
            }
            typeCache[name] = found;
            return found;
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool referencesLoaded;

        /// <summary>The system's broadcast at the end of a device boot (BOOT_COMPLETED) to the
        /// receivers the manifest declares for it.</summary>
        public static void BootCompleted()
        {
            var intent = new Intent(Intent.ActionBootCompleted);
            foreach (var r in Manifest.Receivers.Where(r => r.Actions.Contains(intent.Action)))
            {
                var type = FindType(r.Name);
                if (type != null) RunOnUi(() => ((BroadcastReceiver)Create(type)).OnReceive(Application, intent));
            }
        }

        public static void StartLauncher()
        {
            var name = Manifest.LauncherActivity ?? throw new InvalidOperationException("the manifest names no launcher activity");
            var type = FindType(name) ?? throw new InvalidOperationException("launcher activity " + name + " is not in the app (not compiled yet?)");
            var intent = new Intent(Application, type);
            intent.SetAction(Intent.ActionMain);
            RunOnUi(() => StartActivity(null, intent, -1));
        }

        // ---- activities ----

        public static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                External.Add(intent.ToString());
                Console.Error.WriteLine("I/ActivityManager: no activity here for " + intent);
                return;
            }
            var previous = Current;
            var activity = (Activity)Create(type);
            activity.AttachHost(intent, caller, requestCode);
            Activities.Add(activity);
            previous?.PerformPause();
            activity.PerformCreate();
            if (Activities.Contains(activity) && !activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            previous?.PerformStopIfHidden();
        }

        internal static void Finished(Activity activity)
        {
            bool wasFront = Current == activity;
            Activities.Remove(activity);
            foreach (var d in Dialogs.Where(d => d.Context == activity).ToList()) Dialogs.Remove(d);
            activity.PerformDestroy();
            if (activity.Caller != null && activity.RequestCode >= 0 && Activities.Contains(activity.Caller))
                activity.Caller.DeliverResult(activity.RequestCode, activity.ResultCodeValue, activity.ResultData);
            if (wasFront && Current != null)
                Current.PerformRestartAndResume();
        }
    }

    /// <summary>The parts of AndroidManifest.xml the host uses.</summary>
    public sealed class Manifest
    {
        public string Package = "app";
        public string VersionName = "1.0";
        public int VersionCode = 1;
        public string ApplicationName;
        public string LauncherActivity;
        public readonly List<string> Activities = new List<string>();
        public readonly List<(string Name, List<string> Actions)> Receivers = new List<(string, List<string>)>();

        public static Manifest Load(string path)
        {
            var m = new Manifest();
            if (path == null || !File.Exists(path)) return m;
            var doc = System.Xml.Linq.XDocument.Load(path);
            System.Xml.Linq.XNamespace a = "http://schemas.android.com/apk/res/android";
            var root = doc.Root;
            m.Package = (string)root.Attribute("package") ?? m.Package;
            m.VersionName = (string)root.Attribute(a + "versionName") ?? m.VersionName;
            int.TryParse((string)root.Attribute(a + "versionCode"), out m.VersionCode);
            var app = root.Element("application");
            if (app == null) return m;
            m.ApplicationName = Qualify(m.Package, (string)app.Attribute(a + "name"));
            foreach (var act in app.Elements("activity"))
            {
                var name = Qualify(m.Package, (string)act.Attribute(a + "name"));
                m.Activities.Add(name);
                bool launcher = act.Elements("intent-filter").Any(f =>
                    f.Elements("action").Any(x => (string)x.Attribute(a + "name") == "android.intent.action.MAIN") &&
                    f.Elements("category").Any(x => (string)x.Attribute(a + "name") == "android.intent.category.LAUNCHER"));
                if (launcher && m.LauncherActivity == null) m.LauncherActivity = name;
            }
            foreach (var rec in app.Elements("receiver"))
                m.Receivers.Add((Qualify(m.Package, (string)rec.Attribute(a + "name")),
                    rec.Elements("intent-filter").SelectMany(f => f.Elements("action")).Select(x => (string)x.Attribute(a + "name")).ToList()));
            return m;
        }

        static string Qualify(string package, string name) =>
            name == null ? null : name.StartsWith(".") ? package + name : name;
    }
}
