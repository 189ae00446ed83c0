/*
 * Fetches a report as a PDF from a configured web service and opens it in a viewer.
 * ServiceRelatorio builds a form-encoded POST body from the given parameters plus the report type,
 * reads the endpoint URL from stored configuration and posts the body over HttpURLConnection. A
 * response whose content type is application/pdf goes to fn_GerarArquivoPDF, which writes it to
 * the target path and starts a viewing activity. Any other response goes to
 * fn_GerarMensagemDeErro, which shows the body as a message. The target path and calling activity
 * live in static fields set at the start of each call, so overlapping calls share them.
 */
using Java.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using Java.IO;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using Xamarin.Essentials;
using Android.Content;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.utils
{
    public static class RelatorioOnlineService
    {
        /// <summary>
        /// Folder under the app data directory where every report PDF is written;
        /// fn_GerarArquivoPDF creates it on demand before writing.
        /// </summary>
        private static Java.IO.File diretorio = new Java.IO.File(Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
        private static string sFile = string.Empty;
        private static CRMActivity activity = null;

        /// <summary>
        /// An async void with no awaits: it runs synchronously on the caller's thread and reports
        /// every outcome through DCUtils.MostraMensagem instead of returning or throwing. Failures
        /// are split into an invalid URL, no connection, and anything else.
        /// </summary>
        public static async void ServiceRelatorio(string NomeDoArquivo, Dictionary<string, string> PostParams, CRMActivity Activity, TipoRelatorioOnlineService TipoRelatorio)
        {
            activity = Activity;

            try
            {
                sFile = Path.Combine(diretorio.AbsolutePath, NomeDoArquivo + ".pdf");

                string RelatorioUrlParam = string.Empty;
                string PostParamsString = string.Empty;

                foreach (var item in PostParams)
                {
                    // Each pair is appended with a leading "&", and keys and values go in as
                    // given, e.g. {a:1, b:2} gives "&a=1&b=2".
                    PostParamsString = PostParamsString + "&" + item.Key + "=" + item.Value;
                }

                // Drops the leading "&", giving "a=1&b=2". With an empty dictionary the string is
                // empty, Substring(1, -1) throws, and the generic catch shows its message.
                PostParamsString = PostParamsString.Substring(1, PostParamsString.Length - 1);
                // The enum goes as its integer value, e.g. "a=1&b=2&TipoRelatorio=3".
                PostParamsString += string.Format("&TipoRelatorio={0}", (int)TipoRelatorio);

                var configuracoesBO = new CRM.Regras.regras.ConfiguracoesBO();
                Configuracao confiURLRelatorioOnlineService = configuracoesBO.GetConfiguracao(DCConfiguracao.URL_WEBSERVICE_RELATORIOONLINE);

                // A missing configuration leaves the URL empty, which fails the check below and
                // shows the invalid-URL message.
                RelatorioUrlParam = confiURLRelatorioOnlineService == null ? RelatorioUrlParam : confiURLRelatorioOnlineService.Valor;

                if (!Uri.IsWellFormedUriString(RelatorioUrlParam, UriKind.Absolute))
                    throw new System.UriFormatException();


                Java.Net.URL url = new Java.Net.URL(RelatorioUrlParam);
                Java.Net.HttpURLConnection http = (Java.Net.HttpURLConnection)url.OpenConnection();

                http.RequestMethod = "POST";
                http.SetRequestProperty("User-Agent", "Integrador CRM (Pelnedex Software Ltda.)");
                http.SetRequestProperty("Content-Type", "application/x-www-form-urlencoded");

                http.DoOutput = true;
                // The declared length is the UTF-8 byte count of the body, and it must equal the
                // number of bytes the writer below actually sends.
                http.SetFixedLengthStreamingMode(Encoding.UTF8.GetBytes(PostParamsString).Length);

                PrintWriter printWriter = new PrintWriter(http.OutputStream);
                printWriter.Print(PostParamsString);
                // Closing the writer flushes the body and completes the request, so the response
                // code can be read next.
                printWriter.Close();

                int responseCode = (int)http.ResponseCode;

                // A non-200 code is only shown. Processing continues, and the content type still
                // decides which branch runs.
                if (responseCode != 200)
                    DCUtils.MostraMensagem("/!\\ ouch! ResponseCode " + responseCode, DCMessagePosition.Bottom);

                // The comparison is exact, so a content type carrying parameters after
                // "application/pdf" takes the error branch.
                if (("application/pdf").Equals(http.ContentType))
                {
                    fn_GerarArquivoPDF(http);
                }
                else
                {
                    fn_GerarMensagemDeErro(http);
                    return;
                }

            }
            catch (System.UriFormatException uriFormatEx)
            {
                DCUtils.MostraMensagem(Resource.String.msg_ServicoRelatorioOnlineURLInvalida, DCMessagePosition.Bottom);
            }
            catch (Java.Net.ConnectException)
            {
                DCUtils.MostraMensagem(Resource.String.msg_ServicoRelatorioOnlineSemConexao, DCMessagePosition.Bottom);
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("Exception Message: " + ex.Message, DCMessagePosition.Bottom);
            }

        }

        /// <summary>
        /// Reads the whole response body line by line, joins it with "\n" and shows it after a
        /// caption. Nothing is caught here, so read errors reach the catch blocks in
        /// ServiceRelatorio.
        /// </summary>
        private static void fn_GerarMensagemDeErro(Java.Net.HttpURLConnection conn)
        {
            BufferedReader reader = null;
            string line;
            Java.Lang.StringBuilder stringBuilder = new Java.Lang.StringBuilder();

            reader = new BufferedReader(new InputStreamReader(conn.InputStream));

            while ((line = reader.ReadLine()) != null)
            {
                stringBuilder.Append(line);
                stringBuilder.Append("\n");
            }

            DCUtils.MostraMensagem("Retorno do Web Service: \n" + stringBuilder.ToString(), DCMessagePosition.Bottom);
        }

        /// <summary>
        /// Buffers the whole response in memory and writes it over sFile. It then asks the activity
        /// for a PDF intent and starts it. Only a failure to start a viewer is caught here and
        /// shown as a no-viewer message. Write and read errors reach ServiceRelatorio.
        /// </summary>
        private static void fn_GerarArquivoPDF(Java.Net.HttpURLConnection conn)
        {
            if (!diretorio.Exists())
                diretorio.Mkdirs();

            byte[] data;

            using (MemoryStream ms = new MemoryStream())
            {
                conn.InputStream.CopyTo(ms);
                data = ms.ToArray();
            }

            System.IO.File.WriteAllBytes(sFile, data);

            try
            {
                activity.StartActivity(activity.GetIntentPDF(sFile));
            }
            catch (Exception err)
            {
                DCUtils.MostraMensagem(string.Empty, "Nenhuma aplicação disponível para visualizar PDF", DCMessagePosition.Bottom);
            }
        }

    }
}
