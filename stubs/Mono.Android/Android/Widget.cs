// Stand-in for Mono.Android's Android.Widget: widgets keep their text and state and raise their
// events; adapters fill list views and spinners; toasts are recorded by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using ICharSequence = Java.Lang.ICharSequence;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }
    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>The layout tag when no class stood for it here.</summary>
        internal string UnknownTag;
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public float WeightSum { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public GravityFlags Gravity { get; set; }
        public void SetHorizontalGravity(GravityFlags g) => Gravity = g;
        public void SetVerticalGravity(GravityFlags g) => Gravity = g;
        public ShowDividers ShowDividers { get; set; }
        public bool BaselineAligned { get; set; }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    [Flags] public enum ShowDividers { None = 0, Beginning = 1, Middle = 2, End = 4 }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetGravity(GravityFlags gravity) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
            public void RemoveRule(LayoutRules verb) { }
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        public void SetColumnStretchable(int columnIndex, bool isStretchable) { }
        public void SetColumnShrinkable(int columnIndex, bool isShrinkable) { }
        public void SetColumnCollapsed(int columnIndex, bool isCollapsed) { }
        public bool StretchAllColumns { get; set; }
        public bool ShrinkAllColumns { get; set; }
        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public View GetVirtualChildAt(int i) => GetChildAt(i);
        public int VirtualChildCount => ChildCount;
        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams() : base(-1, -2) { }
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
            public LayoutParams(int column) : base(-1, -2) { Column = column; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public int Column { get; set; }
            public int Span { get; set; }
        }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int x, int y) => ScrollBy(x, y);
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool SmoothScrollingEnabled { get; set; }
    }

    // ---- text ----

    public class TextView : View
    {
        string text = "";
        ICharSequence formatted;
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Sets the text and raises the text watchers as typing or SetText does.</summary>
        public virtual string Text
        {
            get => text;
            set => SetTextCore(value ?? "", null);
        }

        public ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetTextCore(value?.ToString() ?? "", value);
        }

        void SetTextCore(string value, ICharSequence rich)
        {
            if (MaxLength > 0 && value.Length > MaxLength && this is EditText) value = value.Substring(0, MaxLength);
            string old = text;
            var before = new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, before);
            foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, value.Length);
            text = value;
            formatted = rich;
            OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(value), 0, old.Length, value.Length));
            foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            var editable = new Editable(value);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        public void SetText(int resId) => Text = Context.GetString(resId);
        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(ICharSequence value, BufferType type) => TextFormatted = value;
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
        public void SetWidth(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(pixels, LayoutParameters?.Height ?? -2);
        public void SetHeight(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(LayoutParameters?.Width ?? -2, pixels);
        public void SetMaxHeight(int maxPixels) { }
        public Android.Graphics.PaintFlags PaintFlags { get; set; }
        public int LineHeight => (int)(TextSize * 1.2f);
        public void SetText(char[] chars, int start, int len) => Text = new string(chars, start, len);
        public void Append(string value) => Text = text + value;
        public void Append(ICharSequence value) => Text = text + value;
        public IEditable EditableText => new Editable(text);
        public int Length() => text.Length;

        public string Hint { get; set; }
        public ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public void SetHint(int resId) => Hint = Context.GetString(resId);
        public string Error { get; set; }
        public ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        public void SetError(string error, Android.Graphics.Drawables.Drawable icon) => Error = error;
        public void SetError(ICharSequence error, Android.Graphics.Drawables.Drawable icon) => Error = error?.ToString();
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        internal string InputTypeName;
        public int MaxLength { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; } = 14;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public int CurrentTextColor { get; private set; } = Android.Graphics.Color.Black.ToArgb();
        public Android.Content.Res.ColorStateList TextColors => Android.Content.Res.ColorStateList.ValueOf(new Android.Graphics.Color(CurrentTextColor));
        public void SetTextColor(Android.Graphics.Color color) => CurrentTextColor = color.ToArgb();
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors.DefaultColor;
        public void SetHintTextColor(Android.Graphics.Color color) { }
        public void SetHintTextColor(Android.Content.Res.ColorStateList colors) { }
        public void SetLinkTextColor(Android.Graphics.Color color) { }
        public Android.Graphics.Typeface Typeface { get; set; }
        public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) => Typeface = tf;
        public void SetTypeface(Android.Graphics.Typeface tf) => Typeface = tf;
        public TextUtils.TruncateAt? Ellipsize { get; set; }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) { SingleLine = singleLine; }
        internal bool SingleLine;
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
        public int MaxLines { get; set; } = int.MaxValue;
        public void SetLines(int lines) { }
        public void SetMinLines(int lines) { }
        public int LineCount => text.Split('\n').Length;
        public int MinLines { get; set; }
        public void SetMaxWidth(int w) { }
        public void SetMinWidth(int w) { }
        public void SetMaxEms(int e) { }
        public void SetEms(int e) { }
        public void SetHorizontallyScrolling(bool s) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetTextIsSelectable(bool s) { }
        public void SetCursorVisible(bool v) { }
        public void SetShadowLayer(float radius, float dx, float dy, Android.Graphics.Color color) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }
        public void SetCompoundDrawables(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) { }
        public Android.Graphics.Drawables.Drawable[] GetCompoundDrawables() => new Android.Graphics.Drawables.Drawable[4];
        public int CompoundDrawablePadding { get; set; }
        public IInputFilter[] GetFilters() => filters;
        public void SetFilters(IInputFilter[] filters) { this.filters = filters ?? new IInputFilter[0]; foreach (var f in this.filters) if (f is InputFilterLengthFilter l) MaxLength = l.Max; }
        IInputFilter[] filters = new IInputFilter[0];
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public void SetImeActionLabel(ICharSequence label, Android.Views.InputMethods.ImeAction actionId) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public bool Editable => this is EditText;
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;
        IOnEditorActionListener editorListener;
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        internal void SetSelectionCore(int start, int end) { SelectionStart = start; SelectionEnd = end; }
        public bool AutoLinkMask { get; set; }
        public bool LinksClickable { get; set; }
        public float LetterSpacing { get; set; }
        public bool IncludeFontPadding { get; set; }
        public bool SetFocusable2 { get; set; }
        public void SetTextKeepState(string t) => Text = t;
        public Layout Layout => null;
        public void SetSelectAllOnFocus(bool s) { }

        internal bool RaiseEditorAction(Android.Views.InputMethods.ImeAction action)
        {
            var args = new EditorActionEventArgs(false, action, null);
            EditorAction?.Invoke(this, args);
            return args.Handled || (editorListener != null && editorListener.OnEditorAction(this, action, null));
        }

        public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e); }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public override string ToString() => GetType().Name + "{" + text + "}";
    }

    public class Layout : Java.Lang.Object { }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetSelection(int index) => SetSelectionCore(index, index);
        public void SetSelection(int start, int stop) => SetSelectionCore(start, stop);
        public void SelectAll() => SetSelectionCore(0, Text.Length);
        public void ExtendSelection(int index) { }
    }

    public class AutoCompleteTextView : EditText
    {
        IListAdapter adapter;
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public event EventHandler<AdapterView.ItemSelectedEventArgs> ItemSelected;
        public event EventHandler DismissEvent;
        public IListAdapter Adapter { get => adapter; set => adapter = value; }
        public void SetAdapter<T>(T adapter) where T : IListAdapter, IFilterable => this.adapter = adapter;
        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing => false;
        public void ShowDropDown() { }
        public void DismissDropDown() { }
        public int DropDownHeight { get; set; }
        public int DropDownWidth { get; set; }
        public void SetDropDownBackgroundResource(int id) { }
        public int ListSelection { get; set; }
        public void PerformCompletion() { }
        public void SetText(string text, bool filter) => Text = text;
        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }
        internal void Pick(int position)
        {
            var item = adapter.GetItem(position);
            Text = item?.ToString();
            var row = adapter.GetView(position, null, null);
            // the click comes from the drop-down's list, which shows the field's adapter
            var lista = new ListView(Context) { Adapter = adapter };
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(lista, row, position, adapter.GetItemId(position)));
            OnItemClickListener?.OnItemClick(lista, row, position, adapter.GetItemId(position));
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { Clickable = true; }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button, ICheckable
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        IOnCheckedChangeListener checkedListener;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => checkedListener = l;
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                checkedListener?.OnCheckedChanged(this, value);
                if (!silent) (Parent as RadioGroup)?.ChildChecked(this);
            }
        }
        public virtual void Toggle() => Checked = !Checked;
        internal override void OnClickPerformed() { if (this is RadioButton) { if (!Checked) Checked = true; } else Toggle(); }
        public void SetButtonDrawable(int resId) { }
        public void SetButtonDrawable(Android.Graphics.Drawables.Drawable d) { }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
        bool silent;
        internal void SetCheckedSilently(bool value) { silent = true; try { Checked = value; } finally { silent = false; } }
        internal bool NotifyGroup => !silent;
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
        public void Toggle() => Checked = !Checked;
        public void SetCheckMarkDrawable(int resId) { }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class RadioGroup : LinearLayout
    {
        int checkedId = -1;
        internal int InitialChecked { set { Device.Post(() => Check(value)); } }
        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        IOnCheckedChangeListener listener;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        public int CheckedRadioButtonId => checkedId;
        public void Check(int id)
        {
            if (id != -1 && id == checkedId) return;
            foreach (var rb in ViewHost.Walk(this).OfType<RadioButton>())
                if (rb.Id != id && rb.Checked) rb.SetCheckedSilently(false);
            var target = ViewHost.Walk(this).OfType<RadioButton>().FirstOrDefault(r => r.Id == id);
            if (target != null && !target.Checked) { settingInternally = true; target.Checked = true; settingInternally = false; }
            Set(id);
        }
        bool settingInternally;
        void Set(int id)
        {
            checkedId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
            listener?.OnCheckedChanged(this, id);
        }
        public void ClearCheck() => Check(-1);
        internal void ChildChecked(CompoundButton child)
        {
            if (settingInternally || !child.Checked) return;
            foreach (var rb in ViewHost.Walk(this).OfType<RadioButton>())
                if (rb != child && rb.Checked) rb.SetCheckedSilently(false);
            Set(child.Id);
        }
        public override void AddView(View child, int index)
        {
            // like Android's group, a button without an id gets a generated one, so its check is reported by id
            if (child is RadioButton noId && noId.Id == NoId) noId.Id = GenerateViewId();
            base.AddView(child, index);
            if (child is RadioButton rb && rb.Checked) checkedId = rb.Id;
        }
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(RadioGroup group, int checkedId); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; } public int CheckedId { get; } }
        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        /// <summary>The drawable's resource name or "bitmap", for the runner's screen.</summary>
        internal string ImageName;
        public virtual void SetImageResource(int resId) { Drawable = resId == 0 ? null : new Android.Graphics.Drawables.ResourceDrawable(resId); ImageName = resId == 0 ? null : Device.Resources.Name(resId); }
        public virtual void SetImageBitmap(Android.Graphics.Bitmap bm) { Drawable = bm == null ? null : new Android.Graphics.Drawables.BitmapDrawable(bm); ImageName = bm == null ? null : "bitmap " + bm.Width + "x" + bm.Height; }
        public virtual void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) { Drawable = drawable; ImageName = drawable?.ToString(); }
        public virtual void SetImageURI(Android.Net.Uri uri) { ImageName = uri?.ToString(); }
        public void SetScaleType(ScaleType scaleType) => ScaleTypeValue = scaleType;
        internal ScaleType ScaleTypeValue;
        public void SetColorFilter(Android.Graphics.Color color) { }
        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode) { }
        public void ClearColorFilter() { }
        public void SetAdjustViewBounds(bool a) { }
        public void SetMaxHeight(int h) { }
        public void SetMaxWidth(int w) { }
        public Android.Content.Res.ColorStateList ImageTintList { get; set; }
        public void SetImageAlpha(int alpha) => ImageAlpha = alpha;
        public int ImageAlpha { get; set; } = 255;
        public void SetForegroundGravity(GravityFlags gravity) { }
        public Android.Graphics.Matrix ImageMatrix { get; set; }
        public enum ScaleType { Matrix = 0, FitXy = 1, FitStart = 2, FitCenter = 3, FitEnd = 4, Center = 5, CenterCrop = 6, CenterInside = 7 }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public int Min { get; set; }
        public int SecondaryProgress { get; set; }
        public bool Indeterminate { get; set; }
        public void IncrementProgressBy(int diff) => Progress += diff;
        public void SetProgress(int progress, bool animate) => Progress = progress;
        public Android.Graphics.Drawables.Drawable ProgressDrawable { get; set; }
        public Android.Graphics.Drawables.Drawable IndeterminateDrawable { get; set; }
        public Android.Content.Res.ColorStateList ProgressTintList { get; set; }
        public Android.Content.Res.ColorStateList IndeterminateTintList { get; set; }
    }

    public class Chronometer : TextView
    {
        public Chronometer(Context context) : base(context) { }
        public Chronometer(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public long Base { get; set; }
        public event EventHandler<ChronometerTickEventArgs> ChronometerTick;
        public class ChronometerTickEventArgs : EventArgs { public ChronometerTickEventArgs(Chronometer chronometer) { Chronometer = chronometer; } public Chronometer Chronometer { get; } }
        public void Start() { }
        public void Stop() { }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { var t = DateTime.Today; Year = t.Year; Month = t.Month - 1; DayOfMonth = t.Day; }
        public DatePicker(Context context, IAttributeSet attrs) : this(context) { }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public bool CalendarViewShown { get; set; }
        public bool SpinnersShown { get; set; }
        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth)); }
        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener) { Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth; }
        public event EventHandler<DateChangedEventArgs> DateChanged;
        public interface IOnDateChangedListener : IJavaObject { }
        public class DateChangedEventArgs : EventArgs { public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; } public int Year { get; } public int MonthOfYear { get; } public int DayOfMonth { get; } }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        int value;
        public int Value { get => value; set { int old = this.value; this.value = value; ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, value)); } }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public bool WrapSelectorWheel { get; set; }
        public void SetDisplayedValues(string[] values) { DisplayedValues = values; }
        public string[] DisplayedValues { get; set; }
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        public class ValueChangeEventArgs : EventArgs { public ValueChangeEventArgs(int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; } public int OldVal { get; } public int NewVal { get; } }
        public DescendantFocusability DescendantFocusabilityNp { get; set; }
        public interface IOnValueChangeListener : IJavaObject { void OnValueChange(NumberPicker picker, int oldVal, int newVal); }
    }

    public class SearchView : LinearLayout
    {
        string query = "";
        internal const int SearchSrcTextId = 0x010203f0;
        public SearchView(Context context) : base(context) { AddView(new EditText(context) { Id = SearchSrcTextId }); }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { AddView(new EditText(context) { Id = SearchSrcTextId }); }
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<CloseEventArgs> Close;
        public string Query => query;
        public ICharSequence QueryFormatted => new Java.Lang.String(query);
        public string QueryHint { get; set; }
        public bool Iconified { get; set; }
        public bool IconifiedByDefault { get; set; }
        public bool SubmitButtonEnabled { get; set; }
        public int MaxWidth { get; set; }
        public void SetIconifiedByDefault(bool b) => IconifiedByDefault = b;
        public void OnActionViewExpanded() { }
        public void OnActionViewCollapsed() { }
        public void SetQuery(string q, bool submit)
        {
            query = q ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, query));
            queryTextListener?.OnQueryTextChange(query);
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, query));
            if (submit) queryTextListener?.OnQueryTextSubmit(query);
        }
        IOnQueryTextListener queryTextListener;
        public void SetOnQueryTextListener(IOnQueryTextListener l) { queryTextListener = l; }
        public interface IOnQueryTextListener : IJavaObject { bool OnQueryTextChange(string newText); bool OnQueryTextSubmit(string query); }
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
        public class CloseEventArgs : EventArgs { public bool Handled { get; set; } }
    }

    public class TabHost : FrameLayout
    {
        public TabHost(Context context) : base(context) { }
        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CurrentTab { get; set; }
        public TabWidget TabWidget { get; private set; }
        public void Setup() { TabWidget = TabWidget ?? new TabWidget(Context); }
        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);
        public void AddTab(TabSpec spec) { tags.Add(spec.Tag); }
        readonly System.Collections.Generic.List<string> tags = new System.Collections.Generic.List<string>();
        public string CurrentTabTag => CurrentTab >= 0 && CurrentTab < tags.Count ? tags[CurrentTab] : null;
        public void SetCurrentTabByTag(string tag) { int i = tags.IndexOf(tag); if (i >= 0) CurrentTab = i; }
        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(string tag) { Tag = tag; }
            public string Tag { get; }
            public TabSpec SetIndicator(string label) => this;
            public TabSpec SetIndicator(Android.Views.View view) => this;
            public TabSpec SetContent(int viewId) => this;
        }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context) : base(context) { }
        public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int TabCount => ChildCount;
        public Android.Views.View GetChildTabViewAt(int index) => GetChildAt(index);
    }

    public class Toast : Java.Lang.Object
    {
        readonly Context context;
        public Toast(Context context) { this.context = context; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public GravityFlags Gravity { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        public void SetText(string s) => Text = s;
        public void SetText(int resId) => Text = context.GetString(resId);
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        public void SetMargin(float h, float v) { }
        public void Show()
        {
            string shown = Text ?? (View == null ? "" : string.Join(" ", ViewHost.Walk(View).OfType<TextView>().Select(t => t.Text)));
            lock (Device.Toasts) Device.Toasts.Add(shown);
            Console.Error.WriteLine("I/Toast: " + shown);
        }
        public void Cancel() { }
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly View anchor;
        public PopupMenu(Context context, View anchor) { this.context = context; this.anchor = anchor; Menu = new Android.Views.Menu(context, true); }
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor) { }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new MenuInflater(context);
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => listener = l;
        IOnMenuItemClickListener listener;
        public void Show() => PopupHost.Open = this;
        public void Dismiss() { if (PopupHost.Open == this) PopupHost.Open = null; DismissEvent?.Invoke(this, new DismissEventArgs()); }
        internal void Pick(IMenuItem item)
        {
            PopupHost.Open = null;
            var a = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, a);
            listener?.OnMenuItemClick(item);
        }
        public interface IOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public class DismissEventArgs : EventArgs { }
    }

    public static class PopupHost
    {
        public static PopupMenu Open { get; internal set; }
        public static IMenu OpenMenu => Open?.Menu;
        public static void Pick(IMenuItem item) => Open?.Pick(item);
    }

    // ---- adapters ----

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : IJavaObject { Filter Filter { get; } }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromNet(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        readonly Context context;
        int resource;
        int dropDownResource;
        readonly int fieldId;
        internal readonly List<object> Items;
        List<object> original;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, Java.Lang.Object[] objects) : this(context, resource, 0, (IList)objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            fieldId = textViewResourceId;
            Items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
        }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Items = new List<object>(); }

        public Context Context => context;
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromNet(Items[position]);
        public override long GetItemId(int position) => position;
        public int GetPosition(Java.Lang.Object item) => Items.FindIndex(i => Equals(Java.Lang.Object.FromNet(i), item) || Equals(i, item));
        public virtual void Add(Java.Lang.Object item) { Items.Add(item); NotifyDataSetChanged(); }
        public virtual void AddAll(ICollection collection) { foreach (var i in collection) Items.Add(i); NotifyDataSetChanged(); }
        public virtual void Insert(Java.Lang.Object item, int index) { Items.Insert(index, item); NotifyDataSetChanged(); }
        public virtual void Remove(Java.Lang.Object item) { int p = GetPosition(item); if (p >= 0) Items.RemoveAt(p); NotifyDataSetChanged(); }
        public virtual void Clear() { Items.Clear(); NotifyDataSetChanged(); }
        public void SetNotifyOnChange(bool notifyOnChange) { }
        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, 0, context.Resources.GetStringArray(textArrayResId));
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        public virtual Filter Filter => filter ?? (filter = new ArrayFilter(this));
        Filter filter;

        public override View GetView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, dropDownResource);

        View CreateView(int position, View convertView, ViewGroup parent, int res)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(res, parent, false);
            TextView text = fieldId == 0 ? view as TextView : view.FindViewById<TextView>(fieldId);
            if (text == null) throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            var item = Items[position];
            text.Text = item is ICharSequence cs ? cs.ToString() : item?.ToString();
            return view;
        }

        sealed class ArrayFilter : Filter
        {
            readonly ArrayAdapter adapter;
            public ArrayFilter(ArrayAdapter adapter) { this.adapter = adapter; }
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                if (adapter.original == null) adapter.original = adapter.Items.ToList();
                var prefix = constraint?.ToString()?.ToLowerInvariant() ?? "";
                var values = prefix.Length == 0 ? adapter.original.ToList()
                    : adapter.original.Where(o => (o?.ToString() ?? "").ToLowerInvariant().Split(' ').Any(w => w.StartsWith(prefix)) || (o?.ToString() ?? "").ToLowerInvariant().StartsWith(prefix)).ToList();
                return new FilterResults { Count = values.Count, ValuesList = values };
            }
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                adapter.Items.Clear();
                adapter.Items.AddRange(results.ValuesList);
                adapter.NotifyDataSetChanged();
            }
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, (IList)(objects?.ToList() ?? new List<T>())) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, 0, (IList)(objects ?? new T[0])) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (IList)(objects?.ToList() ?? new List<T>())) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, (IList)(objects ?? new T[0])) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> collection) => AddAll((ICollection)collection.ToList());
        public void AddAll(params T[] items) { foreach (var i in items) Items.Add(i); NotifyDataSetChanged(); }
        public void Insert(T item, int index) { Items.Insert(index, item); NotifyDataSetChanged(); }
        public void Remove(T item) { Items.Remove(item); NotifyDataSetChanged(); }
        public int GetPosition(T item) => Items.IndexOf(item);
        public void Sort(IComparer<T> comparer) { var s = Items.Cast<T>().OrderBy(x => x, comparer).ToList(); Items.Clear(); Items.AddRange(s.Cast<object>()); NotifyDataSetChanged(); }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);
        public void InvokeFilter(ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));
        public void InvokeFilter(ICharSequence constraint, IFilterListener listener) { var r = PerformFiltering(constraint); PublishResults(constraint, r); listener?.OnFilterComplete(r.Count); }
        public virtual ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) => resultValue == null ? null : new Java.Lang.String(resultValue.ToString());
        public interface IFilterListener : IJavaObject { void OnFilterComplete(int count); }

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
            internal List<object> ValuesList = new List<object>();
        }
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        protected BaseExpandableListAdapter() { }
        protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEmpty => GroupCount == 0;
        public virtual int ChildTypeCount => 1;
        public virtual int GroupTypeCount => 1;
        public virtual int GetChildType(int groupPosition, int childPosition) => 0;
        public virtual int GetGroupType(int groupPosition) => 0;
        public virtual void OnGroupCollapsed(int groupPosition) { }
        public virtual void OnGroupExpanded(int groupPosition) { }
        public virtual long GetCombinedChildId(long groupId, long childId) => (groupId << 32) | childId;
        public virtual long GetCombinedGroupId(long groupId) => groupId << 32;
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
    }

    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        Java.Lang.Object GetGroup(int groupPosition);
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetChildId(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        void OnGroupExpanded(int groupPosition);
        void OnGroupCollapsed(int groupPosition);
    }

    // ---- adapter views ----

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public const long InvalidRowId = long.MinValue;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public void SetOnItemClickListener(IOnItemClickListener l) => OnItemClickListener = l;
        public void SetOnItemLongClickListener(IOnItemLongClickListener l) => OnItemLongClickListener = l;
        public void SetOnItemSelectedListener(IOnItemSelectedListener l) => OnItemSelectedListener = l;

        internal abstract IAdapter RawAdapter { get; }
        public int Count => RawAdapter?.Count ?? 0;
        public virtual int SelectedItemPosition => selected;
        public virtual long SelectedItemId => selected >= 0 && RawAdapter != null && selected < RawAdapter.Count ? RawAdapter.GetItemId(selected) : InvalidRowId;
        public virtual Java.Lang.Object SelectedItem => selected >= 0 && RawAdapter != null && selected < RawAdapter.Count ? RawAdapter.GetItem(selected) : null;
        public virtual View SelectedView => selected >= 0 ? RowView(selected) : null;
        public View EmptyView { get; set; }
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => Count - 1;
        internal int selected = InvalidPosition;
        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);
        public long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? InvalidRowId;
        public int GetPositionForView(View view)
        {
            for (int i = 0; i < rows.Count; i++) if (rows[i] != null && ViewHost.Walk(rows[i]).Contains(view)) return i;
            return InvalidPosition;
        }
        public virtual void SetSelection(int position) => Select(position, true);
        public void SetSelection(int position, bool animate) => SetSelection(position);

        internal readonly List<View> rows = new List<View>();

        /// <summary>The row view of a position, made by the adapter (rows are kept as they are shown).</summary>
        internal View RowView(int position)
        {
            while (rows.Count <= position) rows.Add(null);
            var old = rows[position];
            var v = RawAdapter.GetView(position, old, this);
            if (v != null) { v.AttachedContext = Context; if (v.Parent == null) v.Parent = this; }
            // making the row may change the data (an endless list loading its next page), which drops the kept rows
            while (rows.Count <= position) rows.Add(null);
            rows[position] = v;
            return v;
        }

        public override int ChildCount => 0;

        internal void Select(int position, bool fire)
        {
            bool changed = selected != position;
            selected = position;
            if (fire && changed) FireSelected(position);
        }

        internal void FireSelected(int position)
        {
            if (position >= 0 && RawAdapter != null && position < RawAdapter.Count)
            {
                var row = RowView(position);
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, row, position, RawAdapter.GetItemId(position)));
                OnItemSelectedListener?.OnItemSelected(this, row, position, RawAdapter.GetItemId(position));
            }
            else
            {
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                OnItemSelectedListener?.OnNothingSelected(this);
            }
        }

        /// <summary>A tap on a list row.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
            if (OnItemClickListener != null) { OnItemClickListener.OnItemClick(this, view, position, id); handled = true; }
            return handled;
        }

        internal bool PerformItemLongClick(View view, int position, long id)
        {
            if (ItemLongClick != null)
            {
                var a = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, a);
                if (a.Handled) return true;
            }
            if (OnItemLongClickListener != null && OnItemLongClickListener.OnItemLongClick(this, view, position, id)) return true;
            if (ContextMenuOwner != null)
            {
                ViewHost.OpenContextMenu(ContextMenuOwner, this, new AdapterContextMenuInfo(view, position, id));
                return true;
            }
            return false;
        }

        internal bool HasItemClickHandlers => ItemClick != null || OnItemClickListener != null;

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemLongClickListener : IJavaObject { bool OnItemLongClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
            public View TargetView { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        readonly Android.Database.DataSetObserver observer;
        protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                rows.Clear();
                adapter?.RegisterDataSetObserver(observer);
                OnAdapterSet();
            }
        }
        internal override IAdapter RawAdapter => adapter;
        internal virtual void OnAdapterSet() { }
        internal virtual void OnDataChanged() { }

        sealed class Observer : Android.Database.DataSetObserver
        {
            readonly AdapterView<T> view;
            public Observer(AdapterView<T> view) { this.view = view; }
            public override void OnChanged() { view.rows.Clear(); view.OnDataChanged(); }
            public override void OnInvalidated() { view.rows.Clear(); view.OnDataChanged(); }
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>, IFilterable
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        readonly HashSet<int> checkedPositions = new HashSet<int>();
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemCount => checkedPositions.Count;
        public int CheckedItemPosition => ChoiceMode == ChoiceMode.Single && checkedPositions.Count == 1 ? checkedPositions.First() : InvalidPosition;
        public Android.Util.SparseBooleanArray CheckedItemPositions { get { var a = new Android.Util.SparseBooleanArray(); foreach (var p in checkedPositions) a.Put(p, true); return a; } }
        public long[] GetCheckedItemIds() => checkedPositions.Select(p => Adapter.GetItemId(p)).ToArray();
        public bool IsItemChecked(int position) => checkedPositions.Contains(position);
        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single && value) checkedPositions.Clear();
            if (value) checkedPositions.Add(position); else checkedPositions.Remove(position);
            if (rows.Count > position && rows[position] is ICheckable c) c.Checked = value;
        }
        public void ClearChoices() => checkedPositions.Clear();
        public bool FastScrollEnabled { get; set; }
        public bool TextFilterEnabled { get; set; }
        public bool SmoothScrollbarEnabled { get; set; }
        public bool ScrollingCacheEnabled { get; set; }
        public bool StackFromBottom { get; set; }
        public void SmoothScrollToPosition(int position) { }
        public void SetSelector(int resID) { }
        public void SetSelector(Android.Graphics.Drawables.Drawable sel) { }
        public void SetFilterText(string filterText) { }
        public void ClearTextFilter() { }
        public Filter Filter => (Adapter as IFilterable)?.Filter;
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public void SetOnScrollListener(IOnScrollListener l) => scrollListener = l;
        IOnScrollListener scrollListener;
        internal override void OnAdapterSet() { checkedPositions.Clear(); FireScroll(); }
        internal override void OnDataChanged() => FireScroll();
        void FireScroll()
        {
            int count = Adapter?.Count ?? 0;
            Scroll?.Invoke(this, new ScrollEventArgs(this, 0, count, count));
            scrollListener?.OnScroll(this, 0, count, count);
        }
        /// <summary>The user scrolled to the end of the list (endless lists load their next page).</summary>
        internal void ScrolledToEnd()
        {
            int count = Adapter?.Count ?? 0;
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.TouchScroll));
            scrollListener?.OnScrollStateChanged(this, ScrollState.TouchScroll);
            Scroll?.Invoke(this, new ScrollEventArgs(this, Math.Max(0, count - 1), 1, count));
            scrollListener?.OnScroll(this, Math.Max(0, count - 1), 1, count);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.Idle));
            scrollListener?.OnScrollStateChanged(this, ScrollState.Idle);
        }
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Multiple || ChoiceMode == ChoiceMode.MultipleModal) SetItemChecked(position, !IsItemChecked(position));
            else if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            return base.PerformItemClick(view, position, id);
        }
        public interface IOnScrollListener : IJavaObject
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }
        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }
        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public class ListView : AbsListView
    {
        readonly List<View> headers = new List<View>();
        readonly List<View> footers = new List<View>();
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void AddHeaderView(View v) => headers.Add(v);
        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) => headers.Add(v);
        public void AddFooterView(View v) => footers.Add(v);
        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) => footers.Add(v);
        public bool RemoveHeaderView(View v) => headers.Remove(v);
        public bool RemoveFooterView(View v) => footers.Remove(v);
        public int HeaderViewsCount => headers.Count;
        public int FooterViewsCount => footers.Count;
        internal IReadOnlyList<View> Headers => headers;
        internal IReadOnlyList<View> Footers => footers;
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public bool ItemsCanFocus { get; set; }
        public void SetSelectionFromTop(int position, int y) => SetSelection(position);
        public void SmoothScrollToPositionFromTop(int position, int offset) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int NumColumns { get; set; } = 1;
        public void SetNumColumns(int n) => NumColumns = n;
        public void SetColumnWidth(int w) { }
        public void SetHorizontalSpacing(int s) { }
        public void SetVerticalSpacing(int s) { }
        public int PointToPosition(int x, int y) => InvalidPosition;
    }

    public class ExpandableListView : ListView
    {
        IExpandableListAdapter expandableAdapter;
        readonly HashSet<int> expanded = new HashSet<int>();
        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ChildClickEventArgs> ChildClick;
        public event EventHandler<GroupClickEventArgs> GroupClick;
        public event EventHandler<GroupExpandEventArgs> GroupExpand;
        public event EventHandler<GroupCollapseEventArgs> GroupCollapse;
        public IExpandableListAdapter ExpandableListAdapter => expandableAdapter;
        /// <summary>As Android's getAdapter(): with an expandable adapter, the rows it shows (its groups and the children of the expanded ones).</summary>
        public override IListAdapter Adapter { get => base.Adapter ?? (expandableAdapter == null ? null : new VisibleRows(this)); set => base.Adapter = value; }
        sealed class VisibleRows : BaseAdapter
        {
            readonly ExpandableListView list;
            public VisibleRows(ExpandableListView list) { this.list = list; }
            List<(int group, int child)> Rows()
            {
                var a = list.expandableAdapter;
                var rows = new List<(int, int)>();
                for (int g = 0; g < a.GroupCount; g++)
                {
                    rows.Add((g, -1));
                    if (list.IsGroupExpanded(g)) for (int c = 0; c < a.GetChildrenCount(g); c++) rows.Add((g, c));
                }
                return rows;
            }
            public override int Count => Rows().Count;
            public override Java.Lang.Object GetItem(int position) { var (g, c) = Rows()[position]; return c < 0 ? list.expandableAdapter.GetGroup(g) : list.expandableAdapter.GetChild(g, c); }
            public override long GetItemId(int position) { var (g, c) = Rows()[position]; return c < 0 ? list.expandableAdapter.GetGroupId(g) : list.expandableAdapter.GetChildId(g, c); }
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var (g, c) = Rows()[position];
                return c < 0 ? list.expandableAdapter.GetGroupView(g, list.IsGroupExpanded(g), convertView, parent)
                    : list.expandableAdapter.GetChildView(g, c, c == list.expandableAdapter.GetChildrenCount(g) - 1, convertView, parent);
            }
        }
        public void SetAdapter(IExpandableListAdapter adapter) { expandableAdapter = adapter; expanded.Clear(); }
        public bool ExpandGroup(int groupPos) { bool added = expanded.Add(groupPos); if (added) { expandableAdapter?.OnGroupExpanded(groupPos); GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPos)); } return added; }
        public bool ExpandGroup(int groupPos, bool animate) => ExpandGroup(groupPos);
        public bool CollapseGroup(int groupPos) { bool removed = expanded.Remove(groupPos); if (removed) { expandableAdapter?.OnGroupCollapsed(groupPos); GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(groupPos)); } return removed; }
        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);
        public void SetGroupIndicator(Android.Graphics.Drawables.Drawable groupIndicator) { }
        public void SetChildIndicator(Android.Graphics.Drawables.Drawable childIndicator) { }
        public void SetOnChildClickListener(IOnChildClickListener l) => childListener = l;
        public void SetOnGroupExpandListener(IOnGroupExpandListener l) => GroupExpand += (s, e) => l.OnGroupExpand(e.GroupPosition);
        public void SetOnGroupCollapseListener(IOnGroupCollapseListener l) => GroupCollapse += (s, e) => l.OnGroupCollapse(e.GroupPosition);
        public void SetChildDivider(Android.Graphics.Drawables.Drawable childDivider) { }
        public interface IOnGroupExpandListener : IJavaObject { void OnGroupExpand(int groupPosition); }
        public interface IOnGroupCollapseListener : IJavaObject { void OnGroupCollapse(int groupPosition); }
        public void SetOnGroupClickListener(IOnGroupClickListener l) => groupListener = l;
        IOnChildClickListener childListener;
        IOnGroupClickListener groupListener;
        internal void ClickGroup(int group)
        {
            var v = expandableAdapter.GetGroupView(group, IsGroupExpanded(group), null, this);
            var a = new GroupClickEventArgs(false, this, v, group, expandableAdapter.GetGroupId(group));
            GroupClick?.Invoke(this, a);
            if (a.Handled || (groupListener != null && groupListener.OnGroupClick(this, v, group, expandableAdapter.GetGroupId(group)))) return;
            if (IsGroupExpanded(group)) CollapseGroup(group); else ExpandGroup(group);
        }
        internal void ClickChild(int group, int child)
        {
            var v = expandableAdapter.GetChildView(group, child, child == expandableAdapter.GetChildrenCount(group) - 1, null, this);
            ChildClick?.Invoke(this, new ChildClickEventArgs(false, this, v, group, child, expandableAdapter.GetChildId(group, child)));
            childListener?.OnChildClick(this, v, group, child, expandableAdapter.GetChildId(group, child));
        }
        public interface IOnChildClickListener : IJavaObject { bool OnChildClick(ExpandableListView parent, View v, int groupPosition, int childPosition, long id); }
        public interface IOnGroupClickListener : IJavaObject { bool OnGroupClick(ExpandableListView parent, View v, int groupPosition, long id); }
        public class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public int ChildPosition { get; }
            public long Id { get; }
        }
        public class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public long Id { get; }
        }
        public class GroupExpandEventArgs : EventArgs { public GroupExpandEventArgs(int groupPosition) { GroupPosition = groupPosition; } public int GroupPosition { get; } }
        public class GroupCollapseEventArgs : EventArgs { public GroupCollapseEventArgs(int groupPosition) { GroupPosition = groupPosition; } public int GroupPosition { get; } }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        // Like Android, the selection shows at once and is reported after the next layout, once
        // for the last selection made; a spinner with items starts on its first item.
        int reported = InvalidPosition;
        void ScheduleReport() => Device.Post(() =>
        {
            if (selected == reported) return;
            reported = selected;
            FireSelected(selected);
        });
        internal override void OnAdapterSet()
        {
            selected = Adapter != null && Adapter.Count > 0 ? 0 : InvalidPosition;
            reported = InvalidPosition;
            ScheduleReport();
        }
        internal override void OnDataChanged()
        {
            if (Adapter == null || Adapter.Count == 0) selected = InvalidPosition;
            else if (selected >= Adapter.Count) selected = Adapter.Count - 1;
            else if (selected == InvalidPosition) selected = 0;
            ScheduleReport();
        }
        public override void SetSelection(int position)
        {
            selected = position;
            ScheduleReport();
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Prompt { get; set; }
        public void SetPromptId(int promptId) => Prompt = Context.GetString(promptId);
        public void SetPopupBackgroundResource(int resId) { }
        public int DropDownWidth { get; set; }
        public int DropDownVerticalOffset { get; set; }
        public void SetGravity(GravityFlags gravity) { }
        public override bool PerformClick() => true;
    }

    public class Gallery : AbsSpinner
    {
        public Gallery(Context context) : base(context) { }
        public Gallery(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
