/*
 * Scales images to fit a square bound while keeping their aspect ratio. One method re-encodes an
 * Android bitmap as PNG bytes, and the other only sets the drawn size of an iTextSharp image.
 */
using Android.Graphics;
using System;
using System.IO;

using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils {
    public static class PDFImage {

        public static byte[] ResizeImageScale(byte[] image, float maxImageSize) {
            Bitmap imageScaled = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            // The smaller ratio makes the longer side equal the bound. For example, 800x400 with a
            // bound of 200 gives a scale of 0.25 and a 200x100 result. Smaller images are scaled
            // up.
            float scale = Math.Min(maxImageSize / imageScaled.Width, maxImageSize / imageScaled.Height);
            int newWidth = (int)Math.Round(scale * imageScaled.Width);
            int newHeigth = (int)Math.Round(scale * imageScaled.Height);

            Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(imageScaled, newWidth, newHeigth, true);
            MemoryStream stream = new MemoryStream();
            scaledBitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            return stream.ToArray();
        }

        public static iTextSharp.text.Image CreateImageFromBytea(byte[] ImageBytea, float MaxSize) {
            iTextSharp.text.Image Image = iTextSharp.text.Image.GetInstance(ImageBytea);
            float scale = Math.Min(MaxSize / Image.Width, MaxSize / Image.Height);
            int newWidth = (int)Math.Round(scale * Image.Width);
            int newHeigth = (int)Math.Round(scale * Image.Height);
            // Only the drawn size changes; the image data stays as decoded.
            Image.ScaleAbsolute(newWidth, newHeigth);
            return Image;
        }

    }
}
