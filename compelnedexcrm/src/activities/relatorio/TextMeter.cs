using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using SkiaSharp;

namespace com.pelnedex.crm.activities.relatorio
{
    /// <summary>
    /// Measures text on screen by laying out an off-screen Android TextView, so the result matches
    /// how a real label would wrap the same text.
    /// </summary>
    public static class TextMeter
    {
        /// <summary>
        /// Measures the size of the text.
        /// </summary>
        /// <returns>The text size.</returns>
        /// <param name="text">Text.</param>
        /// <param name="width">Desired width.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="fontName">Font name.</param>
        public static System.Drawing.Size MeasureTextSize(string text, double width, 
                                                          double fontSize, string fontName = null)
        {
            return TextMeterImplementation.MeasureTextSize(text, width, fontSize, fontName);
        }

        public static class TextMeterImplementation
        {
            /// <summary>
            /// Cached for the most recently named font; a call with a different font name
            /// replaces it.
            /// </summary>
            private static Typeface textTypeface;
            private static string textTypefaceName;

            /// <summary>
            /// Measures the size of the text.
            /// </summary>
            /// <returns>The text size.</returns>
            /// <param name="text">Text.</param>
            /// <param name="width">Desired width.</param>
            /// <param name="fontSize">Font size.</param>
            /// <param name="fontName">Font name.</param>
            public static System.Drawing.Size MeasureTextSize(string text, double width, 
                                                              double fontSize, string fontName = null)
            {
                // A new TextView per call, built on the application context so it works without an
                // activity.
                TextView label = new TextView(Android.App.Application.Context);
                label.Typeface = GetTypeface(fontName);
                label.SetText(text, TextView.BufferType.Normal);
                // Size is in raw pixels, not scaled units, so callers must pass a pixel value.
                label.SetTextSize(Android.Util.ComplexUnitType.Px, (float)fontSize);

                // AtMost lets short text report its own width while long text wraps at the given
                // width; the width is truncated to whole pixels.
                int measureSpecWidth = View.MeasureSpec.MakeMeasureSpec((int)width, 
                                                                        MeasureSpecMode.AtMost);

                // Unspecified height lets the view grow to fit every wrapped line.
                int measureSpecHeight = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                label.Measure(measureSpecWidth, measureSpecHeight);
                // The height gets twice the font size added as padding; for example, fontSize 14
                // adds 28 pixels to the measured height.
                return new System.Drawing.Size(label.MeasuredWidth, label.MeasuredHeight + (int)(fontSize * 2));
            }

            private static Typeface GetTypeface(string fontName)
            {
                // A null font name always uses the system default and never touches the cache.
                if (fontName is null)
                    return Typeface.Default;
                if (textTypeface is null || textTypefaceName != fontName)
                {
                    textTypeface = Typeface.Create(fontName, TypefaceStyle.Normal);
                    textTypefaceName = fontName;
                }
                return textTypeface;
            }
        }
    }
}
