// Stand-in for Xamarin.Controls.SignaturePad: the pad keeps the strokes it is given or drawn by
// touch (a touch down starts a stroke at its point, later points extend it); its image is a bitmap
// of the pad's size (no drawing here).
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SignaturePad
{
    public class SignaturePadView : RelativeLayout
    {
        readonly List<PointF[]> strokes = new List<PointF[]>();
        public SignaturePadView(Context context) : base(context) { Build(context); }
        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs) { Build(context); }

        void Build(Context context)
        {
            BackgroundImageView = new ImageView(context);
            Caption = new TextView(context);
            SignaturePrompt = new TextView(context) { Text = "X" };
            ClearLabel = new TextView(context) { Text = "Clear" };
            ClearLabel.Click += (s, e) => Clear();
            AddView(BackgroundImageView);
            AddView(Caption);
            AddView(SignaturePrompt);
            AddView(ClearLabel);
        }

        public ImageView BackgroundImageView { get; private set; }
        public TextView Caption { get; private set; }
        public TextView SignaturePrompt { get; private set; }
        public TextView ClearLabel { get; private set; }
        public Color StrokeColor { get; set; } = Color.Black;
        public float StrokeWidth { get; set; } = 2f;
        public Color BackgroundColor { get; set; } = Color.White;
        public bool IsBlank => strokes.Count == 0;
        public PointF[] Points => strokes.SelectMany(s => s).ToArray();
        public PointF[][] Strokes => strokes.ToArray();

        public void LoadStrokes(PointF[][] loaded) { strokes.Clear(); strokes.AddRange(loaded); }
        public void Clear() => strokes.Clear();

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                strokes.Add(new[] { new PointF(e.GetX(), e.GetY()) });
            else if (strokes.Count > 0 && (e.Action == MotionEventActions.Move || e.Action == MotionEventActions.Up))
                strokes[strokes.Count - 1] = strokes[strokes.Count - 1].Append(new PointF(e.GetX(), e.GetY())).ToArray();
            return true;
        }

        public Bitmap GetImage(bool shouldCrop = true, bool keepAspectRatio = true) =>
            Bitmap.CreateBitmap(Width > 0 ? Width : 400, Height > 0 ? Height : 200, Bitmap.Config.Argb8888);
        public Bitmap GetImage(Color strokeColor, Color fillColor, bool shouldCrop = true, bool keepAspectRatio = true) => GetImage(shouldCrop, keepAspectRatio);
    }
}
