// Stand-in for Mono.Android's Android.Graphics: colours, bitmaps kept as their size and pixels,
// drawables remembered by what they show (no drawing here).
using System;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(255, r, g, b) { }
        public Color(int a, int r, int g, int b) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public Color(byte r, byte g, byte b, byte a) : this((int)a, r, g, b) { }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static implicit operator int(Color c) => c.argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
        public static Color Argb(int a, int r, int g, int b) => new Color(a, r, g, b);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color ParseColor(string colorString) => new Color(Android.Host.ResourceTable.ParseColor(colorString));
        public static int GetAlphaComponent(int color) => (color >> 24) & 255;
        public static int GetRedComponent(int color) => (color >> 16) & 255;
        public static int GetGreenComponent(int color) => (color >> 8) & 255;
        public static int GetBlueComponent(int color) => color & 255;
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color Cyan => new Color(unchecked((int)0xFF00FFFF));
        public static Color Magenta => new Color(unchecked((int)0xFFFF00FF));
        public static Color DarkGreen => new Color(unchecked((int)0xFF006400));
        public static Color DarkRed => new Color(unchecked((int)0xFF8B0000));
        public static Color DarkBlue => new Color(unchecked((int)0xFF00008B));
        public static Color Purple => new Color(unchecked((int)0xFF800080));
        public static Color Brown => new Color(unchecked((int)0xFFA52A2A));
        public static Color DarkOrange => new Color(unchecked((int)0xFFFF8C00));
        public static Color LightGreen => new Color(unchecked((int)0xFF90EE90));
        public static Color LightBlue => new Color(unchecked((int)0xFFADD8E6));
        public static Color DarkGoldenrod => new Color(unchecked((int)0xFFB8860B));
        public static Color Gold => new Color(unchecked((int)0xFFFFD700));
        public static Color Silver => new Color(unchecked((int)0xFFC0C0C0));
        public static Color Pink => new Color(unchecked((int)0xFFFFC0CB));
        public static Color DarkSeaGreen => new Color(unchecked((int)0xFF8FBC8F));
        public static Color LightSkyBlue => new Color(unchecked((int)0xFF87CEFA));
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; private set; }
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface { Style = TypefaceStyle.Bold };
        public static Typeface Monospace { get; } = new Typeface();
        public static Typeface SansSerif { get; } = new Typeface();
        public static Typeface Serif { get; } = new Typeface();
        public bool IsBold => Style == TypefaceStyle.Bold || Style == TypefaceStyle.BoldItalic;
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style };
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface { Style = style };
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface();
        public static Typeface DefaultFromStyle(TypefaceStyle style) => new Typeface { Style = style };
    }

    public class Bitmap : Java.Lang.Object
    {
        public enum Config { Alpha8 = 1, Rgb565 = 3, Argb4444 = 4, Argb8888 = 5 }
        public enum CompressFormat { Jpeg = 0, Png = 1, Webp = 2 }
        internal byte[] Encoded;
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public bool IsRecycled { get; private set; }
        public bool HasAlpha => true;
        public Config GetConfig() => Config.Argb8888;
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        public static Bitmap CreateBitmap(Bitmap source) => new Bitmap(source.Width, source.Height) { Encoded = source.Encoded };
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => new Bitmap(width, height);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight) { Encoded = src.Encoded };
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var bytes = Encoded ?? BitmapFactory.BlankPng();
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }
        public void Recycle() => IsRecycled = true;
        public System.Threading.Tasks.Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => System.Threading.Tasks.Task.FromResult(Compress(format, quality, stream));
        public Bitmap Copy(Config config, bool isMutable) => CreateBitmap(this);
        public int GetPixel(int x, int y) => 0;
        public void SetPixel(int x, int y, int color) { }
        public void EraseColor(int c) { }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds;
            public int InSampleSize = 1;
            public int OutWidth;
            public int OutHeight;
            public Bitmap.Config InPreferredConfig;
            public bool InMutable;
            public bool InPurgeable;
            public string OutMimeType;
            public int InTargetDensity;
            public int InDensity;
            public bool InScaled;
        }

        internal static byte[] BlankPng() => Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        // Reads the size from PNG and JPEG headers; the pixels are kept as the encoded bytes.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null || length <= 0) return null;
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            var (w, h) = Size(bytes);
            if (w <= 0) return null;
            if (opts != null) { opts.OutWidth = w; opts.OutHeight = h; if (opts.InJustDecodeBounds) return null; w /= Math.Max(1, opts.InSampleSize); h /= Math.Max(1, opts.InSampleSize); }
            return new Bitmap(Math.Max(1, w), Math.Max(1, h)) { Encoded = bytes };
        }
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts) => File.Exists(pathName) ? DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length, opts) : null;
        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            var b = ms.ToArray();
            return DecodeByteArray(b, 0, b.Length, opts);
        }
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap(1, 1);
        public static System.Threading.Tasks.Task<Bitmap> DecodeFileAsync(string pathName) => System.Threading.Tasks.Task.Run(() => DecodeFile(pathName));
        public static System.Threading.Tasks.Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => System.Threading.Tasks.Task.Run(() => DecodeFile(pathName, opts));
        public static System.Threading.Tasks.Task<Bitmap> DecodeStreamAsync(Stream stream) => System.Threading.Tasks.Task.Run(() => DecodeStream(stream));
        public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length) => System.Threading.Tasks.Task.Run(() => DecodeByteArray(data, offset, length));
        public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options opts) => System.Threading.Tasks.Task.Run(() => DecodeByteArray(data, offset, length, opts));
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => new Bitmap(1, 1);

        static (int, int) Size(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    int marker = b[i + 1];
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    i += 2 + len;
                }
                return (1, 1);
            }
            return (0, 0);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap) { }
        public int Width => 0;
        public int Height => 0;
        public void DrawColor(Color color) { }
        public void DrawColor(Color color, PorterDuff.Mode mode) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawRect(Rect r, Paint paint) { }
        public void DrawRect(RectF r, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawOval(RectF oval, Paint paint) { }
        public void DrawPoint(float x, float y, Paint paint) { }
        public int Save() => 1;
        public void Restore() { }
        public void Rotate(float degrees) { }
        public void Rotate(float degrees, float px, float py) { }
        public void Translate(float dx, float dy) { }
        public void Scale(float sx, float sy) { }
        public bool ClipRect(Rect rect) => true;
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill = 0, Stroke = 1, FillAndStroke = 2 }
        public enum Align { Left = 0, Center = 1, Right = 2 }
        public enum Cap { Butt = 0, Round = 1, Square = 2 }
        public enum Join { Miter = 0, Round = 1, Bevel = 2 }
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }
        public Paint(Paint paint) { Color = paint.Color; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public bool AntiAlias { get; set; }
        public bool Dither { get; set; }
        public bool FilterBitmap { get; set; }
        public PaintFlags Flags { get; set; }
        public int Alpha { get; set; } = 255;
        public Typeface Typeface { get; set; }
        public Join StrokeJoin { get; set; }
        public Cap StrokeCap { get; set; }
        public void SetStyle(Style style) { }
        public void SetTextAlign(Align align) { }
        public void SetStrokeCap(Cap cap) { }
        public void SetStrokeJoin(Join join) { }
        public void SetARGB(int a, int r, int g, int b) => Color = new Color(a, r, g, b);
        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { }
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;
        public void GetTextBounds(string text, int start, int end, Rect bounds) { bounds.Set(0, 0, (int)MeasureText(text.Substring(start, end - start)), (int)TextSize); }
        public float Ascent() => -TextSize * 0.8f;
        public float Descent() => TextSize * 0.2f;
    }

    [Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

    public static class PorterDuff
    {
        public enum Mode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, DstOver = 4, SrcIn = 5, DstIn = 6, SrcOut = 7, DstOut = 8, SrcAtop = 9, DstAtop = 10, Xor = 11, Multiply = 13, Screen = 14, Add = 12, Overlay = 15 }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction { Cw = 0, Ccw = 1 }
        public void MoveTo(float x, float y) { }
        public void LineTo(float x, float y) { }
        public void QuadTo(float x1, float y1, float x2, float y2) { }
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) { }
        public void Close() { }
        public void Reset() { }
        public void AddRect(RectF rect, Direction dir) { }
        public void AddCircle(float x, float y, float radius, Direction dir) { }
        public bool IsEmpty => true;
    }

    public class Matrix : Java.Lang.Object
    {
        public bool PostRotate(float degrees) => true;
        public bool PostRotate(float degrees, float px, float py) => true;
        public bool PostScale(float sx, float sy) => true;
        public bool PostTranslate(float dx, float dy) => true;
        public bool PreScale(float sx, float sy) => true;
        public void SetRotate(float degrees) { }
        public void SetScale(float sx, float sy) { }
        public void Reset() { }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public int CenterX() => (Left + Right) / 2;
        public int CenterY() => (Top + Bottom) / 2;
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) / 2;
        public float CenterY() => (Top + Bottom) / 2;
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Point : Java.Lang.Object
    {
        public int X, Y;
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
    }

    public class PointF : Java.Lang.Object
    {
        public float X, Y;
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public void Set(float x, float y) { X = x; Y = y; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public Rect Bounds { get; set; } = new Rect();
        public int Alpha { get; set; } = 255;
        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void ClearColorFilter() { }
        public void SetTint(int tintColor) { }
        public void SetTintList(Android.Content.Res.ColorStateList tint) { }
        public Drawable Mutate() => this;
        public virtual void Draw(Canvas canvas) { }
        public void SetAlpha(int alpha) => Alpha = alpha;
        public Drawable.ConstantState GetConstantState() => new ConstantState(this);
        public Drawable Current => this;
        public class ConstantState : Java.Lang.Object { readonly Drawable d; internal ConstantState(Drawable d) { this.d = d; } public Drawable NewDrawable() => d; }
    }

    /// <summary>A drawable from the app's resources, known by its resource id.</summary>
    public class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int id) { Id = id; }
        public int Id { get; }
        public override string ToString() => Android.Host.Device.Resources.Name(Id);
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
        public override string ToString() => "bitmap";
    }

    public class GradientDrawable : Drawable
    {
        public enum Orientation { TopBottom = 0, BottomTop = 4, LeftRight = 6, RightLeft = 2 }
        public GradientDrawable() { }
        public GradientDrawable(Orientation orientation, int[] colors) { }
        public void SetColor(Color argb) => Color = argb;
        public void SetColor(int argb) => Color = new Color(argb);
        public Color Color { get; private set; }
        public void SetStroke(int width, Color color) { }
        public void SetStroke(int width, Color color, float dashWidth, float dashGap) { }
        public void SetCornerRadius(float radius) { }
        public void SetCornerRadii(float[] radii) { }
        public void SetShape(ShapeType shape) { }
        public void SetSize(int width, int height) { }
        public void SetGradientType(int type) { }
        public void SetGradientType(GradientType type) => SetGradientType((int)type);
        public void SetColors(int[] colors) { }
        public override string ToString() => Color.ToString();
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { }
        public Drawable FindDrawableByLayerId(int id) => null;
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }
}
