using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils
{
    /// <summary>How a screen opened by Intent.AbreActivity answers the one that opened it.</summary>
    public enum ReturnType
    {
        /// <summary>No answer: the screen is only started.</summary>
        None = -1
    }

    /// <summary>
    /// Short forms the screens use on texts, numbers and intents (string.ParseCurrency and
    /// Exception.EnviaInsights are CRM_Mobile.Data's, in System.DCExtension).
    /// </summary>
    public static class AppExtensions
    {
        /// <summary>
        /// The description of a value kept as text (a work shift's name as the table stores it):
        /// the text itself.
        /// </summary>
        public static string GetEnumDescription(this string valor)
        {
            return valor;
        }

        /// <summary>Shows the text as a message on the screen in front.</summary>
        public static void MostraMensagem(this string mensagem)
        {
            DroidUtils.MostraMensagem(mensagem);
        }

        /// <summary>Shows the text as a message at the given place of the screen.</summary>
        public static void MostraMensagem(this string mensagem, Android.Views.GravityFlags posicao)
        {
            DroidUtils.MostraMensagem(mensagem, posicao);
        }

        public static void MostraMensagem(this string mensagem, DCMessagePosition posicao)
        {
            DCUtils.MostraMensagem(mensagem, posicao);
        }

        /// <summary>The bytes of the file at the path (DroidUtils.PathToByte).</summary>
        public static byte[] PathToByte(this string caminho)
        {
            return DroidUtils.PathToByte(caminho);
        }

        /// <summary>The rich text (HTML) made ready for Html.FromHtml (HtmlUtils.RichHtmlParser).</summary>
        public static string RichHtmlParser(this string html)
        {
            return HtmlUtils.RichHtmlParser(html);
        }

        /// <summary>
        /// Writes the bytes as a file of that name in the device's Downloads folder; false when
        /// there is nothing to write or the file could not be written.
        /// </summary>
        public static bool SalvarEmDownloads(this string nomeArquivo, byte[] conteudo)
        {
            if (string.IsNullOrEmpty(nomeArquivo) || conteudo == null)
                return false;
            try
            {
                var pasta = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
                System.IO.Directory.CreateDirectory(pasta);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(pasta, System.IO.Path.GetFileName(nomeArquivo)), conteudo);
                return true;
            }
            catch (System.Exception ex)
            {
                DroidUtils.Loga(ex.Message);
                return false;
            }
        }

        /// <summary>Number of decimal places the value is written with.</summary>
        public static int GetNumeroCasasDecimais(this decimal valor)
        {
            return DCExtension.GetNumeroCasasDecimais(valor);
        }

        /// <summary>
        /// Text that came as UTF-8 bytes read one byte a character (ISO-8859-1) back as the text it
        /// was ("Ã§" becomes "ç"); text with no such bytes stays as it is.
        /// </summary>
        public static string ParseASCII_TO_UTF8(this string texto)
        {
            if (string.IsNullOrEmpty(texto) || texto.Any(c => c > 0xFF))
                return texto;
            var bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(texto);
            var decodificado = Encoding.UTF8.GetString(bytes);
            return decodificado.Contains('\uFFFD') ? texto : decodificado;
        }

        /// <summary>The text of the translation key (or of the text itself when it is no key).</summary>
        public static string Traduz(this string chave)
        {
            return DroidUtils.Traduz(chave);
        }

        /// <summary>The text with its first letter in upper case.</summary>
        public static string PrimeiraLetraMaiuscula(this string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;
            return char.ToUpper(texto[0]) + texto.Substring(1);
        }

        /// <summary>The text cut in lines of at most MaximoCaracteresLinha characters.</summary>
        public static IEnumerable<string> StringEmChunks(this string texto, int MaximoCaracteresLinha)
        {
            texto = texto ?? string.Empty;
            if (MaximoCaracteresLinha <= 0 || texto.Length <= MaximoCaracteresLinha)
            {
                yield return texto;
                yield break;
            }
            for (int i = 0; i < texto.Length; i += MaximoCaracteresLinha)
                yield return texto.Substring(i, Math.Min(MaximoCaracteresLinha, texto.Length - i));
        }

        /// <summary>Opens the intent's screen from the screen in front and waits for its answer under the request code.</summary>
        public static void AbreActivity(this Intent intent, int requestCode)
        {
            Start.currentActivity.StartActivityForResult(intent, requestCode);
        }

        /// <summary>Opens the intent's screen from the screen in front (ReturnType.None: no answer is awaited).</summary>
        public static void AbreActivity(this Intent intent, ReturnType tipo)
        {
            if (tipo == ReturnType.None)
                Start.currentActivity.StartActivity(intent);
            else
                Start.currentActivity.StartActivityForResult(intent, (int)tipo);
        }

        /// <summary>Runs the work for every item at once and ends when all have ended.</summary>
        public static Task ParallelForEachAsync<T>(this IEnumerable<T> itens, Func<T, Task> trabalho)
        {
            return Task.WhenAll(itens.Select(trabalho));
        }

        /// <summary>Runs the work for every item, at most maxParalelo at a time, and ends when all have ended.</summary>
        public static async Task ParallelForEachAsync<T>(this IEnumerable<T> itens, Func<T, Task> trabalho, int maxParalelo)
        {
            using (var vagas = new System.Threading.SemaphoreSlim(Math.Max(1, maxParalelo)))
            {
                await Task.WhenAll(itens.Select(async item =>
                {
                    await vagas.WaitAsync();
                    try
                    {
                        await trabalho(item);
                    }
                    finally
                    {
                        vagas.Release();
                    }
                }));
            }
        }
    }
}
