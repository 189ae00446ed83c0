using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Images kept as files and as bytes: reading them, turning them into bitmaps scaled down for
    /// display, and back into bytes.
    /// </summary>
    public static partial class DroidUtils
    {
        /// <summary>The file's bytes; null when there is no file at the path.</summary>
        public static byte[] PathToByte(string caminho)
        {
            if (string.IsNullOrEmpty(caminho) || !System.IO.File.Exists(caminho))
                return null;
            return System.IO.File.ReadAllBytes(caminho);
        }

        public static Task<byte[]> PathToByteAsync(string caminho)
        {
            return Task.Run(() => PathToByte(caminho));
        }

        /// <summary>The image file decoded at a reduced size that still covers width x height.</summary>
        public static Bitmap LoadAndResizeBitmap(string caminho, int width, int height)
        {
            return caminho.LoadAndResizeBitmap(width, height);
        }

        /// <summary>The image bytes decoded at a reduced size that still covers width x height.</summary>
        public static Bitmap LoadAndResizeBitmap(byte[] imagem, int width, int height)
        {
            if (imagem == null || imagem.Length == 0)
                return null;

            BitmapFactory.Options options = new BitmapFactory.Options { InPurgeable = true, InJustDecodeBounds = true };
            BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length, options);

            int inSampleSize = 1;
            if (options.OutHeight > height || options.OutWidth > width)
            {
                inSampleSize = options.OutWidth > options.OutHeight
                                   ? options.OutHeight / height
                                   : options.OutWidth / width;
            }

            options.InSampleSize = System.Math.Max(1, inSampleSize);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length, options);
        }

        public static Task<Bitmap> LoadAndResizeBitmapAsync(string caminho, int width, int height)
        {
            return Task.Run(() => LoadAndResizeBitmap(caminho, width, height));
        }

        public static Task<Bitmap> LoadAndResizeBitmapAsync(byte[] imagem, int width, int height)
        {
            return Task.Run(() => LoadAndResizeBitmap(imagem, width, height));
        }

        /// <summary>The bitmap as PNG bytes.</summary>
        public static byte[] BitmapToByteArray(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }

        public static Bitmap ByteArrayToBitmap(byte[] imagem)
        {
            if (imagem == null || imagem.Length == 0)
                return null;
            return BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
        }

        /// <summary>True when the device has a camera to take photos with.</summary>
        public static bool DispositivoTiraFotos()
        {
            var context = Start.AppContext ?? Start.currentActivity;
            return context.PackageManager.HasSystemFeature("android.hardware.camera.any");
        }
    }
}
