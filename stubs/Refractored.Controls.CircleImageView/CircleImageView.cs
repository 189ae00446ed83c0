// Stand-in for Refractored.Controls.CircleImageView: an ImageView (the round crop is not drawn here).
namespace Refractored.Controls
{
    public class CircleImageView : Android.Widget.ImageView
    {
        public CircleImageView(Android.Content.Context context) : base(context) { }
        public CircleImageView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int BorderWidth { get; set; }
        public Android.Graphics.Color BorderColor { get; set; }
        public bool BorderOverlay { get; set; }
        public Android.Graphics.Color FillColor { get; set; }
    }
}
