using Android.Support.V4.Content;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.interfaceUtils
{
    public class ImageUtils : CRM.Regras.utils.IImageUtils
    {
        private static ImageUtils _ImageUtils { get; set; }
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static ImageUtils Instance
        {
            get
            {
                if (_ImageUtils == null)
                {
                    _ImageUtils = new ImageUtils();
                }
                return _ImageUtils;
            }
        }
        /// <summary>
        /// Writes the rotated PNG back into the same stream and returns that stream. Any failure
        /// after decoding returns null.
        /// </summary>
        public async Task<Stream> RotateAsync(Stream stream, float degress)
        {
            var bitmap = await Android.Graphics.BitmapFactory.DecodeStreamAsync(stream);
            try
            {
                var matrix = new Android.Graphics.Matrix();
                matrix.PostRotate(degress);
                // The result is the bounding box of the rotated image: 800x600 turned 90 degrees
                // gives 600x800. Passing true smooths the resampled pixels.
                var rotateBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

                // The output is always PNG whatever the input format. PNG is lossless, so the
                // quality value 100 has no effect.
                await rotateBitmap.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);

                return stream;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Rotação de imagem
        /// </summary>
        public async Task<byte[]> RotateAsync(byte[] bytes, float degress)
        {
            // Returns a new array; bytes is only read.
            var bitmap = await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(bytes, 0, bytes.Length);
            var matrix = new Android.Graphics.Matrix();
            matrix.PostRotate(degress);
            var rotateBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

            using (var stream = new MemoryStream())
            {
                await rotateBitmap.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Rotaciona a imagem que esta em path
        /// </summary>
        public async Task<string> RotateAsync(string path, float degress)
        {
            var bitmap = await Android.Graphics.BitmapFactory.DecodeFileAsync(path);
            var matrix = new Android.Graphics.Matrix();
            matrix.PostRotate(degress);
            var rotateBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

            using (var stream = new MemoryStream())
            {
                await rotateBitmap.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                await stream.CopyToAsync(stream);
                return path;
            }
        }

        /// <summary>
        /// Pega a largura e altura da imagem por caminho
        /// </summary>
        public async Task<(int Width, int Height)?> GetWidthHeightImage(string path)
        {
            var options = new Android.Graphics.BitmapFactory.Options();
            try
            {
                // Only the header is decoded, so no pixels are allocated and no bitmap is
                // returned. The sizes come back in options. Null is returned only when decoding
                // throws.
                options.InJustDecodeBounds = true;
                await Android.Graphics.BitmapFactory.DecodeFileAsync(path, options);
            }
            catch
            {
                return null;
            }

            return (options.OutWidth, options.OutHeight);
        }
    }
}
