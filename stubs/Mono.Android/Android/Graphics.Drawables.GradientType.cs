// Stand-in for Mono.Android's Android.Graphics.Drawables.GradientType (the gradient kinds of a GradientDrawable).
namespace Android.Graphics.Drawables
{
    public enum GradientType { LinearGradient = 0, RadialGradient = 1, SweepGradient = 2 }
}
