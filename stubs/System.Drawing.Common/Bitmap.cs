// Stand-in for System.Drawing.Bitmap: an image decoded from a stream (PNG, JPEG, ...) whose
// pixels are read one by one.
using System;
using System.IO;
using SkiaSharp;

namespace System.Drawing
{
    public class Bitmap : IDisposable
    {
        private readonly SKBitmap bitmap;

        /// <summary>
        /// Decodes the image; data that is no image throws ArgumentException, as the original does.
        /// </summary>
        public Bitmap(Stream stream)
        {
            bitmap = SKBitmap.Decode(stream) ?? throw new ArgumentException("Parameter is not valid.");
        }

        public int Width => bitmap.Width;

        public int Height => bitmap.Height;

        /// <summary>
        /// The colour of the pixel at column x, row y (not premultiplied).
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (x < 0 || x >= Width)
                throw new ArgumentOutOfRangeException(nameof(x));
            if (y < 0 || y >= Height)
                throw new ArgumentOutOfRangeException(nameof(y));
            var c = bitmap.GetPixel(x, y);
            return Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue);
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }
    }
}
