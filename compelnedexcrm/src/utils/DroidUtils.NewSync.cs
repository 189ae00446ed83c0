using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dclogstate;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.configuradorsincronizacaotempomaximofilial;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        private const string PREFERENCIAS_SYNC = "newsync";
        private const string CHAVE_PROTOCOLO = "protocolo";

        /// <summary>The protocol ("http://" or "https://") the sync server last answered on; http by default.</summary>
        public static string TipoProtocoloNewSync()
        {
            return Application.Context.GetSharedPreferences(PREFERENCIAS_SYNC, FileCreationMode.Private).GetString(CHAVE_PROTOCOLO, "http://");
        }

        /// <summary>Keeps the protocol of the url as the one the sync server answers on.</summary>
        public static void SetTipoProtocoloNewSync(string url)
        {
            var protocolo = url != null && url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? "https://" : "http://";
            Application.Context.GetSharedPreferences(PREFERENCIAS_SYNC, FileCreationMode.Private).Edit().PutString(CHAVE_PROTOCOLO, protocolo).Commit();
        }

        /// <summary>
        /// The sync server's GraphQL address on the host and port: the last protocol it answered
        /// on is tried first, then the other one. Fails when neither answers.
        /// </summary>
        public static async Task<string> CheckReturnAccessUrlApi(string host, string porta)
        {
            var primeiro = TipoProtocoloNewSync();
            var segundo = primeiro == "https://" ? "http://" : "https://";
            Exception erro = null;
            using (var cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
            {
                foreach (var protocolo in new[] { primeiro, segundo })
                {
                    var url = $"{protocolo}{host}:{porta}/graphql";
                    try
                    {
                        await cliente.GetAsync(url);
                        return url;
                    }
                    catch (HttpRequestException ex)
                    {
                        erro = ex;
                    }
                }
            }
            throw erro;
        }

        /// <summary>The user's setting of logging the sync's messages (1 logs them); 0 when not set.</summary>
        public static int LogMessagesSync(long idUsuario)
        {
            var valor = ConfiguracaoRepository.Instance
                .GetConfiguracao(DCConfiguracao.LOGMESSAGESSNCY, idUsuario)?.valor;
            return int.TryParse(valor, out int log) ? log : 0;
        }

        /// <summary>Shows the keyboard for the focused field of the screen.</summary>
        public static void MostraTeclado(Activity activity)
        {
            var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            imm?.ShowSoftInput(activity.CurrentFocus, ShowFlags.Implicit);
        }

        /// <summary>The list grows to show all its rows (inside a scrolling screen).</summary>
        public static void SetListViewHeightBasedOnChildren(ListView listView) => ExpandListView(listView);

        public static void ExpandListViewAnimais(ListView listView) => ExpandListView(listView);

        public static void ExpandListViewDieta(this ListView listView) => ExpandListView(listView);

        public static void ExpandListViewEstoque(ListView listView) => ExpandListView(listView);

        public static void ExpandListViewPastagemManualDieta(ListView listView) => ExpandListView(listView);

        public static void ExpandListViewPlanoPastagem(ListView listView) => ExpandListView(listView);

        public static void ExpandListViewVistoria(ListView listView) => ExpandListView(listView);

        /// <summary>
        /// A full sync is due: the branch's longest time without syncing (minutes, as the other
        /// sync intervals) has passed since the last sync ended, or no sync has ended yet. False
        /// when the branch sets no such time.
        /// </summary>
        public static bool DeveSincronizarAgora()
        {
            var config = ConfiguradorSincronizacaoTempoMaximoFilialRepository.Instance.GetByIDFilial(MobileContext.Instance.getIdFilial());
            if (config == null || config.TempoSincronizacao <= 0)
                return false;
            DateTime? fim = DCLogStateRepository.Instance.findDataHoraFimUltimaSincronizacao();
            if (fim == null)
                return true;
            return (CRM.DAO.Contexto.Instance.DataHoraAtual - fim.Value).TotalMinutes >= config.TempoSincronizacao;
        }

        /// <summary>The new sync only sends the data when no full sync is due.</summary>
        public static bool EnviarDadosNewSync() => !DeveSincronizarAgora();

        /// <summary>A progress bar dialog of the given number of steps.</summary>
        public static BarraProgresso CriaProgressBar(Activity activity, int maximo) => new BarraProgresso(activity, maximo);
    }
}
