// Stand-in for Mono.Android's Android.App: activity and application lifecycle driven by the host
// (Android.Host.Device), dialogs recorded with their buttons, services, notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool Immersive { get; set; }
        public string ParentActivity { get; set; }
        public Type ParentActivityType { get; set; }
        public string TaskAffinity { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public string Description { get; set; }
        public bool ResizeableActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
        public bool LargeHeap { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public string NetworkSecurityConfig { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public bool IsolatedProcess { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public string DataPathPrefix { get; set; }
        public int Priority { get; set; }
        public string Label { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public static Context Context => Device.Application;
        internal void AttachHost() { }
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { }
        public interface IActivityLifecycleCallbacks : IJavaObject { }
        public static Application SynchronizationContext => Device.Application;
    }

    public class Activity : ContextThemeWrapper
    {
        Intent intent;
        View contentView;
        Window window;
        ActionBar actionBar;
        string title;
        internal Activity Caller { get; private set; }
        internal int RequestCode { get; private set; } = -1;
        internal Result ResultCodeValue { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        internal readonly List<View> ContextMenuViews = new List<View>();
        bool created, resumed, started, destroyed;

        public Activity() { }
        public Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal void AttachHost(Intent intent, Activity caller, int requestCode)
        {
            this.intent = intent;
            Caller = caller;
            RequestCode = requestCode;
            // the manifest label ([Activity(Label = ...)]) is the first title
            var label = (Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)) as ActivityAttribute)?.Label;
            if (label != null && title == null) title = Device.Resources.ResolveText(label);
        }

        // ---- lifecycle the host calls ----
        internal void PerformCreate() { created = true; OnCreate(null); }
        internal void PerformStart() { if (!started) { started = true; OnStart(); OnPostCreate(null); } }
        internal void PerformResume()
        {
            if (resumed) return;
            resumed = true;
            OnResume();
            OnPostResume();
            // the action bar asks for the options menu once the activity first shows
            if (OptionsMenu == null) Device.Post(() => { if (!IsFinishing && OptionsMenu == null) GetOptionsMenu(); });
        }

        /// <summary>The options menu: created once (until InvalidateOptionsMenu), prepared each time it opens.</summary>
        internal Menu OptionsMenu { get; private set; }
        internal Menu GetOptionsMenu()
        {
            if (OptionsMenu == null)
            {
                OptionsMenu = new Menu(this, false);
                if (!OnCreatePanelMenu(0, OptionsMenu)) OptionsMenu.Clear();
            }
            OnPreparePanel(0, null, OptionsMenu);
            return OptionsMenu;
        }
        internal void PerformPause() { if (resumed) { resumed = false; OnPause(); } }
        internal void PerformStopIfHidden() { if (started && Device.Current != this) { started = false; OnStop(); } }
        internal void PerformRestartAndResume()
        {
            if (!started) { OnRestart(); started = true; OnStart(); }
            PerformResume();
        }
        internal void PerformDestroy()
        {
            if (destroyed) return;
            PerformPause();
            if (started) { started = false; OnStop(); }
            destroyed = true;
            OnDestroy();
        }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => featureId == (int)WindowFeatures.ContextMenu ? OnContextItemSelected(item) : OnOptionsItemSelected(item);
        public virtual bool OnCreatePanelMenu(int featureId, IMenu menu) => OnCreateOptionsMenu(menu);
        public virtual bool OnPreparePanel(int featureId, View view, IMenu menu) => OnPrepareOptionsMenu(menu);
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnContextMenuClosed(IMenu menu) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
            return false;
        }
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnUserInteraction() { }
        public virtual void OnLowMemory() { }
        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => false;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnAttachFragment(Fragment fragment) { }
        public virtual bool OnSearchRequested() => false;

        // ---- state ----
        public virtual Intent Intent { get => intent; set => intent = value; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => destroyed;
        public bool IsChangingConfigurations => false;
        public bool HasWindowFocus => Device.Current == this && Device.Dialogs.Count == 0;
        public Application Application => Device.Application;
        public Activity Parent => null;
        public ComponentName CallingActivity => Caller == null || RequestCode < 0 ? null : new ComponentName(this, Caller.GetType());
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public string LocalClassName => GetType().Name;
        public virtual Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public Window Window => window ?? (window = new Window(this));
        public virtual ActionBar ActionBar => actionBar ?? (actionBar = new ActionBar(this));
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        FragmentManager fragmentManager;
        public View CurrentFocus => ViewHost.FocusedIn(contentView);
        internal View ContentView => contentView;
        public string Title { get => title ?? GetType().Name; set { title = value; OnTitleChanged(new Java.Lang.String(value), new Android.Graphics.Color(0)); } }
        internal string TitleText => title;
        public Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public void SetTitle(int titleId) => Title = GetString(titleId);
        protected virtual void OnTitleChanged(Java.Lang.ICharSequence title, Android.Graphics.Color color) { }
        public virtual int TaskId => 1;
        public bool IsTaskRoot => Device.Activities.FirstOrDefault() == this;

        // ---- content ----
        public virtual void SetContentView(int layoutResID)
        {
            var root = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            LayoutInflater.Inflate(layoutResID, root, true);
            SetContentViewRoot(root.ChildCount == 1 ? root.GetChildAt(0) : root);
        }
        public virtual void SetContentView(View view) => SetContentViewRoot(view);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => SetContentViewRoot(view);
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            if (contentView is ViewGroup g) g.AddView(view);
            else SetContentViewRoot(view);
        }
        void SetContentViewRoot(View view)
        {
            if (view.Parent is ViewGroup p) p.RemoveView(view);
            contentView = view;
            view.AttachedContext = this;
            OnContentChanged();
        }
        public virtual void OnContentChanged() { }
        public virtual View FindViewById(int id) => contentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public T RequireViewById<T>(int id) where T : View => FindViewById<T>(id) ?? throw new Java.Lang.IllegalArgumentException("ID does not reference a View inside this Activity");

        // ---- navigation ----
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Post(() => Device.Finished(this));
        }
        public void FinishAffinity() { foreach (var a in Device.Activities.ToList()) a.Finish(); }
        public void FinishAndRemoveTask() => FinishAffinity();
        public void FinishActivity(int requestCode) { }
        public bool MoveTaskToBack(bool nonRoot) => true;
        public void Recreate() { }
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Post(() => Device.StartActivity(this, intent, requestCode));
        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options) => StartActivityForResult(intent, requestCode);
        public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);
        public override void StartActivity(Intent intent) => Device.Post(() => Device.StartActivity(this, intent, -1));
        public void SetResult([GeneratedEnum] Result resultCode) { ResultCodeValue = resultCode; ResultData = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCodeValue = resultCode; ResultData = data; }
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }

        // ---- threads ----
        public void RunOnUiThread(Action action) => Device.RunOnUi(action);
        public void RunOnUiThread(Java.Lang.IRunnable action) => Device.RunOnUi(action.Run);

        // ---- menus ----
        public void RegisterForContextMenu(View view) { if (!ContextMenuViews.Contains(view)) ContextMenuViews.Add(view); view.ContextMenuOwner = this; }
        public void UnregisterForContextMenu(View view) { ContextMenuViews.Remove(view); view.ContextMenuOwner = null; }
        public void OpenContextMenu(View view) => ViewHost.OpenContextMenu(this, view);
        public void OpenOptionsMenu() => ViewHost.OptionsMenuRequested = this;
        public void CloseOptionsMenu() { }
        public void CloseContextMenu() => ViewHost.OpenMenu = null;
        public void InvalidateOptionsMenu()
        {
            OptionsMenu = null;
            Device.Post(() => { if (!IsFinishing && OptionsMenu == null) GetOptionsMenu(); });
        }

        // ---- window features ----
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetProgressBarIndeterminateVisibility(bool visible) => ProgressBarIndeterminateVisible = visible;
        public void SetProgressBarVisibility(bool visible) { }
        internal bool ProgressBarIndeterminateVisible { get; private set; }
        public void SetFinishOnTouchOutside(bool finish) { }
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Device.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray()));
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(GetType().Name, mode);
        public Dialog ShowDialogCompat(int id) => null;
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;
        internal ActionBar(Activity activity) { this.activity = activity; }

        /// <summary>Where a custom view sits in the action bar.</summary>
        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(GravityFlags gravity) : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent) { Gravity = gravity; }
            public LayoutParams(int gravity) : this((GravityFlags)gravity) { }
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
        public string Title { get => activity.Title; set => activity.Title = value; }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public View CustomView { get; private set; }
        public void SetTitle(int resId) => Title = activity.GetString(resId);
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        public void SetDisplayHomeAsUpEnabled(bool show) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool show) { }
        public void SetDisplayShowTitleEnabled(bool show) { }
        public void SetDisplayShowCustomEnabled(bool show) { }
        public void SetDisplayUseLogoEnabled(bool use) { }
        public void SetIcon(int resId) { }
        public void SetLogo(int resId) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetCustomView(View view) => CustomView = view;
        public void SetCustomView(int resId) => CustomView = activity.LayoutInflater.Inflate(resId, null);
        public void SetCustomView(View view, LayoutParams layoutParams) { view.LayoutParameters = layoutParams; CustomView = view; }
        public void SetHomeAsUpIndicator(int resId) { }
        public ActionBarNavigationMode NavigationMode { get; set; }
        public int Height => 56;

        readonly List<Tab> tabs = new List<Tab>();
        internal IReadOnlyList<Tab> Tabs => tabs;
        public int TabCount => tabs.Count;
        public int NavigationItemCount => tabs.Count;
        public Tab SelectedTab { get; private set; }
        public int SelectedNavigationIndex => SelectedTab == null ? -1 : tabs.IndexOf(SelectedTab);
        public Tab NewTab() => new Tab(this);
        public Tab GetTabAt(int index) => tabs[index];
        public void AddTab(Tab tab) { AddTab(tab, tabs.Count, tabs.Count == 0); }
        public void AddTab(Tab tab, bool setSelected) => AddTab(tab, tabs.Count, setSelected);
        public void AddTab(Tab tab, int position, bool setSelected)
        {
            tabs.Insert(position, tab);
            if (setSelected) SelectTab(tab);
        }
        public void RemoveAllTabs() { tabs.Clear(); SelectedTab = null; }
        public void RemoveTabAt(int position) { var t = tabs[position]; tabs.RemoveAt(position); if (SelectedTab == t) SelectedTab = null; }
        public void SetSelectedNavigationItem(int position) => SelectTab(tabs[position]);
        public void SelectTab(Tab tab)
        {
            var old = SelectedTab;
            if (old == tab) { tab?.RaiseReselected(); return; }
            old?.RaiseUnselected();
            SelectedTab = tab;
            tab?.RaiseSelected();
        }

        public class Tab : Java.Lang.Object
        {
            readonly ActionBar bar;
            internal Tab(ActionBar bar) { this.bar = bar; TabView = new LinearLayout(bar.activity); TabView.Click += (s, e) => Select(); }
            /// <summary>The tab's own view, holding the custom view: tapping it selects the tab.</summary>
            internal readonly LinearLayout TabView;
            public string Text { get; private set; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public View CustomView { get; private set; }
            public Java.Lang.Object Tag { get; set; }
            public int Position => bar.tabs.IndexOf(this);
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) { Text = bar.activity.GetString(resId); return this; }
            public Tab SetIcon(int resId) => this;
            public Tab SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public Tab SetContentDescription(string d) => this;
            public Tab SetCustomView(View view)
            {
                if (CustomView != null) TabView.RemoveView(CustomView);
                CustomView = view;
                if (view != null) { (view.Parent as ViewGroup)?.RemoveView(view); TabView.AddView(view); }
                return this;
            }
            public Tab SetCustomView(int layoutResId) => SetCustomView(bar.activity.LayoutInflater.Inflate(layoutResId, null));
            public void Select() => bar.SelectTab(this);
            public event EventHandler<TabEventArgs> TabSelected;
            public event EventHandler<TabEventArgs> TabUnselected;
            public event EventHandler<TabEventArgs> TabReselected;
            internal void RaiseSelected() { var ft = bar.activity.FragmentManager.BeginTransaction(); TabSelected?.Invoke(this, new TabEventArgs(ft)); ft.Commit(); }
            internal void RaiseUnselected() { var ft = bar.activity.FragmentManager.BeginTransaction(); TabUnselected?.Invoke(this, new TabEventArgs(ft)); ft.Commit(); }
            internal void RaiseReselected() { var ft = bar.activity.FragmentManager.BeginTransaction(); TabReselected?.Invoke(this, new TabEventArgs(ft)); ft.Commit(); }
        }

        public class TabEventArgs : EventArgs
        {
            public TabEventArgs(FragmentTransaction fragmentTransaction) { FragmentTransaction = fragmentTransaction; }
            public FragmentTransaction FragmentTransaction { get; }
        }
    }
    public enum ActionBarNavigationMode { Standard = 0, List = 1, Tabs = 2 }

    // ---- dialogs ----

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        View content;
        bool cancelable = true;
        Window window;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;
        IDialogInterfaceOnKeyListener keyListener;
        bool created;

        public Dialog(Context context) { Context = context is Activity ? context : Device.Current ?? context; }
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context) { this.cancelable = cancelable; this.cancelListener = cancelListener; }
        public Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Device.Current; }

        public Context Context { get; }
        public Activity OwnerActivity { get => Context as Activity; set { } }
        public string TitleText { get; protected set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable => cancelable;
        public Window Window => window ?? (window = new Window(Context));
        public virtual View ContentView => content;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
        public View CurrentFocus => ViewHost.FocusedIn(ContentView);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        public event EventHandler<DialogKeyEventArgs> KeyPress;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (cancelable) Cancel(); }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;

        public void Create() { if (!created) { created = true; OnCreate(null); } }
        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));
        public virtual void SetContentView(View view) { content = view; view.AttachedContext = Context; }
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => SetContentView(view);
        public View FindViewById(int id) => ContentView?.FindViewById(id) ?? Frame?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>The framework's own views around the content (an alert's panel and message).</summary>
        internal virtual View Frame => null;
        public virtual void SetTitle(int titleId) => TitleText = Context.GetString(titleId);
        public virtual void SetTitle(string title) => TitleText = title;
        public virtual void SetTitle(Java.Lang.ICharSequence title) => TitleText = title?.ToString();
        public void SetCancelable(bool flag) => cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener listener) => keyListener = listener;
        public void SetOwnerActivity(Activity activity) { }
        public bool RequestWindowFeature(int featureId) => true;

        public virtual void Show()
        {
            Create();
            if (IsShowing) return;
            IsShowing = true;
            if (!Device.Dialogs.Contains(this)) Device.Dialogs.Add(this);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Hide()
        {
            IsShowing = false;
            Device.Dialogs.Remove(this);
        }

        public virtual void Dismiss()
        {
            bool was = Device.Dialogs.Contains(this) || IsShowing;
            IsShowing = false;
            Device.Dialogs.Remove(this);
            if (!was) return;
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            cancelListener?.OnCancel(this);
            Dismiss();
        }

        /// <summary>The back key pressed while this dialog is in front.</summary>
        internal bool PressBack()
        {
            var e = new KeyEvent(KeyEventActions.Up, Keycode.Back);
            var args = new DialogKeyEventArgs(false, Keycode.Back, e);
            KeyPress?.Invoke(this, args);
            if (args.Handled) return true;
            if (keyListener != null && keyListener.OnKey(this, Keycode.Back, e)) return true;
            OnBackPressed();
            return true;
        }
    }

    public class AlertDialog : Dialog
    {
        internal sealed class DialogButton
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
            public IDialogInterfaceOnClickListener Listener;
            public Button View;
        }

        internal readonly SortedDictionary<int, DialogButton> Buttons = new SortedDictionary<int, DialogButton>();
        internal string Message;
        internal View CustomTitle;
        internal View CustomView;
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;
        internal IListAdapter ItemsAdapter;
        internal int CheckedItem = -1;
        internal bool[] CheckedItems;
        internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler;
        internal bool SingleChoice;
        ListView listView;

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        protected AlertDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context, cancelable, cancelListener) { }
        internal AlertDialog(Context context, int themeResId, bool internalMarker) : base(context, themeResId) { }

        public override View ContentView => CustomView ?? base.ContentView;
        /// <summary>The platform alert layout's internal content panel (no public R constant names it).</summary>
        internal const int ContentPanelId = 0x010203f1;
        View frame;
        internal override View Frame
        {
            get
            {
                if (frame != null) return frame;
                var panel = new LinearLayout(Context) { Id = ContentPanelId };
                panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message });
                var root = new LinearLayout(Context);
                root.AddView(panel);
                return frame = root;
            }
        }
        public ListView ListView
        {
            get
            {
                if (listView == null && (Items != null || ItemsAdapter != null))
                {
                    listView = new ListView(Context);
                    listView.Adapter = ItemsAdapter ?? new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, Items);
                }
                return listView;
            }
        }

        public void SetMessage(string message) => Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Message = message?.ToString();
        public void SetView(View view) { CustomView = view; view.AttachedContext = Context; }
        public void SetView(View view, int l, int t, int r, int b) => SetView(view);
        public void SetCustomTitle(View customTitleView) { CustomTitle = customTitleView; customTitleView.AttachedContext = Context; }
        public void SetIcon(int resId) { }
        public void SetIcon(Android.Graphics.Drawables.Drawable icon) { }

        internal void PutButton(int which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener = null)
        {
            Buttons[which] = new DialogButton { Text = text, Handler = handler, Listener = listener };
        }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => PutButton(whichButton, text, handler);
        public void SetButton(int whichButton, Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => PutButton(whichButton, text?.ToString(), handler);
        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener) => PutButton(whichButton, text, null, listener);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonPositive, text, handler);
        public void SetButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonPositive, text?.ToString(), handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonNegative, text, handler);
        public void SetButton2(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonNegative, text?.ToString(), handler);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonNeutral, text, handler);
        public void SetButton3(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => PutButton(DialogInterface.ButtonNeutral, text?.ToString(), handler);

        /// <summary>The button's view (the app may disable it or take over its click).</summary>
        public Button GetButton(int whichButton)
        {
            if (!Buttons.TryGetValue(whichButton, out var b)) return null;
            if (b.View == null)
            {
                b.View = new Button(Context) { Text = b.Text };
                b.View.Click += (s, e) => FireButton(whichButton, b);
            }
            return b.View;
        }

        /// <summary>A button press from the runner: through the button view when the app took it,
        /// else the handler, then the dialog closes as Android's AlertDialog does.</summary>
        internal void Press(int which)
        {
            if (!Buttons.TryGetValue(which, out var b)) throw new InvalidOperationException("the dialog has no such button");
            if (b.View != null)
            {
                if (!b.View.Enabled) throw new InvalidOperationException("the button is disabled");
                if (b.View.HasOwnClickHandlers) { b.View.PerformClick(); return; }
            }
            FireButton(which, b);
        }

        void FireButton(int which, DialogButton b)
        {
            b.Handler?.Invoke(this, new DialogClickEventArgs(which));
            b.Listener?.OnClick(this, which);
            Dismiss();
        }

        internal void PressItem(int position)
        {
            if (MultiChoiceHandler != null && CheckedItems != null)
            {
                CheckedItems[position] = !CheckedItems[position];
                MultiChoiceHandler(this, new DialogMultiChoiceClickEventArgs(position, CheckedItems[position]));
                return;
            }
            if (SingleChoice) CheckedItem = position;
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(position));
            if (!SingleChoice) Dismiss();
        }

        internal int ItemCount => Items?.Length ?? ItemsAdapter?.Count ?? 0;
        internal string ItemText(int i) => Items != null ? Items[i] : ItemsAdapter?.GetItem(i)?.ToString();

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int theme;
            readonly AlertDialog proto;
            bool cancelable = true;
            string title;
            IDialogInterfaceOnCancelListener cancelListener;
            IDialogInterfaceOnDismissListener dismissListener;
            IDialogInterfaceOnKeyListener keyListener;
            EventHandler<DialogKeyEventArgs> keyHandler;
            EventHandler cancelHandler, dismissHandler;

            public Builder(Context context) { this.context = context; proto = new AlertDialog(context, 0, true); }
            public Builder(Context context, int themeResId) : this(context) { theme = themeResId; }
            public Context Context => context;

            string S(int id) => context.GetString(id);
            public Builder SetTitle(string t) { title = t; return this; }
            public Builder SetTitle(int id) { title = S(id); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence t) { title = t?.ToString(); return this; }
            public Builder SetMessage(string m) { proto.Message = m; return this; }
            public Builder SetMessage(int id) { proto.Message = S(id); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence m) { proto.Message = m?.ToString(); return this; }
            public Builder SetIcon(int id) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable d) => this;
            public Builder SetIconAttribute(int id) => this;
            public Builder SetInverseBackgroundForced(bool useInverseBackground) => this;
            public Builder SetView(View v) { proto.CustomView = v; return this; }
            public Builder SetView(int layoutResId) { proto.CustomView = LayoutInflater.From(context).Inflate(layoutResId, null); return this; }
            public Builder SetCustomTitle(View v) { proto.CustomTitle = v; return this; }
            public Builder SetCancelable(bool c) { cancelable = c; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { cancelListener = l; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { dismissListener = l; return this; }
            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener l) { keyListener = l; return this; }
            public Builder SetOnCancelListener(EventHandler h) { cancelHandler = h; return this; }

            Builder Btn(int which, string text, EventHandler<DialogClickEventArgs> h, IDialogInterfaceOnClickListener l = null) { proto.PutButton(which, text, h, l); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonPositive, text, h);
            public Builder SetPositiveButton(int id, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonPositive, S(id), h);
            public Builder SetPositiveButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonPositive, text?.ToString(), h);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonPositive, text, null, l);
            public Builder SetPositiveButton(int id, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonPositive, S(id), null, l);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNegative, text, h);
            public Builder SetNegativeButton(int id, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNegative, S(id), h);
            public Builder SetNegativeButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNegative, text?.ToString(), h);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonNegative, text, null, l);
            public Builder SetNegativeButton(int id, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonNegative, S(id), null, l);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNeutral, text, h);
            public Builder SetNeutralButton(int id, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNeutral, S(id), h);
            public Builder SetNeutralButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> h) => Btn(DialogInterface.ButtonNeutral, text?.ToString(), h);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonNeutral, text, null, l);
            public Builder SetNeutralButton(int id, IDialogInterfaceOnClickListener l) => Btn(DialogInterface.ButtonNeutral, S(id), null, l);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> h) { proto.Items = items; proto.ItemsHandler = h; return this; }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> h) => SetItems(context.Resources.GetStringArray(itemsId), h);
            public Builder SetItems(Java.Lang.ICharSequence[] items, EventHandler<DialogClickEventArgs> h) => SetItems(items.Select(i => i?.ToString()).ToArray(), h);
            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> h) { proto.ItemsAdapter = adapter; proto.ItemsHandler = h; return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> h) { proto.Items = items; proto.CheckedItem = checkedItem; proto.ItemsHandler = h; proto.SingleChoice = true; return this; }
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> h) => SetSingleChoiceItems(context.Resources.GetStringArray(itemsId), checkedItem, h);
            public Builder SetSingleChoiceItems(Java.Lang.ICharSequence[] items, int checkedItem, EventHandler<DialogClickEventArgs> h) => SetSingleChoiceItems(items.Select(i => i?.ToString()).ToArray(), checkedItem, h);
            public Builder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> h) { proto.ItemsAdapter = adapter; proto.CheckedItem = checkedItem; proto.ItemsHandler = h; proto.SingleChoice = true; return this; }
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> h) { proto.Items = items; proto.CheckedItems = checkedItems ?? new bool[items.Length]; proto.MultiChoiceHandler = h; return this; }
            public Builder SetMultiChoiceItems(Java.Lang.ICharSequence[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> h) => SetMultiChoiceItems(items.Select(i => i?.ToString()).ToArray(), checkedItems, h);
            public Builder SetMultiChoiceItems(int itemsId, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> h) => SetMultiChoiceItems(context.Resources.GetStringArray(itemsId), checkedItems, h);

            public AlertDialog Create()
            {
                var d = new AlertDialog(context, theme, true);
                foreach (var kv in proto.Buttons) d.Buttons[kv.Key] = new DialogButton { Text = kv.Value.Text, Handler = kv.Value.Handler, Listener = kv.Value.Listener };
                d.Message = proto.Message;
                d.CustomTitle = proto.CustomTitle;
                if (proto.CustomView != null) d.SetView(proto.CustomView);
                if (proto.CustomTitle != null) d.SetCustomTitle(proto.CustomTitle);
                d.Items = proto.Items; d.ItemsHandler = proto.ItemsHandler; d.ItemsAdapter = proto.ItemsAdapter;
                d.CheckedItem = proto.CheckedItem; d.CheckedItems = proto.CheckedItems; d.MultiChoiceHandler = proto.MultiChoiceHandler; d.SingleChoice = proto.SingleChoice;
                d.SetTitle(title);
                d.SetCancelable(cancelable);
                if (cancelListener != null) d.SetOnCancelListener(cancelListener);
                if (dismissListener != null) d.SetOnDismissListener(dismissListener);
                if (keyListener != null) d.SetOnKeyListener(keyListener);
                if (cancelHandler != null) d.CancelEvent += cancelHandler;
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        public ProgressDialogStyle Style { get; private set; }
        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
        public void IncrementProgressBy(int diff) => Progress += diff;
        public void SetIndeterminate(bool indeterminate) => Indeterminate = indeterminate;
        public void SetMessage(int resId) => SetMessage(Context.GetString(resId));
        public void SetProgressNumberFormat(string format) { }
        public void SetProgressDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetIndeterminateDrawable(Android.Graphics.Drawables.Drawable d) { }
        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, true, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var d = new ProgressDialog(context);
            d.SetTitle(title); d.SetMessage(message); d.Indeterminate = indeterminate; d.SetCancelable(cancelable);
            d.Show();
            return d;
        }
        public static ProgressDialog Show(Context context, Java.Lang.ICharSequence title, Java.Lang.ICharSequence message) => Show(context, title?.ToString(), message?.ToString());
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callback;
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            callback = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(DatePicker);
            PutButton(DialogInterface.ButtonPositive, "OK", (s, e) => DateSet?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            PutButton(DialogInterface.ButtonNegative, "Cancel", null);
            DateSet += callback;
        }
        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context, callBack, year, monthOfYear, dayOfMonth) { }
        public DatePickerDialog(Context context) : this(context, null, DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day) { }
        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;
        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth; }
            public DatePicker View { get; }
            public int Year { get; }
            public int Month { get; }
            public int MonthOfYear => Month;
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, Month + 1, DayOfMonth);
        }
    }

    // ---- platform fragments (the support ones are in stubs/AndroidX) ----

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool IsAdded => Activity != null;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }
        public string GetString(int resId) => Activity.GetString(resId);
    }

    /// <summary>A fragment shown as a dialog: Show creates it on the manager's screen and shows OnCreateDialog's dialog.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public DialogFragment() { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public void Show(FragmentManager manager, string tag)
        {
            Device.Post(() =>
            {
                Activity = manager.Owner;
                OnCreate(Arguments);
                Dialog = OnCreateDialog(null);
                if (View != null) Dialog.SetContentView(View);
                Dialog.SetOnCancelListener(this);
                Dialog.SetOnDismissListener(this);
                Dialog.Show();
            });
        }
        public int Show(FragmentTransaction transaction, string tag) { Show(transaction.Owner.FragmentManager, tag); return 0; }
        public virtual void Dismiss() { Dialog?.Dismiss(); }
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public void SetStyle(int style, int theme) { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        internal Activity Owner => activity;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
        public Fragment FindFragmentByTag(string tag) => null;
        public Fragment FindFragmentById(int id) => null;
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(Activity activity) { this.activity = activity; }
        internal Activity Owner => activity;
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                var container = activity.FindViewById<ViewGroup>(containerViewId);
                container?.RemoveAllViews();
                fragment.Activity = activity;
                fragment.OnCreate(fragment.Arguments);
                var v = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
                fragment.View = v;
                if (v != null) container?.AddView(v);
                fragment.OnActivityCreated(null);
                fragment.OnResume();
            });
            return this;
        }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Replace(containerViewId, fragment, tag);
        /// <summary>A fragment with no view in the screen (only its tag): created and started, nothing shown.</summary>
        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                fragment.Activity = activity;
                fragment.OnCreate(fragment.Arguments);
                fragment.OnActivityCreated(null);
                fragment.OnResume();
            });
            return this;
        }
        public FragmentTransaction AddToBackStack(string name) => this;
        public int Commit() { Device.Post(() => { foreach (var op in ops) op(); }); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }

    // ---- services, notifications, system managers ----

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public void StopSelf() { }
        public void StopSelf(int startId) { }
        public void StartForeground(int id, Notification notification) { }
        public void StopForeground(bool removeNotification) { }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title;
        public string Text;
        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string t) { n.Title = t; return this; }
            public Builder SetContentText(string t) { n.Text = t; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool a) => this;
            public Builder SetOngoing(bool o) => this;
            public Builder SetPriority(int p) => this;
            public Notification Build() => n;
        }
    }
}
