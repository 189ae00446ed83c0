// Stand-in for Android.Content.DialogButtonType (no Android runtime here): the dialog button ids.
namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}
