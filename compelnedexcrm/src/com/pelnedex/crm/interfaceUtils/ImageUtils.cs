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
        /// <summary>Largest side, in pixels, of a picture reduced before it is stored.</summary>
        private const int LADO_MAXIMO = 1280;

        /// <summary>
        /// The picture as it is stored: turned by the degrees the user turned it on the screen and,
        /// when reduzir, brought down to LADO_MAXIMO pixels on its largest side (as JPEG). A null or
        /// empty picture comes back as it is.
        /// </summary>
        public static async Task<byte[]> ProcessaTratamentoImagemAsync(byte[] imagem, float grauRotacao, bool reduzir = false)
        {
            if (imagem == null || imagem.Length == 0)
                return imagem;
            var resultado = grauRotacao % 360 != 0 ? await Instance.RotateAsync(imagem, grauRotacao) : imagem;
            if (!reduzir)
                return resultado;
            var bitmap = await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(resultado, 0, resultado.Length);
            if (bitmap == null || Math.Max(bitmap.Width, bitmap.Height) <= LADO_MAXIMO)
                return resultado;
            float escala = (float)LADO_MAXIMO / Math.Max(bitmap.Width, bitmap.Height);
            var reduzida = Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, (int)(bitmap.Width * escala), (int)(bitmap.Height * escala), true);
            using (var stream = new MemoryStream())
            {
                await reduzida.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, stream);
                return stream.ToArray();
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
                stream.Position = 0;
                stream.SetLength(0);
                await rotateBitmap.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                stream.Position = 0;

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
                File.WriteAllBytes(path, stream.ToArray());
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
