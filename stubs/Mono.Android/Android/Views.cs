// Stand-in for Mono.Android's Android.Views: views that keep their state and raise their events,
// LayoutInflater building view trees from the app's layout XML, menus from Resources/menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    /// <summary>A context with its own theme; everything else goes to the wrapped context.</summary>
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { ThemeResId = themeResId; }
        public ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ThemeResId { get; private set; }
        public override void SetTheme(int resid) => ThemeResId = resid;
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16,
        Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119,
        ClipHorizontal = 8, ClipVertical = 128, RelativeLayoutDirection = 8388608, AxisSpecified = 1,
    }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Menu = 82, Search = 84, Tab = 61, Home = 3, NumpadEnter = 160, VolumeUp = 24, VolumeDown = 25 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, DimBehind = 2, NotFocusable = 8, NotTouchable = 16, LayoutNoLimits = 512, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), AltFocusableIm = 131072, ForceNotFullscreen = 2048 }
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }
    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
        public bool IsShiftPressed => false;
        public long EventTime => Environment.TickCount64;
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = X = x; RawY = Y = y; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float X { get; }
        public float Y { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float GetX() => X;
        public float GetY() => Y;
        public int PointerCount => 1;
        public int HistorySize => 0;
        public float GetHistoricalX(int pos) => X;
        public float GetHistoricalY(int pos) => Y;
        public long EventTime => Environment.TickCount64;
        public long DownTime => Environment.TickCount64;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public void Recycle() { }
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        /// <summary>The parent's visibility (the app hides a field's whole row through Parent.Parent).</summary>
        ViewStates Visibility { get; set; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public int Width => 800;
        public int Height => 1280;
        public void GetMetrics(DisplayMetrics outMetrics) { }
        public void GetSize(Android.Graphics.Point outSize) { outSize.X = Width; outSize.Y = Height; }
        public void GetRealMetrics(DisplayMetrics outMetrics) { }
        public void GetRealSize(Android.Graphics.Point outSize) => GetSize(outSize);
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
        public void AddView(View view, ViewGroup.LayoutParams @params) { }
        public void RemoveView(View view) { }
        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public WindowManagerLayoutParams(int w, int h) : base(w, h) { }
        public int X, Y;
        public float DimAmount, Alpha = 1f, ScreenBrightness = -1f;
        public GravityFlags Gravity;
        public WindowManagerFlags Flags;
        public SoftInput SoftInputMode;
        public int WindowAnimations;
        public void CopyFrom(WindowManagerLayoutParams o) { Width = o.Width; Height = o.Height; Gravity = o.Gravity; X = o.X; Y = o.Y; }
    }

    public class Window : Java.Lang.Object
    {
        readonly Context context;
        internal Window(Context context) { this.context = context; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public View DecorView => (context as Android.App.Activity)?.ContentView ?? new Android.Widget.FrameLayout(context);
        public IWindowManager WindowManager => new WindowManagerImpl();
        public View CurrentFocus => (context as Android.App.Activity)?.CurrentFocus;
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
        public void SetNavigationBarColor(Android.Graphics.Color color) { }
        public void SetTitle(Java.Lang.ICharSequence title) { }
        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetFeatureInt(WindowFeatures featureId, int value) { }
        public void SetWindowAnimations(int resId) { }
        public View FindViewById(int id) => DecorView.FindViewById(id);
        public void SetContentView(int layoutResID) => (context as Android.App.Activity)?.SetContentView(layoutResID);
    }

    public enum WindowFeatures { NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, IndeterminateProgress = 5, ContextMenu = 6, CustomTitle = 7, ActionBar = 8, ActionBarOverlay = 9 }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public static readonly int ViewStateVisible = 0;
        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextGeneratedId);
        static int nextGeneratedId = 0x00100000;

        Context context;
        internal Context AttachedContext { set { foreach (var v in ViewHost.Walk(this)) v.attached = value; } }
        Context attached;
        internal Android.App.Activity ContextMenuOwner;
        internal IAttributeSet Attributes;
        ViewStates visibility = ViewStates.Visible;
        bool enabled = true;

        public View(Context context) { this.context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { Attributes = attrs; }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { context = Device.Current; }

        public Context Context => context ?? attached ?? Device.Current;
        public virtual int Id { get; set; } = NoId;
        public virtual Java.Lang.Object Tag { get; set; }
        readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
        public Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var t) ? t : null;
        public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;
        public virtual ViewStates Visibility { get => visibility; set => visibility = value; }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual bool Focusable { get; set; } = true;
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual bool Clickable { get; set; }
        public virtual bool LongClickable { get; set; }
        public virtual bool Selected { get; set; }
        public virtual bool Activated { get; set; }
        public bool Pressed { get; set; }
        public bool IsFocused => ViewHost.Focused == this;
        public bool HasFocus => IsFocused;
        public bool IsShown => Visibility == ViewStates.Visible && (Parent as View)?.IsShown != false;
        public virtual float Alpha { get; set; } = 1f;
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Rotation { get; set; }
        public float Elevation { get; set; }
        public float GetX() => TranslationX;
        public float GetY() => TranslationY;
        public void SetX(float x) => TranslationX = x;
        public void SetY(float y) => TranslationY = y;
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public virtual int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public virtual int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public virtual Android.Graphics.Drawables.Drawable Background { get; set; }
        public string ContentDescription { get; set; }
        public ViewTreeObserver ViewTreeObserver => viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver());
        ViewTreeObserver viewTreeObserver;
        public IntPtr WindowToken => new IntPtr(1);
        public Android.OS.Handler Handler => new Android.OS.Handler();
        public bool IsAttachedToWindow => true;
        public bool IsInEditMode => false;
        public Android.Graphics.Drawables.Drawable Foreground { get; set; }
        public DescendantFocusability DescendantFocusability { get; set; }
        public int NextFocusDownId { get; set; }
        public int NextFocusForwardId { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public bool Checkable { get; set; }
        public bool SoundEffectsEnabled { get; set; }
        public bool HapticFeedbackEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public int ScrollBarSize { get; set; }
        public bool FocusedByDefault { get; set; }
        public bool Hovered { get; set; }
        public bool Visible => Visibility == ViewStates.Visible;
        public OverScrollMode OverScrollMode { get; set; }
        public IntPtr ApplicationWindowToken => WindowToken;
        public bool HasOnClickListeners => HasOwnClickHandlers;
        public bool CallOnClick() { if (!HasOwnClickHandlers) return false; Click?.Invoke(this, EventArgs.Empty); clickListener?.OnClick(this); return true; }
        public bool StartDrag(Android.Content.ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => false;
        public event EventHandler<DragEventArgs> Drag;
        public class DragShadowBuilder : Java.Lang.Object { public DragShadowBuilder(View view) { } }
        public class DragEventArgs : EventArgs { public bool Handled { get; set; } public DragEvent Event { get; } }

        // ---- events ----
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<CreateContextMenuEventArgs> ContextMenuCreated;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        IOnTouchListener touchListener;
        IOnFocusChangeListener focusListener;
        IOnKeyListener keyListener;

        internal bool HasOwnClickHandlers => Click != null || clickListener != null;
        internal bool HasLongClickHandlers => LongClick != null || longClickListener != null || ContextMenuOwner != null;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { longClickListener = l; LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => focusListener = l;
        public void SetOnKeyListener(IOnKeyListener l) => keyListener = l;
        public IOnFocusChangeListener OnFocusChangeListener { get => focusListener; set => focusListener = value; }
        public void SetOnCreateContextMenuListener(IOnCreateContextMenuListener l) { }

        /// <summary>A tap: touch down/up through the touch handlers, focus, then click.</summary>
        public virtual bool PerformClick()
        {
            OnClickPerformed();
            if (Click == null && clickListener == null) return false;
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return true;
        }

        internal virtual void OnClickPerformed() { }

        internal bool DispatchTouch(MotionEventActions action)
        {
            var e = new MotionEvent(action, 0, 0);
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            return OnTouchEvent(e) && false;
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent e) => DispatchTouch(e.Action);

        public virtual bool PerformLongClick()
        {
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                if (args.Handled) return true;
            }
            if (longClickListener != null && longClickListener.OnLongClick(this)) return true;
            if (ContextMenuOwner != null) { ViewHost.OpenContextMenu(ContextMenuOwner, this); return true; }
            return false;
        }

        internal void RaiseContextMenuCreated(IContextMenu menu, IContextMenuContextMenuInfo info) =>
            ContextMenuCreated?.Invoke(this, new CreateContextMenuEventArgs(menu, this, info));
        internal bool HasContextMenuCreated => ContextMenuCreated != null;

        internal bool RaiseKey(Keycode code)
        {
            var e = new KeyEvent(KeyEventActions.Down, code);
            if (KeyPress != null) { var a = new KeyEventArgs(true, code, e); KeyPress(this, a); if (a.Handled) return true; }
            return keyListener != null && keyListener.OnKey(this, code, e);
        }

        public bool RequestFocus()
        {
            if (!Focusable || !Enabled) return false;
            var old = ViewHost.Focused;
            if (old == this) return true;
            ViewHost.Focused = this;
            old?.RaiseFocus(false);
            RaiseFocus(true);
            return true;
        }
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();
        public bool RequestFocusFromTouch() => RequestFocus();
        public virtual void ClearFocus()
        {
            if (ViewHost.Focused != this) return;
            ViewHost.Focused = null;
            RaiseFocus(false);
        }
        internal void RaiseFocus(bool has)
        {
            OnFocusChanged(has, FocusSearchDirection.Forward, null);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(has));
            focusListener?.OnFocusChange(this, has);
        }
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect) { }

        // ---- tree ----
        public View FindViewById(int id) => ViewHost.Walk(this).FirstOrDefault(v => v.Id == id && id != NoId);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewWithTag(Java.Lang.Object tag) => ViewHost.Walk(this).FirstOrDefault(v => Equals(v.Tag, tag));
        public T FindViewWithTag<T>(Java.Lang.Object tag) where T : View => (T)FindViewWithTag(tag);
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);
        protected internal virtual void OnFinishInflate() { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        public virtual void Draw(Android.Graphics.Canvas canvas) => OnDraw(canvas);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        public void Layout(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; }

        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public virtual void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new Android.Graphics.Drawables.ResourceDrawable(resid);
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable background) => Background = background;
        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
        public void SetMinimumHeight(int h) => MinimumHeight = h;
        public void SetMinimumWidth(int w) => MinimumWidth = w;
        public void SetFocusable(bool f) => Focusable = f;
        public void SetClickable(bool c) => Clickable = c;
        public void SetEnabled(bool e) => Enabled = e;
        public void SetSelected(bool s) => Selected = s;
        public void SetVisibility(ViewStates v) => Visibility = v;
        public void Invalidate() { }
        public void Invalidate(int l, int t, int r, int b) => Invalidate();
        public void PostInvalidate() { }
        public void RequestLayout() { }
        public void ForceLayout() { }
        public void RefreshDrawableState() { }
        public void BringToFront() { }
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public void ScrollBy(int x, int y) { ScrollX += x; ScrollY += y; }
        public bool Post(Action action) { Device.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable action) { Device.Post(action.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Device.PostDelayed(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { Device.PostDelayed(action.Run, delayMillis); return true; }
        public bool RemoveCallbacks(Action action) => true;
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;
        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; }
        public void ClearAnimation() => Animation = null;
        public Android.Views.Animations.Animation Animation { get; set; }
        public void GetLocationOnScreen(int[] location) { location[0] = 0; location[1] = 0; }
        public void GetLocationInWindow(int[] location) { location[0] = 0; location[1] = 0; }
        public bool GetGlobalVisibleRect(Android.Graphics.Rect r) => IsShown;
        public void GetHitRect(Android.Graphics.Rect outRect) { }
        public void GetDrawingRect(Android.Graphics.Rect outRect) { }
        public void SetOnDragListener(IOnDragListener l) { }
        public bool DrawingCacheEnabled { get; set; }
        public Android.Graphics.Bitmap DrawingCache => Android.Graphics.Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Android.Graphics.Bitmap.Config.Argb8888);
        public void BuildDrawingCache() { }
        public Android.Graphics.Bitmap GetDrawingCache(bool autoScale) => DrawingCache;
        public void DestroyDrawingCache() { }
        public bool ShowContextMenu() => PerformLongClick();
        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
        public void SetLayoutParams(ViewGroup.LayoutParams p) => LayoutParameters = p;
        public void SetElevation(float e) => Elevation = e;
        public void SetFocusableInTouchMode(bool f) => FocusableInTouchMode = f;
        public void SetTextAlignment(TextAlignment t) => TextAlignment = t;

        public static int MeasureSpecMakeMeasureSpec(int size, MeasureSpecMode mode) => size;

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
        public interface IOnDragListener : IJavaObject { bool OnDrag(View v, DragEvent e); }
        public interface IOnCreateContextMenuListener : IJavaObject { void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo); }
        public interface IOnLayoutChangeListener : IJavaObject { }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
        public class CreateContextMenuEventArgs : EventArgs { public CreateContextMenuEventArgs(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { Menu = menu; V = v; MenuInfo = menuInfo; } public IContextMenu Menu { get; } public View V { get; } public IContextMenuContextMenuInfo MenuInfo { get; } }
        public class LayoutChangeEventArgs : EventArgs { }
        public class ViewAttachedToWindowEventArgs : EventArgs { }
        public class ViewDetachedFromWindowEventArgs : EventArgs { }
        public class ScrollChangeEventArgs : EventArgs { }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size;
            public static int GetSize(int measureSpec) => measureSpec;
            public static MeasureSpecMode GetMode(int measureSpec) => MeasureSpecMode.Exactly;
        }
    }

    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public enum DragAction { Started = 1, Location = 2, Drop = 3, Ended = 4, Entered = 5, Exited = 6 }

    public class DragEvent : Java.Lang.Object
    {
        public DragAction Action { get; internal set; }
        public Android.Content.ClipData ClipData { get; internal set; }
        public Android.Content.ClipDescription ClipDescription { get; internal set; }
        public Java.Lang.Object LocalState { get; internal set; }
        public bool Result { get; internal set; }
        public float GetX() => 0;
        public float GetY() => 0;
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public bool IsAlive => true;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener l) => Device.Post(l.OnGlobalLayout);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener l) { }
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener l) { }
        internal void Fire() { GlobalLayout?.Invoke(this, EventArgs.Empty); PreDraw?.Invoke(this, new PreDrawEventArgs(true)); }
        public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }
        public class PreDrawEventArgs : EventArgs { public PreDrawEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
    }

    public class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        IViewParent IViewParent.Parent => Parent;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }
        public virtual int ChildCount => children.Count;
        public virtual View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        internal IReadOnlyList<View> Children => children;
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
        public bool ClipChildren { get; set; }
        public bool ClipToPadding { get; set; }
        public DescendantFocusability DescendantFocusabilityMode { get; set; }

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child); }
        public virtual void AddView(View child, int index, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) { child.LayoutParameters = new LayoutParams(width, height); AddView(child); }
        public virtual void RemoveView(View view)
        {
            if (!children.Remove(view)) return;
            view.Parent = null;
            if (ViewHost.Focused != null && ViewHost.Walk(view).Contains(ViewHost.Focused)) ViewHost.Focused = null;
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
        }
        public virtual void RemoveViewAt(int index) => RemoveView(children[index]);
        public void RemoveViews(int start, int count) { foreach (var v in children.Skip(start).Take(count).ToList()) RemoveView(v); }
        public void RemoveViewInLayout(View view) => RemoveView(view);
        public virtual void RemoveAllViews() { foreach (var v in children.ToList()) RemoveView(v); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public void UpdateViewLayout(View view, LayoutParams @params) => view.LayoutParameters = @params;
        protected virtual bool CheckLayoutParams(LayoutParams p) => true;
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public View FocusedChild => children.FirstOrDefault(c => ViewHost.Walk(c).Contains(ViewHost.Focused));
        public void SetClipChildren(bool clip) => ClipChildren = clip;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs) { Width = WrapContent; Height = WrapContent; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        public class ChildViewAddedEventArgs : EventArgs { public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }
        public class ChildViewRemovedEventArgs : EventArgs { public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }
    }

    /// <summary>Host-side helpers for view trees: walking, focus, context menus.</summary>
    public static class ViewHost
    {
        public static View Focused { get; internal set; }

        /// <summary>The view and every view below it (list rows are not children).</summary>
        public static IEnumerable<View> Walk(View root)
        {
            if (root == null) yield break;
            var stack = new Stack<View>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var v = stack.Pop();
                yield return v;
                if (v is ViewGroup g)
                    for (int i = g.ChildCount - 1; i >= 0; i--)
                        if (g.GetChildAt(i) is View c) stack.Push(c);
            }
        }

        // a list's rows are its children on a device, so a field focused in a row is the screen's focus
        internal static View FocusedIn(View root) => Focused != null && Walk(root).Any(v => v == Focused
            || v is Android.Widget.AdapterView l && l.rows.Any(r => r != null && Walk(r).Contains(Focused))) ? Focused : null;

        /// <summary>The context or options menu the runner may pick from.</summary>
        public static Menu OpenMenu { get; internal set; }
        public static Android.App.Activity OptionsMenuRequested { get; internal set; }

        internal static void OpenContextMenu(Android.App.Activity activity, View view, IContextMenuContextMenuInfo info = null)
        {
            var menu = new Menu(activity, true) { ContextView = view, ContextInfo = info };
            view.RaiseContextMenuCreated(menu, info);
            activity.OnCreateContextMenu(menu, view, info);
            if (menu.Size() > 0) OpenMenu = menu;
        }
    }

    // ---- inflation ----

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        protected LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public Context Context => context;
        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);
        public IFactory Factory { get; set; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = Device.Resources.LoadXml(resource);
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                BuildChildren(xml, root);
                return root;
            }
            var view = Build(xml, root);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        public View Inflate(System.Xml.XmlReader parser, ViewGroup root) => throw new InflateException("XmlPullParser inflation is not available");

        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        View Build(XElement e, ViewGroup parent)
        {
            string tag = e.Name.LocalName;
            if (tag == "include")
            {
                int layout = Device.Resources.Reference((string)e.Attribute("layout"));
                var included = Inflate(layout, null, false);
                var id = (string)e.Attribute(A + "id");
                if (id != null) included.Id = Device.Resources.Reference(id);
                if ((string)e.Attribute(A + "visibility") is string vis) included.Visibility = ParseVisibility(vis);
                return included;
            }
            if (tag == "view") tag = (string)e.Attribute("class");
            if (tag == "fragment") tag = "FrameLayout";
            var attrs = new XmlAttributeSet(e);
            var view = Create(tag, attrs);
            view.Attributes = attrs;
            Apply(view, e);
            if (view is ViewGroup g) BuildChildren(e, g);
            view.OnFinishInflate();
            return view;
        }

        void BuildChildren(XElement e, ViewGroup parent)
        {
            foreach (var child in e.Elements())
            {
                var n = child.Name.LocalName;
                if (n == "requestFocus" || n == "tag") continue;
                if (n == "merge") { BuildChildren(child, parent); continue; }
                parent.AddView(Build(child, parent));
            }
        }

        static readonly string[] prefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        View Create(string tag, IAttributeSet attrs)
        {
            Type type = null;
            if (!tag.Contains('.'))
                foreach (var p in prefixes) { type = typeof(View).Assembly.GetType(p + tag); if (type != null) break; }
            else
                type = Device.FindType(tag) ?? Device.FindType(tag.Replace("androidx.", "AndroidX.").Replace("android.support.", "Android.Support."));
            if (type == null || !typeof(View).IsAssignableFrom(type))
            {
                Console.Error.WriteLine("W/LayoutInflater: no view class here for <" + tag + ">, using a FrameLayout");
                return new Android.Widget.FrameLayout(context) { UnknownTag = tag };
            }
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (ctor != null) return (View)Invoke(ctor, context, attrs);
            ctor = type.GetConstructor(new[] { typeof(Context) });
            if (ctor != null) return (View)Invoke(ctor, context);
            throw new InflateException("Binary XML file: Error inflating class " + tag);
        }

        static object Invoke(System.Reflection.ConstructorInfo ctor, params object[] args)
        {
            try { return ctor.Invoke(args); }
            catch (System.Reflection.TargetInvocationException t) { throw new InflateException("Binary XML file: Error inflating class " + ctor.DeclaringType.FullName, t.InnerException); }
        }

        static ViewStates ParseVisibility(string v) => v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        void Apply(View view, XElement e)
        {
            string Attr(string name) => (string)e.Attribute(A + name);
            var res = Device.Resources;
            if (Attr("id") is string id) view.Id = res.Reference(id);
            if (Attr("visibility") is string vis) view.Visibility = ParseVisibility(vis);
            if (Attr("enabled") is string en) view.Enabled = en != "false";
            if (Attr("focusable") is string fo) view.Focusable = fo != "false";
            if (Attr("clickable") is string cl) view.Clickable = cl == "true";
            if (Attr("tag") is string tg) view.Tag = res.ResolveText(tg);
            if (Attr("contentDescription") is string cd) view.ContentDescription = res.ResolveText(cd);
            if (Attr("background") is string bg) view.Background = BackgroundDrawable(bg);
            int w = Size(Attr("layout_width")), h = Size(Attr("layout_height"));
            view.LayoutParameters = new ViewGroup.MarginLayoutParams(w, h);
            if (view is Android.Widget.TextView tv)
            {
                if (Attr("text") is string text) tv.Text = res.ResolveText(text);
                if (Attr("hint") is string hint) tv.Hint = res.ResolveText(hint);
                if (Attr("inputType") is string it) tv.InputTypeName = it;
                if (Attr("maxLength") is string ml && int.TryParse(ml, out var max)) tv.MaxLength = max;
            }
            if (view is Android.Widget.CompoundButton cb && Attr("checked") is string ch) cb.Checked = ch == "true";
            if (view is Android.Widget.CheckedTextView ctv && Attr("checked") is string ch2) ctv.Checked = ch2 == "true";
            if (view is Android.Widget.LinearLayout ll && Attr("orientation") is string or) ll.Orientation = or == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;
            if (view is Android.Widget.ImageView iv && Attr("src") is string src && res.Reference(src) is int srcId && srcId != 0) iv.SetImageResource(srcId);
            if (Attr("entries") is string entries && res.Reference(entries) is int arr && arr != 0)
            {
                var items = res.GetStringArray(arr);
                if (view is Android.Widget.Spinner sp) sp.Adapter = new Android.Widget.ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, items);
                else if (view is Android.Widget.ListView lv) lv.Adapter = new Android.Widget.ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, items);
            }
            if (view is Android.Widget.RadioGroup rg && Attr("checkedButton") is string cbId) rg.InitialChecked = res.Reference(cbId);
            // android:onClick names a public method of the activity
            if (Attr("onClick") is string handler)
                view.Click += (s, a) =>
                {
                    var target = view.Context;
                    var m = target.GetType().GetMethod(handler, new[] { typeof(View) });
                    if (m == null) throw new Java.Lang.IllegalStateException("Could not find method " + handler + "(View) in the activity " + target.GetType().FullName);
                    m.Invoke(target, new object[] { view });
                };
        }

        // android:background: a colour, or a drawable resource (a <shape> file is a GradientDrawable of its solid colour)
        static Android.Graphics.Drawables.Drawable BackgroundDrawable(string value)
        {
            var res = Device.Resources;
            int id = res.Reference(value);
            if (id == 0) return value.StartsWith("#") ? new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(ResourceTable.ParseColor(value))) : null;
            if (res.Kind(id) == "color") return new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(res.GetColor(id)));
            XElement xml;
            try { xml = res.LoadXml(id); } catch (Android.Content.Res.Resources.NotFoundException) { return new Android.Graphics.Drawables.ResourceDrawable(id); }
            if (xml.Name.LocalName != "shape") return new Android.Graphics.Drawables.ResourceDrawable(id);
            var shape = new Android.Graphics.Drawables.GradientDrawable();
            if ((string)xml.Element("solid")?.Attribute(A + "color") is string solid) shape.SetColor(res.Reference(solid) is int c && c != 0 ? res.GetColor(c) : ResourceTable.ParseColor(solid));
            return shape;
        }

        static int Size(string v) => v == "match_parent" || v == "fill_parent" ? -1 : v == "wrap_content" || v == null ? -2 : (int)ResourceTable.ParseDimension(v);

        public interface IFactory : IJavaObject { }
    }

    public class InflateException : Android.Util.AndroidRuntimeException
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The attributes of one layout XML element.</summary>
    sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> attrs;
        public XmlAttributeSet(XElement e) { attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }
        public int AttributeCount => attrs.Count;
        public string GetAttributeName(int index) => attrs[index].Name.LocalName;
        public string GetAttributeValue(int index) => attrs[index].Value;
        public string GetAttributeValue(string ns, string name) => attrs.FirstOrDefault(a => a.Name.LocalName == name && (ns == null || a.Name.NamespaceName == ns || ns.EndsWith("res-auto")))?.Value;
        public bool GetAttributeBooleanValue(string ns, string attribute, bool defaultValue) => GetAttributeValue(ns, attribute) is string s ? s == "true" : defaultValue;
        public int GetAttributeIntValue(string ns, string attribute, int defaultValue) => int.TryParse(GetAttributeValue(ns, attribute), out var v) ? v : defaultValue;
        public float GetAttributeFloatValue(string ns, string attribute, float defaultValue) => float.TryParse(GetAttributeValue(ns, attribute), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public int GetAttributeResourceValue(string ns, string attribute, int defaultValue) => GetAttributeValue(ns, attribute) is string s && s.StartsWith("@") ? Device.Resources.Reference(s) : defaultValue;
        public int GetAttributeResourceValue(int index, int defaultValue) => attrs[index].Value.StartsWith("@") ? Device.Resources.Reference(attrs[index].Value) : defaultValue;
        public string IdAttribute => GetAttributeValue("http://schemas.android.com/apk/res/android", "id");
        public string ClassAttribute => GetAttributeValue(null, "class");
        public string PositionDescription => "layout XML";
        public int StyleAttribute => 0;
    }

    // ---- menus ----

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        void Clear();
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
        void Close();
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
        ISubMenu SetIcon(int iconRes);
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
        IContextMenu SetHeaderTitle(int titleRes);
        IContextMenu SetHeaderTitle(Java.Lang.ICharSequence title);
        IContextMenu SetHeaderIcon(int iconRes);
        void ClearHeader();
    }

    public interface IContextMenuContextMenuInfo : IJavaObject { }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string TitleText { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        Intent Intent { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        View ActionView { get; }
        Android.Graphics.Drawables.Drawable Icon { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
        IMenuItem SetIntent(Intent intent);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    public interface IMenuItemOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }

    public class Menu : Java.Lang.Object, IContextMenu, ISubMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public IReadOnlyList<MenuItem> VisibleItems => Items.Where(i => i.IsVisible).ToList();
        internal readonly Context Context;
        public readonly bool IsContext;
        public View ContextView { get; internal set; }
        internal IContextMenuContextMenuInfo ContextInfo;
        public string HeaderTitle { get; internal set; }
        internal MenuItem Owner;
        public const int None = 0;
        public const int First = 1;

        internal Menu(Context context, bool isContext) { Context = context; IsContext = isContext; }

        MenuItem NewItem(int groupId, int itemId, int order, string title)
        {
            var i = new MenuItem(this, groupId, itemId, order, title);
            Items.Add(i);
            return i;
        }
        public IMenuItem Add(string title) => NewItem(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => NewItem(0, 0, 0, Context.GetString(titleRes));
        public IMenuItem Add(Java.Lang.ICharSequence title) => NewItem(0, 0, 0, title?.ToString());
        public IMenuItem Add(int groupId, int itemId, int order, string title) => NewItem(groupId, itemId, order, title);
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => NewItem(groupId, itemId, order, Context.GetString(titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => NewItem(groupId, itemId, order, title?.ToString());
        public ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);
        public ISubMenu AddSubMenu(int titleRes) => AddSubMenu(0, 0, 0, Context.GetString(titleRes));
        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = NewItem(groupId, itemId, order, title);
            item.Sub = new Menu(Context, IsContext) { Owner = item };
            return item.Sub;
        }
        public IMenuItem FindItem(int id) => AllItems().FirstOrDefault(i => i.ItemId == id);
        internal IEnumerable<MenuItem> AllItems() => Items.SelectMany(i => i.Sub == null ? new[] { i } : new[] { i }.Concat(i.Sub.AllItems()));
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);
        public void Clear() => Items.Clear();
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => Items.RemoveAll(i => i.GroupId == groupId);
        public void SetGroupVisible(int group, bool visible) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
        public void SetGroupEnabled(int group, bool enabled) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetEnabled(enabled); }
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetCheckable(checkable); }
        public void Close() { if (ViewHost.OpenMenu == this) ViewHost.OpenMenu = null; }
        public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        public IContextMenu SetHeaderTitle(int titleRes) { HeaderTitle = Context.GetString(titleRes); return this; }
        public IContextMenu SetHeaderTitle(Java.Lang.ICharSequence title) { HeaderTitle = title?.ToString(); return this; }
        ISubMenu ISubMenu.SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        public IContextMenu SetHeaderIcon(int iconRes) => this;
        ISubMenu ISubMenu.SetIcon(int iconRes) => this;
        public void ClearHeader() => HeaderTitle = null;
        public IMenuItem Item => Owner;
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;
        string title;
        internal Menu Sub;
        IMenuItemOnMenuItemClickListener clickListener;
        internal MenuItem(Menu menu, int groupId, int itemId, int order, string title) { this.menu = menu; GroupId = groupId; ItemId = itemId; Order = order; this.title = title; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string TitleText => title;
        public Java.Lang.ICharSequence TitleFormatted => title == null ? null : new Java.Lang.String(title);
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public bool HasSubMenu => Sub != null;
        public ISubMenu SubMenu => Sub;
        public Intent Intent { get; private set; }
        public IContextMenuContextMenuInfo MenuInfo => menu.ContextInfo;
        public View ActionView { get; private set; }
        public IMenuItem SetTitle(string t) { title = t; return this; }
        public IMenuItem SetTitle(int t) { title = menu.Context.GetString(t); return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence t) { title = t?.ToString(); return this; }
        public IMenuItem SetVisible(bool v) { IsVisible = v; return this; }
        public IMenuItem SetEnabled(bool e) { IsEnabled = e; return this; }
        public IMenuItem SetChecked(bool c) { IsChecked = c; return this; }
        public IMenuItem SetCheckable(bool c) { IsCheckable = c; return this; }
        public Android.Graphics.Drawables.Drawable Icon { get; private set; }
        public IMenuItem SetIcon(int iconRes) { Icon = new Android.Graphics.Drawables.ResourceDrawable(iconRes); return this; }
        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetShowAsAction(ShowAsAction a) => this;
        public IMenuItem SetShowAsActionFlags(ShowAsAction a) => this;
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) { ActionView = LayoutInflater.From(menu.Context).Inflate(resId, null); return this; }
        public IMenuItem SetIntent(Intent intent) { Intent = intent; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { clickListener = l; return this; }
        public bool ExpandActionView() => false;
        public bool CollapseActionView() => false;
        public bool RaiseClick() => clickListener != null && clickListener.OnMenuItemClick(this);
        public override string ToString() => title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = Device.Resources.LoadXml(menuRes);
            Fill(xml, (Menu)menu, 0);
        }

        void Fill(XElement e, Menu menu, int group)
        {
            foreach (var c in e.Elements())
            {
                if (c.Name.LocalName == "group")
                {
                    Fill(c, menu, Device.Resources.Reference((string)c.Attribute(A + "id")));
                    continue;
                }
                if (c.Name.LocalName != "item") continue;
                int id = Device.Resources.Reference((string)c.Attribute(A + "id"));
                string title = Device.Resources.ResolveText((string)c.Attribute(A + "title"));
                int.TryParse((string)c.Attribute(A + "orderInCategory"), out var order);
                var sub = c.Element("menu");
                IMenuItem item;
                if (sub != null) { var s = (Menu)menu.AddSubMenu(group, id, order, title); Fill(sub, s, 0); item = s.Item; }
                else item = menu.Add(group, id, order, title);
                if ((string)c.Attribute(A + "visible") == "false") item.SetVisible(false);
                if ((string)c.Attribute(A + "enabled") == "false") item.SetEnabled(false);
                if ((string)c.Attribute(A + "checkable") == "true") item.SetCheckable(true);
                if ((string)c.Attribute(A + "checked") == "true") item.SetChecked(true);
                if ((string)c.Attribute(A + "icon") is string icon && Device.Resources.Reference(icon) is int iconId && iconId != 0) item.SetIcon(iconId);
                if ((string)c.Attributes().FirstOrDefault(a => a.Name.LocalName == "actionLayout") is string actionLayout && Device.Resources.Reference(actionLayout) is int layoutId && layoutId != 0) item.SetActionView(layoutId);
                if ((string)c.Attributes().FirstOrDefault(a => a.Name.LocalName == "actionViewClass") is string actionViewClass && Device.FindType(actionViewClass) is Type viewClass) item.SetActionView((View)Activator.CreateInstance(viewClass, menu.Context));
            }
        }

        /// <summary>The activity's options menu, prepared as when the user opens it.</summary>
        public static Menu BuildOptionsMenu(Android.App.Activity activity) => activity.GetOptionsMenu();
    }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255, ImeFlagNoExtractUi = 268435456 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsActive => false;
        public bool HideSoftInputFromWindow(IntPtr windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public void ToggleSoftInputFromWindow(IntPtr windowToken, ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public void ShowSoftInputFromInputMethod(IntPtr token, ShowFlags flags) { }
        public bool IsAcceptingText => false;
        public void RestartInput(View view) { }
        public void HideSoftInputFromInputMethod(IntPtr token, HideSoftInputFlags flags) { }
    }
}

namespace Android.Views.Animations
{
    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public int RepeatCount { get; set; }
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool FillBefore { get; set; }
        public bool FillEnabled { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
        public void SetAnimationListener(IAnimationListener listener) => Listener = listener;
        internal IAnimationListener Listener;
        public void Start() { }
        public void Cancel() { }
        public void Reset() { }
        public void SetInterpolator(IInterpolator i) => Interpolator = i;
        public interface IAnimationListener : Android.Runtime.IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
        public class AnimationStartEventArgs : EventArgs { }
        public class AnimationEndEventArgs : EventArgs { }
        public class AnimationRepeatEventArgs : EventArgs { }
    }

    public interface IInterpolator : Android.Runtime.IJavaObject { }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Android.Content.Context context, int id)
        {
            Device.Resources.LoadXml(id);
            return new Animation();
        }
        public static long CurrentAnimationTimeMillis() => Environment.TickCount64;
    }
}

namespace Android.Animation
{
    public class Animator : Java.Lang.Object
    {
        public virtual void Start() { }
        public virtual void Cancel() { }
        public virtual Animator SetDuration(long duration) => this;
        public event EventHandler AnimationEnd;
    }
    public class ValueAnimator : Animator
    {
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator();
        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator();
        public new ValueAnimator SetDuration(long duration) => this;
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public Java.Lang.Object AnimatedValue => null;
        public class AnimatorUpdateEventArgs : EventArgs { public ValueAnimator Animation { get; } }
    }
    public class ObjectAnimator : ValueAnimator
    {
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator();
        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values) => new ObjectAnimator();
    }
}
