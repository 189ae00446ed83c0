using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.activities;
using Xamarin.Essentials;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>The kind of build of the app: the CRM, or the sales-force (AFV) edition.</summary>
        public enum TipoCompilacao
        {
            CRM,
            AFV
        }

        /// <summary>How a screen is opened: to insert a record, to edit one or only to show it.</summary>
        public enum EditMode
        {
            Insert,
            Edit,
            View
        }

        /// <summary>Request code of a file picked for import (the screens' OnActivityResult case 3).</summary>
        public const int REQUEST_SELECIONAR_ARQUIVO = 3;

        /// <summary>Request code of the permissions the app asks for at the main menu.</summary>
        public const int REQUEST_PERMISSOES = 100;

        /// <summary>The permissions the app works with: location, storage and camera.</summary>
        private static readonly string[] PERMISSOES = new[]
        {
            Manifest.Permission.AccessFineLocation,
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.Camera
        };

        /// <summary>The build kind, from the app's tipo_compilacao setting (CRM when it names no kind).</summary>
        public static TipoCompilacao GetTipoCompilacao(Context context)
        {
            int id = context.Resources.GetIdentifier("tipo_compilacao", "string", context.PackageName);
            string valor = id != 0 ? context.GetString(id) : null;
            return Enum.TryParse(valor, true, out TipoCompilacao tipo) ? tipo : TipoCompilacao.CRM;
        }

        /// <summary>String resource of the app's name (the edition's own name when the package has one).</summary>
        public static int GetApplicationName(string packageName)
        {
            var context = Application.Context;
            var edicao = packageName?.Substring(packageName.LastIndexOf('.') + 1);
            int id = context.Resources.GetIdentifier("app_name_" + edicao, "string", context.PackageName);
            return id != 0 ? id : Resource.String.app_name;
        }

        /// <summary>Drawable of the edition's icon for the action bar (the app's logo when the edition has none).</summary>
        public static int GetIconeDoTema(string packageName)
        {
            var context = Application.Context;
            var edicao = packageName?.Substring(packageName.LastIndexOf('.') + 1);
            int id = context.Resources.GetIdentifier("icone_" + edicao, "drawable", context.PackageName);
            return id != 0 ? id : Resource.Drawable.CrmInvertedLogo;
        }

        /// <summary>The "about" window: the app's name, its version and the device it runs on.</summary>
        public static void AbrePopupSobre(Activity activity = null)
        {
            activity = activity ?? Start.currentActivity;
            var texto = new StringBuilder();
            texto.AppendLine(activity.GetString(GetApplicationName(activity.PackageName)));
            texto.AppendLine(activity.GetString(Resource.String.versao_aplicativo) + ": " + VersaoAplicativo(activity));
            texto.AppendLine(activity.GetString(Resource.String.versaoSync) + ": " + VersaoSync());
            texto.Append(Build.Manufacturer + " " + Build.Model + " - Android " + Build.VERSION.Release);
            new AlertDialog.Builder(activity)
                .SetTitle(activity.GetString(Resource.String.sobre))
                .SetMessage(texto.ToString())
                .SetPositiveButton(activity.GetString(Resource.String.ok), (s, e) => { })
                .Show();
        }

        /// <summary>The device and app data the server keeps of a login, as JSON.</summary>
        public static string AndroidInfo(Context context)
        {
            var info = new Dictionary<string, object>
            {
                { "fabricante", Build.Manufacturer },
                { "modelo", Build.Model },
                { "versaoAndroid", Build.VERSION.Release },
                { "sdk", (int)Build.VERSION.SdkInt },
                { "versaoAplicativo", VersaoAplicativo(context) },
                { "pacote", context.PackageName }
            };
            return Newtonsoft.Json.JsonConvert.SerializeObject(info);
        }

        /// <summary>Asks for the permissions of the app that are not granted yet.</summary>
        public static void SolicitaPermissoes(Activity activity)
        {
            var faltando = PERMISSOES.Where(p => activity.CheckSelfPermission(p) != (int)Permission.Granted).ToArray();
            if (faltando.Length > 0)
                activity.RequestPermissions(faltando, REQUEST_PERMISSOES);
        }

        /// <summary>
        /// The answer to SolicitaPermissoes: a permission refused is told to the user, since the
        /// screens that need it will not work.
        /// </summary>
        public static void OnRequestPermissionsResult(Activity activity, int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode != REQUEST_PERMISSOES || permissions == null || grantResults == null)
                return;
            var negadas = permissions.Where((p, i) => i < grantResults.Length && grantResults[i] != Permission.Granted).ToList();
            if (negadas.Count > 0)
                MostraMensagem(activity.GetString(Resource.String.msg_permissao_negada) + "\n" + string.Join("\n", negadas));
        }

        /// <summary>Lets the screen in front follow the device's rotation again.</summary>
        public static void DesbloquearRotacao()
        {
            if (Start.currentActivity != null)
                Start.currentActivity.RequestedOrientation = ScreenOrientation.Unspecified;
        }

        /// <summary>The picture turned by the given degrees.</summary>
        public static Bitmap RotateBitmap(this Bitmap origem, float graus)
        {
            var matriz = new Matrix();
            matriz.PostRotate(graus);
            return Bitmap.CreateBitmap(origem, 0, 0, origem.Width, origem.Height, matriz, true);
        }

        /// <summary>The text without its accents (for addresses handed to the maps).</summary>
        public static string RemoveAccents(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;
            var normalizado = texto.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (var c in normalizado)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>The id a field's text carries (the first number in it); null when it has none.</summary>
        public static long? GetId(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return null;
            var numero = Regex.Match(texto, @"\d+");
            return numero.Success && long.TryParse(numero.Value, out long id) ? id : (long?)null;
        }

        /// <summary>
        /// The picture written to the photo folder under its id (kept there for the image screens);
        /// gives its path.
        /// </summary>
        public static string GetFile(byte[] imagem, long idImagem)
        {
            var caminho = System.IO.Path.Combine(CaminhoDiretorioDeFotos(), string.Format("IMG_{0}.jpg", idImagem));
            if (imagem != null && !File.Exists(caminho))
                SalvarParaDisco(imagem, caminho);
            return caminho;
        }

        /// <summary>The network adapters that are up, for the MAC addresses the login sends.</summary>
        public static List<NetworkInterface> GetAdaptadoresDeRedeAtivos()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToList();
        }

        /// <summary>The MAC address as hex pairs joined by the separator; empty for an adapter with none.</summary>
        public static string PhysicalAddressToString(PhysicalAddress endereco, char separador)
        {
            var bytes = endereco?.GetAddressBytes();
            if (bytes == null || bytes.Length == 0)
                return string.Empty;
            return string.Join(separador.ToString(), bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// The search key of a picker: the text as the pickers' lists compare it (trimmed, lower
        /// case, without accents).
        /// </summary>
        public static string getDataHash(string texto)
        {
            return RemoveAccents(texto ?? string.Empty).Trim().ToLowerInvariant();
        }

        /// <summary>Gives the list (inside a scrolling screen) the height asked for, so it shows every row.</summary>
        public static void ExpandListViewEscoamento(ListView listView, float altura)
        {
            if (listView == null)
                return;
            var parametros = listView.LayoutParameters ?? new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, (int)altura);
            parametros.Height = (int)altura;
            listView.LayoutParameters = parametros;
            listView.RequestLayout();
        }

        /// <summary>Opens the file picker for the screen in front to import a file.</summary>
        public static void SelecionarArquivo()
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);
            Start.currentActivity.StartActivityForResult(Intent.CreateChooser(intent, Start.currentActivity.GetString(Resource.String.selecionar_arquivo)), REQUEST_SELECIONAR_ARQUIVO);
        }

        /// <summary>A picture picked from the gallery; null when the user picks none.</summary>
        public static async Task<FileResult> PickPhotoAsync()
        {
            try
            {
                return await MediaPicker.PickPhotoAsync();
            }
            catch (FeatureNotSupportedException)
            {
                MostraMensagem(Start.currentActivity.GetString(Resource.String.msg_dispositivo_sem_galeria));
                return null;
            }
        }

        /// <summary>A picture taken with the camera; null when the user takes none.</summary>
        public static async Task<FileResult> TakePhotoFileResultAsync()
        {
            try
            {
                return await MediaPicker.CapturePhotoAsync();
            }
            catch (FeatureNotSupportedException)
            {
                MostraMensagem(Start.currentActivity.GetString(Resource.String.msg_dispositivo_sem_camera));
                return null;
            }
        }

        /// <summary>The picture copied into the app's photo folder (the file the screens keep); null for none.</summary>
        public static async Task<Java.IO.File> LoadCopyPhotoAsync(FileResult foto)
        {
            if (foto == null)
                return null;
            var diretorio = CriarDiretorioDeFotos();
            var destino = new Java.IO.File(diretorio, string.Format("IMG_{0:yyyyMMdd_HHmmssfff}{1}", DateTime.Now, System.IO.Path.GetExtension(foto.FileName)));
            using (var origem = await foto.OpenReadAsync())
            using (var arquivo = File.Create(destino.Path))
                await origem.CopyToAsync(arquivo);
            return destino;
        }

        /// <summary>The visit the screen was opened for (its "idAtendimento" extra); 0 when none.</summary>
        public static long RetornaIDAtendimento(Activity activity)
        {
            return activity.Intent?.GetLongExtra("idAtendimento", 0) ?? 0;
        }

        /// <summary>The partner the screen was opened for (its "idParceiro" extra); 0 when none.</summary>
        public static long RetornaIDParceiro(Activity activity, long idAtendimento)
        {
            return activity.Intent?.GetLongExtra("idParceiro", 0) ?? 0;
        }

        /// <summary>The season the screen was opened for (its "IDSafra" or "idSafra" extra); 0 when none.</summary>
        public static long RetornaIDSafra(Activity activity, long idAtendimento)
        {
            var intent = activity.Intent;
            if (intent == null)
                return 0;
            long idSafra = intent.GetLongExtra("IDSafra", 0);
            return idSafra != 0 ? idSafra : intent.GetLongExtra("idSafra", 0);
        }

        /// <summary>Shows the rows (and their fields) when visivel, hides them otherwise.</summary>
        public static void DefineVisibilidadeLinhasDaTabela(Android.Views.View linha, List<Android.Views.View> campos, bool visivel)
        {
            var estado = visivel ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            if (linha != null)
                linha.Visibility = estado;
            foreach (var campo in campos ?? new List<Android.Views.View>())
                if (campo != null)
                    campo.Visibility = estado;
        }
    }
}
