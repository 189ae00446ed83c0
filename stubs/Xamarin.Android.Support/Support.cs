// Stand-in for the Android support library (Xamarin.Android.Support.*): fragments hosted in the
// activity's views, view pagers showing their current page, compat helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager manager;
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual FragmentManager SupportFragmentManager => manager ?? (manager = new FragmentManager(this, null));

        protected override void OnResume() { base.OnResume(); foreach (var f in SupportFragmentManager.Fragments) f.PerformResume(); }
        protected override void OnPause() { foreach (var f in SupportFragmentManager.Fragments) f.PerformPause(); base.OnPause(); }
        protected override void OnDestroy() { foreach (var f in SupportFragmentManager.Fragments.ToList()) f.PerformDestroy(); base.OnDestroy(); }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            foreach (var f in SupportFragmentManager.Fragments.Where(f => f.PendingRequest == requestCode).ToList())
            {
                f.PendingRequest = -1;
                f.OnActivityResult(requestCode, (int)resultCode, data);
            }
        }
        public virtual void OnAttachFragment(Fragment fragment) { }
        public override bool OnCreatePanelMenu(int featureId, IMenu menu)
        {
            bool show = base.OnCreatePanelMenu(featureId, menu);
            foreach (var f in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu && !f.IsHidden)) { f.OnCreateOptionsMenu(menu, MenuInflater); show = true; }
            return show;
        }
        public override bool OnPreparePanel(int featureId, Android.Views.View view, IMenu menu)
        {
            bool show = base.OnPreparePanel(featureId, view, menu);
            foreach (var f in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu && !f.IsHidden)) f.OnPrepareOptionsMenu(menu);
            return show;
        }
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            if (base.OnMenuItemSelected(featureId, item)) return true;
            foreach (var f in SupportFragmentManager.Fragments.Where(f => !f.IsHidden))
                if (featureId == (int)Android.Views.WindowFeatures.ContextMenu ? f.OnContextItemSelected(item) : f.HasOptionsMenu && f.OnOptionsItemSelected(item)) return true;
            return false;
        }
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
        public virtual void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            fragment.PendingRequest = requestCode;
            StartActivityForResult(intent, requestCode);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal int PendingRequest = -1;
        internal Android.Views.View PageView;
        internal bool Created, Resumed, ViewCreated;
        FragmentManager childManager;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded => Activity != null && !Removed;
        internal bool Removed;
        public bool IsDetached => Removed;
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;
        public bool IsResumed => Resumed;
        public bool IsRemoving => Removed;
        public virtual bool UserVisibleHint { get; set; } = true;
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => childManager ?? (childManager = new FragmentManager(Activity, this));
        public Fragment ParentFragment { get; internal set; }
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Android.Content.Res.Resources.System;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);
        public Fragment TargetFragment { get; private set; }
        public int TargetRequestCode { get; private set; }

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
        public Context RequireContext() => RequireActivity();
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView()");
        public FragmentManager RequireFragmentManager() => FragmentManager;
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " does not have any arguments.");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public void SetTargetFragment(Fragment fragment, int requestCode) { TargetFragment = fragment; TargetRequestCode = requestCode; }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityFromFragment(this, intent, requestCode);
        public void RequestPermissions(string[] permissions, int requestCode) => Device.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray()));

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) => OnActivityResult(requestCode, (Android.App.Result)resultCode, data);
        public virtual void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public void RegisterForContextMenu(View view) => Activity.RegisterForContextMenu(view);
        public virtual void SetMenuVisibility(bool menuVisible) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        /// <summary>Brings the fragment up to the activity's state, its view placed in the container.</summary>
        internal void Attach(FragmentActivity activity, FragmentManager manager, ViewGroup container)
        {
            Activity = activity;
            FragmentManager = manager;
            Removed = false;
            OnAttach((Context)activity);
            OnAttach(activity);
            activity.OnAttachFragment(this);
            if (!Created) { Created = true; OnCreate(null); }
            if (!ViewCreated)
            {
                ViewCreated = true;
                View = OnCreateView(LayoutInflater.From(activity), container, null);
                if (View != null)
                {
                    if (View.Parent is ViewGroup old && old != container) old.RemoveView(View);
                    if (container != null && View.Parent == null) container.AddView(View);
                    OnViewCreated(View, null);
                }
                OnActivityCreated(null);
            }
            OnStart();
            if (!activity.IsFinishing) PerformResume();
        }

        internal void PerformResume() { if (!Resumed && IsAdded) { Resumed = true; OnResume(); } }
        internal void PerformPause() { if (Resumed) { Resumed = false; OnPause(); } }
        internal void PerformDestroy()
        {
            PerformPause();
            if (ViewCreated) { OnStop(); OnDestroyView(); ViewCreated = false; (View?.Parent as ViewGroup)?.RemoveView(View); }
            if (Created) { Created = false; OnDestroy(); }
            OnDetach();
            Removed = true;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly Fragment parent;
        readonly List<Fragment> fragments = new List<Fragment>();
        readonly Stack<List<Action>> backStack = new Stack<List<Action>>();
        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

        public IList<Fragment> Fragments => fragments.ToList();
        public int BackStackEntryCount => backStack.Count;
        public bool IsDestroyed => activity.IsDestroyed;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => fragments.FirstOrDefault(f => f.Tag == tag);
        public Fragment FindFragmentById(int id) => fragments.FirstOrDefault(f => f.Id == id);
        readonly Queue<Action> pending = new Queue<Action>();
        internal void Enqueue(Action transaction) { lock (pending) pending.Enqueue(transaction); Device.Post(() => ExecutePendingTransactions()); }
        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                Action next;
                lock (pending) { if (pending.Count == 0) return any; next = pending.Dequeue(); }
                next();
                any = true;
            }
        }
        public void PopBackStack() { if (backStack.Count > 0) foreach (var undo in backStack.Pop()) undo(); }
        public bool PopBackStackImmediate() { bool had = backStack.Count > 0; PopBackStack(); return had; }
        public void PopBackStack(string name, int flags) { while (backStack.Count > 0) PopBackStack(); }
        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) { }
        public interface IOnBackStackChangedListener : IJavaObject { void OnBackStackChanged(); }

        ViewGroup Container(int id) => id == 0 ? null : (parent?.View?.FindViewById<ViewGroup>(id) ?? activity.FindViewById<ViewGroup>(id));

        internal void Add(int containerId, Fragment f, string tag)
        {
            f.Id = containerId;
            f.Tag = tag ?? f.Tag;
            f.ParentFragment = parent;
            if (!fragments.Contains(f)) fragments.Add(f);
            f.Attach(activity, this, Container(containerId));
        }
        internal void Remove(Fragment f)
        {
            fragments.Remove(f);
            f.PerformDestroy();
        }
        internal void Replace(int containerId, Fragment f, string tag)
        {
            foreach (var old in fragments.Where(x => x.Id == containerId).ToList()) Remove(old);
            Container(containerId)?.RemoveAllViews();
            Add(containerId, f, tag);
        }
        internal void SetHidden(Fragment f, bool hidden)
        {
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }
        internal void PushBack(List<Action> undo) => backStack.Push(undo);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        readonly List<Action> undo = new List<Action>();
        bool addToBackStack;
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(() => manager.Add(containerViewId, fragment, tag)); undo.Add(() => manager.Remove(fragment)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            var previous = manager.Fragments.Where(f => f.Id == containerViewId).ToList();
            ops.Add(() => manager.Replace(containerViewId, fragment, tag));
            undo.Add(() => { manager.Remove(fragment); foreach (var p in previous) manager.Add(containerViewId, p, p.Tag); });
            return this;
        }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(() => manager.Remove(fragment)); return this; }
        public FragmentTransaction Show(Fragment fragment) { ops.Add(() => manager.SetHidden(fragment, false)); return this; }
        public FragmentTransaction Hide(Fragment fragment) { ops.Add(() => manager.SetHidden(fragment, true)); return this; }
        public FragmentTransaction Detach(Fragment fragment) => Remove(fragment);
        public FragmentTransaction Attach(Fragment fragment) { ops.Add(() => manager.Add(fragment.Id, fragment, fragment.Tag)); return this; }
        public FragmentTransaction AddToBackStack(string name) { addToBackStack = true; return this; }
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction DisallowAddToBackStack() => this;
        public FragmentTransaction SetReorderingAllowed(bool allowed) => this;
        void Run() { foreach (var op in ops) op(); if (addToBackStack) manager.PushBack(undo); }
        public int Commit() { manager.Enqueue(Run); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() { manager.ExecutePendingTransactions(); Run(); }
        public void CommitNowAllowingStateLoss() => CommitNow();
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public DialogFragment() { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public void Show(FragmentManager manager, string tag)
        {
            manager.Enqueue(() =>
            {
                manager.Add(0, this, tag);
                Dialog = OnCreateDialog(null);
                if (View != null) Dialog.SetContentView(View);
                Dialog.SetCancelable(Cancelable);
                Dialog.SetOnCancelListener(this);
                Dialog.SetOnDismissListener(this);
                Dialog.Show();
            });
        }
        public int Show(FragmentTransaction transaction, string tag) { Show(FragmentManager, tag); return 0; }
        public virtual void Dismiss() { Dialog?.Dismiss(); }
        public void DismissAllowingStateLoss() => Dismiss();
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { if (FragmentManager != null && IsAdded) FragmentManager.Remove(this); }
        public void SetStyle(int style, int theme) { }
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { manager = fm; }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;
        readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment>();
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (!made.TryGetValue(position, out var f))
            {
                made[position] = f = GetItem(position);
                var page = new FrameLayout(container.Context) { Id = Android.Views.View.GenerateViewId() };
                container.AddView(page);
                manager.Add(page.Id, f, "android:switcher:" + container.Id + ":" + GetItemId(position));
                f.PageView = page;
                if (f != primario) { f.SetMenuVisibility(false); f.UserVisibleHint = false; }
            }
            return f;
        }
        Fragment primario;
        /// <summary>As Android's adapter: the page shown is the one visible to the user (its
        /// UserVisibleHint and menu visibility true), the page it replaces no longer is.</summary>
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = @object as Fragment;
            if (f == primario) return;
            if (primario != null) { primario.SetMenuVisibility(false); primario.UserVisibleHint = false; }
            if (f != null) { f.SetMenuVisibility(true); f.UserVisibleHint = true; }
            primario = f;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => @object is Fragment f && (f.View == view || f.PageView == view);
    }

    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm) { }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
        public static void StartForegroundService(Context context, Intent intent) => context.StartService(intent);
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => context.GetExternalFilesDirs(type);
    }

    /// <summary>Content URIs for the app's files: here the file's own URI.</summary>
    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }

    public class ContentProvider : Java.Lang.Object { }
}

namespace Android.Support.V4.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;
        public static Android.Text.ISpanned FromHtml(string source, int flags) => Android.Text.Html.FromHtml(source);
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");
        public virtual Java.Lang.Object InstantiateItem(Android.Views.View container, int position) => InstantiateItem((ViewGroup)container, position);
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object) => DestroyItem((ViewGroup)container, position, @object);
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual float GetPageWidth(int position) => 1f;
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current, offscreenPageLimit = 1;
        bool populatePending;
        readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly PagerObserver observer;
        public ViewPager(Context context) : base(context) { observer = new PagerObserver(this); }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new PagerObserver(this); }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new PagerObserver(this); }

        /// <summary>As in Xamarin, a handler of the event is a page-change listener, called in
        /// registration order with the listeners added before and after it.</summary>
        public event EventHandler<PageSelectedEventArgs> PageSelected
        {
            add => listeners.Add(new PageSelectedListener(this, value));
            remove => listeners.Remove(listeners.OfType<PageSelectedListener>().FirstOrDefault(l => l.Handler == value));
        }
        sealed class PageSelectedListener : SimpleOnPageChangeListener
        {
            readonly ViewPager pager;
            public readonly EventHandler<PageSelectedEventArgs> Handler;
            public PageSelectedListener(ViewPager pager, EventHandler<PageSelectedEventArgs> handler) { this.pager = pager; Handler = handler; }
            public override void OnPageSelected(int position) => Handler(pager, new PageSelectedEventArgs(position));
        }
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        /// <summary>Pages kept on each side of the current one; setting it lays the pages out again.</summary>
        public int OffscreenPageLimit { get => offscreenPageLimit; set { offscreenPageLimit = Math.Max(1, value); PopulateLater(); } }
        public int PageMargin { get; set; }
        public virtual bool PagingEnabledHost { get; set; } = true;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                pages.Clear();
                current = 0;
                adapter?.RegisterDataSetObserver(observer);
                PopulateLater();
            }
        }

        /// <summary>Like Android's layout pass after a change: the pages are made once the caller has returned.</summary>
        void PopulateLater()
        {
            if (populatePending || adapter == null) return;
            populatePending = true;
            Device.Post(() => { populatePending = false; if (adapter != null && adapter.Count > 0) ShowPage(Math.Min(current, adapter.Count - 1)); });
        }

        /// <summary>Listens to the adapter, as Android's pager does: a data change lays the pages out again.</summary>
        class PagerObserver : Android.Database.DataSetObserver
        {
            readonly ViewPager pager;
            public PagerObserver(ViewPager pager) { this.pager = pager; }
            public override void OnChanged() => pager.PopulateLater();
        }

        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || item < 0 || item >= adapter.Count) return;
            bool changed = item != current;
            current = item;
            ShowPage(item);
            if (!changed) return;
            foreach (var l in listeners.ToList()) l.OnPageSelected(item);
        }

        /// <summary>Makes the page and its neighbours up to OffscreenPageLimit on each side, and shows the page.</summary>
        void ShowPage(int item)
        {
            current = item;
            adapter.StartUpdate(this);
            int first = Math.Max(0, item - offscreenPageLimit), last = Math.Min(adapter.Count - 1, item + offscreenPageLimit);
            foreach (var i in new[] { item }.Concat(Enumerable.Range(first, last - first + 1)))
                if (!pages.ContainsKey(i)) pages[i] = adapter.InstantiateItem(this, i);
            adapter.FinishUpdate(this);
            var obj = pages[item];
            adapter.SetPrimaryItem(this, item, obj);
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                child.Visibility = adapter.IsViewFromObject(child, obj) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void SetOnPageChangeListener(IOnPageChangeListener listener) { listeners.Clear(); listeners.Add(listener); }
        public void ClearOnPageChangeListeners() => listeners.Clear();
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }
        public override bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public interface IPageTransformer : IJavaObject { void TransformPage(Android.Views.View page, float position); }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }

        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
        public class PageScrolledEventArgs : EventArgs { public int Position { get; } public float PositionOffset { get; } public int PositionOffsetPixels { get; } }
        public class PageScrollStateChangedEventArgs : EventArgs { public int State { get; } }
    }

    public class PagerTabStrip : PagerTitleStrip
    {
        public PagerTabStrip(Context context) : base(context) { }
        public PagerTabStrip(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool DrawFullUnderline { get; set; }
        public void SetTabIndicatorColorResource(int resId) { }
        public void SetTabIndicatorColor(int color) { }
    }

    public class PagerTitleStrip : ViewGroup
    {
        public PagerTitleStrip(Context context) : base(context) { }
        public PagerTitleStrip(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetTextColor(int color) { }
        public void SetTextSize(int unit, float size) { }
    }

    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
        public static IMenuItem SetActionView(IMenuItem item, Android.Views.View view) => item.SetActionView(view);
        public static void SetShowAsAction(IMenuItem item, int actionEnum) { }
    }
}

namespace Android.Support.V7.App
{

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }
        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, int themeResId) : base(context, themeResId) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public IMenu Menu { get; } = null;
        public void InflateMenu(int resId) { }
        public event EventHandler NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void SetNavigationIcon(int resId) { }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
    }

    public class AppCompatAutoCompleteTextView : AutoCompleteTextView
    {
        public AppCompatAutoCompleteTextView(Context context) : base(context) { }
        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A list whose rows the adapter binds; all rows are made (no recycling here).</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public LayoutManager GetLayoutManager() => layoutManager;
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;
        LayoutManager layoutManager;
        public bool HasFixedSize { get; private set; }
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        public void SetItemAnimator(Java.Lang.Object animator) { }
        public void AddItemDecoration(ItemDecoration decor) { }
        public void AddOnScrollListener(OnScrollListener listener) { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }
        public bool NestedScrollingEnabled { get; set; }

        public Adapter GetAdapter() => adapter;
        public void SetAdapter(Adapter value)
        {
            if (adapter != null) adapter.Host = null;
            adapter = value;
            if (adapter != null) adapter.Host = this;
            Rebind();
        }

        internal void Rebind()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.Position = i;
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Host;
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public bool HasStableIds { get; set; }
            public void NotifyDataSetChanged() => Host?.Rebind();
            public void NotifyItemChanged(int position) => Host?.Rebind();
            public void NotifyItemInserted(int position) => Host?.Rebind();
            public void NotifyItemRemoved(int position) => Host?.Rebind();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Host?.Rebind();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Host?.Rebind();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Host?.Rebind();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Host?.Rebind();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
            public Android.Views.View ItemView { get; }
            internal int Position;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int BindingAdapterPosition => Position;
            public long ItemId => -1;
            public int ItemViewType => 0;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
        public abstract class ItemDecoration : Java.Lang.Object { }
        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }
}
