using Android.App;
using Android.Content;
using Android.Provider;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>Request code of a picture picked from the gallery (the screens' OnActivityResult case 1).</summary>
        public const int REQUEST_SELECIONAR_IMAGEM = 1;
        /// <summary>Request code of a picture taken with the camera (case 2).</summary>
        public const int REQUEST_CAPTURAR_IMAGEM = 2;

        /// <summary>Opens the gallery for the screen in front to pick a picture.</summary>
        public static void SelecionarImagem()
        {
            var intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            Start.currentActivity.StartActivityForResult(intent, REQUEST_SELECIONAR_IMAGEM);
        }

        /// <summary>
        /// Opens the camera to take a picture into a new file of the folder; file is where it is
        /// written.
        /// </summary>
        public static void CapturarImagem(Activity activity, Java.IO.File diretorio, out Java.IO.File file)
        {
            file = new Java.IO.File(diretorio, string.Format("IMG_{0:yyyyMMdd_HHmmss}.jpg", System.DateTime.Now));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file).ToString());
            activity.StartActivityForResult(intent, REQUEST_CAPTURAR_IMAGEM);
        }

        /// <summary>File path of a picked picture.</summary>
        public static string GetPathToImage(Android.Net.Uri uri)
        {
            return uri?.Path;
        }
    }
}
