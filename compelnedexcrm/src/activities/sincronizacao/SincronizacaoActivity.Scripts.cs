using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.dcerroscript;
using com.pelnedex.crm.domain.item;

namespace com.pelnedex.crm.activities.sincronizacao
{
    public partial class SincronizacaoActivity
    {
        /// <summary>Name of the file, in the sync's log folder, that lists the scripts that failed on the device.</summary>
        public const string ARQUIVO_SCRIPTS_COM_ERRO = "scripts_com_erro.log";

        /// <summary>
        /// Rebuilds the temporary product table (products with their price through the payment
        /// terms) when the device uses it and it is out of date, e.g. after the branch changed.
        /// The screen that asks (contexto) shows the progress; a failure is shown as a message.
        /// </summary>
        public void ProcessaTabelaTemporariaDeProdutos(Activity contexto)
        {
            int versaosync = Convert.ToInt16(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.VERSAO_SINCRONIZADOR)?.valor ?? "1");
            if (!DroidUtils.PermiteUsarTabelaTempProduto() || !ProdutoRepository.Instance.NecessitaMontarTempProdutos())
                return;

            var progresso = DroidUtils.CriaProgressBar(contexto, 1);
            progresso.SetText(contexto.GetString(Resource.String.v_aguarde_atualizando_produtos));
            progresso.Executar(contexto, () =>
            {
                try
                {
                    ProdutoRepository.Instance.montaTEMP_ProdutoComTabelaDePrecoViaCondicaoDePagamento(versaosync);
                    contexto.RunOnUiThread(() => { progresso.StepIt(1); progresso.Close(); });
                }
                catch (Exception exp)
                {
                    DCUtils.MostraMensagem(string.Empty, exp.Message);
                }
            });
        }

        /// <summary>
        /// After a sync: the scripts that failed on this device (DCERROSCRIPT) are written to the
        /// log folder the sync sends to the server, and the processing list says how many there
        /// are. Nothing is written when none failed.
        /// </summary>
        private Task VerificarScripts(string pastaLogs)
        {
            return Task.Run(() =>
            {
                try
                {
                    var erros = DCErroScriptRepository.Instance.findDCErroScript();
                    if (erros == null || erros.Count == 0)
                        return;

                    Directory.CreateDirectory(pastaLogs);
                    var texto = new StringBuilder();
                    foreach (var erro in erros)
                    {
                        texto.AppendLine(string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}", DateTime.Now, erro.idDCErroScript));
                        texto.AppendLine(erro.script);
                        texto.AppendLine(erro.erro);
                    }
                    File.AppendAllText(Path.Combine(pastaLogs, ARQUIVO_SCRIPTS_COM_ERRO), texto.ToString());

                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = string.Format(GetString(Resource.String.msg_scripts_com_erro), erros.Count), erro = true });
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex, "VerificarScripts");
                }
            });
        }
    }
}
