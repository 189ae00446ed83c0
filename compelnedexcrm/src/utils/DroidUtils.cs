using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Android-side helpers of the app: messages on the current screen, opening screens, the photo
    /// folder, keyboard and focus, logging and device state. The screen used is
    /// Start.currentActivity, the activity in front.
    /// </summary>
    public static partial class DroidUtils
    {
        /// <summary>Set while a picker query runs, so no second picker window is built meanwhile.</summary>
        public static bool consultando = false;

        private const string PASTA_FOTOS = "Fotos";

        public static void LogCat(string mensagem, string tag)
        {
            Log.Debug(tag, mensagem ?? string.Empty);
        }

        public static void Loga(string mensagem)
        {
            Log.Info("_Pelnedex CRM", mensagem ?? string.Empty);
        }

        /// <summary>True in a debug build of the app.</summary>
        public static bool isDebug()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        /// <summary>Version of the synchronizer in use (1: socket sync, 2: new sync).</summary>
        public static int VersaoSync()
        {
            return DCUtils.VersaoSync();
        }

        public static void MostraMensagem(string mensagem)
        {
            MostraMensagem(mensagem, GravityFlags.Bottom);
        }

        /// <summary>The message at the place the data layer names (bottom, top or centre).</summary>
        public static void MostraMensagem(string mensagem, DCMessagePosition posicao)
        {
            MostraMensagem(mensagem, posicao == DCMessagePosition.TOP ? GravityFlags.Top
                                   : posicao == DCMessagePosition.CENTER ? GravityFlags.Center
                                   : GravityFlags.Bottom);
        }

        /// <summary>Shows the message as a long toast on the screen in front, at the given position.</summary>
        public static void MostraMensagem(string mensagem, GravityFlags posicao)
        {
            Activity activity = Start.currentActivity;
            Context context = (Context)activity ?? Start.AppContext;
            if (context == null)
            {
                Loga(mensagem);
                return;
            }

            Action mostra = () =>
            {
                var toast = Toast.MakeText(context, mensagem, ToastLength.Long);
                toast.SetGravity(posicao, 0, 0);
                toast.Show();
            };

            if (activity != null)
                activity.RunOnUiThread(mostra);
            else
                mostra();
        }

        /// <summary>
        /// Opens the screen from the one in front for a result under request code 0: the callers'
        /// OnActivityResult refresh their lists on that code when the child closes (it sets Ok).
        /// </summary>
        public static void AbreActivity(Intent intent)
        {
            Start.currentActivity.StartActivityForResult(intent, 0);
        }

        /// <summary>Opens the screen from the one in front with the options (no result expected).</summary>
        public static void AbreActivity(Intent intent, Bundle options)
        {
            Start.currentActivity.StartActivity(intent, options);
        }

        /// <summary>Opens the screen from the one in front; its result returns there under requestCode.</summary>
        public static void AbreActivity(Intent intent, int requestCode, Bundle options = null)
        {
            Start.currentActivity.StartActivityForResult(intent, requestCode, options);
        }

        /// <summary>Folder where the app keeps its photos, inside the app's files.</summary>
        public static string CaminhoDiretorioDeFotos()
        {
            Context context = Start.AppContext ?? Start.currentActivity;
            return new Java.IO.File(context.FilesDir, PASTA_FOTOS).AbsolutePath;
        }

        /// <summary>The photo folder, created when missing.</summary>
        public static Java.IO.File CriarDiretorioDeFotos()
        {
            var diretorio = new Java.IO.File(CaminhoDiretorioDeFotos());
            if (!diretorio.Exists())
                diretorio.Mkdirs();
            return diretorio;
        }

        /// <summary>Writes the bytes to the file, replacing what it held.</summary>
        public static void SalvarParaDisco(byte[] bytes, string caminho)
        {
            var pasta = System.IO.Path.GetDirectoryName(caminho);
            if (!string.IsNullOrEmpty(pasta))
                Directory.CreateDirectory(pasta);
            System.IO.File.WriteAllBytes(caminho, bytes);
        }

        /// <summary>Density-independent pixels to pixels of this screen.</summary>
        public static int ToPixels(float dp)
        {
            Context context = Start.AppContext ?? Start.currentActivity;
            return (int)(dp * context.Resources.DisplayMetrics.Density + 0.5f);
        }

        public static bool IsNetworkConnected(Context context)
        {
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var info = connectivityManager?.ActiveNetworkInfo;
            return info != null && info.IsConnected;
        }

        /// <summary>Hides the keyboard shown for the view.</summary>
        public static void EscondeTeclado(this Context context, View view)
        {
            if (view == null) return;
            var imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            imm?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>Hides the keyboard of the focused view of the activity.</summary>
        public static void EscondeTeclado(Activity activity)
        {
            EscondeTeclado(activity, activity.CurrentFocus);
        }

        /// <summary>Takes the focus off the focused view of the screen in front.</summary>
        public static void ClearFocus()
        {
            Start.currentActivity?.CurrentFocus?.ClearFocus();
        }

        /// <summary>
        /// Scales the image down so its larger side is at most tamanhoMaximo pixels, keeping its
        /// proportions, and gives it back as JPEG. A smaller image only gets re-encoded.
        /// </summary>
        public static byte[] ResizeImage(byte[] imagem, int tamanhoMaximo)
        {
            Bitmap original = BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
            if (original == null) return imagem;
            float escala = Math.Min(1f, (float)tamanhoMaximo / Math.Max(original.Width, original.Height));
            return Redimensiona(original, (int)(original.Width * escala), (int)(original.Height * escala));
        }

        public static Task<byte[]> ResizeImageAsync(byte[] imagem, int tamanhoMaximo)
        {
            return Task.Run(() => ResizeImage(imagem, tamanhoMaximo));
        }

        /// <summary>Scales the image to the given width, its height in proportion, as JPEG.</summary>
        public static byte[] ResizeWidthImage(byte[] imagem, int largura)
        {
            Bitmap original = BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
            if (original == null) return imagem;
            float escala = (float)largura / original.Width;
            return Redimensiona(original, largura, (int)(original.Height * escala));
        }

        private static byte[] Redimensiona(Bitmap original, int largura, int altura)
        {
            using (Bitmap redimensionada = Bitmap.CreateScaledBitmap(original, Math.Max(1, largura), Math.Max(1, altura), true))
            using (var stream = new MemoryStream())
            {
                redimensionada.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }
        }
    }
}
