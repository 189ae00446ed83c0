using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using System.Linq;
using System.Threading.Tasks;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity
    {
        /// <summary>
        /// Saves the visit held in RegraAtendimento.atendimento with its services, images and
        /// plans. Before saving it may hand over to a dialog (new opportunity funnel, pending
        /// schedules, closing checks); the dialog then continues the save itself and this call
        /// returns false. An early save (salvandoAntecipado) keeps the screen open and runs the
        /// pending after-save action; a normal save closes the screen.
        /// </summary>
        private async Task<bool> SalvarOuAtualizar(bool salvandoAntecipado = false, bool verificarAgendasPendentes = true, bool VerificarAlertaAgenda = true, bool verificaAlertaOportunidade = true)
        {
            var atendimento = RegraAtendimento.atendimento;

            if (!salvandoAntecipado && verificaAlertaOportunidade && atendimento.listServicoAtendimento != null
                && atendimento.listServicoAtendimento.Any(x => x.HabilitarMsgNovaOportunidade && !x.excluido))
            {
                await VerificaSeChamaCadastroOportunidade(salvandoAntecipado, verificaAlertaOportunidade, IsExibirAlertaAgenda_AtendimentoEOportunidade, VerificarAlertaAgenda, verificarAgendasPendentes);

                // A chosen funnel saved the visit already (the saved services leave the working
                // list), and the opportunity screen is open.
                if (RegraAtendimento.atendimento.listServicoAtendimento == null)
                    return true;
            }

            if (!salvandoAntecipado && verificarAgendasPendentes && !atendimento.idAgenda.HasValue && parceiroSelecionado != null)
            {
                // The schedule dialogs go on through ValidaMensagemNovaAgenda, which saves again
                // with the checks off.
                var agenda = RealizaVerificacaoMensagemAgenda(salvandoAntecipado);
                if (!agenda.Item1)
                    return false;
            }

            DCStatics.NovoAtendimento = atendimento.novo;

            if (atendimento.dataFim.HasValue)
            {
                if (!await FinalizaAtendimento(salvandoAntecipado, verificaAlertaOportunidade, VerificarAlertaAgenda, verificarAgendasPendentes))
                    return false;
            }

            var resultado = RegraAtendimento.SalvarOuAtualizar(atendimento);
            if (!resultado.Item1)
            {
                if (!string.IsNullOrEmpty(resultado.Item2))
                    DCUtils.MostraMensagem("", resultado.Item2);
                return false;
            }

            idAtendimento = atendimento.idAtendimento;
            bool salvouServicos = atendimento.listServicoAtendimento != null && atendimento.listServicoAtendimento.Count > 0;

            ReferenciaImagens();
            resultado = RegraAtendimento.SalvarOuAtualizarDependentes();
            if (!resultado.Item1)
            {
                if (!string.IsNullOrEmpty(resultado.Item2))
                    DCUtils.MostraMensagem("", resultado.Item2);
                return false;
            }

            dataInicioAnterior = atendimento.dataInicio;

            if (salvandoAntecipado)
            {
                RegraAtendimento.acaoAExecutarAposSalvarAntecipado?.Invoke();
                RegraAtendimento.acaoAExecutarAposSalvarAntecipado = null;
                return true;
            }

            if (salvouServicos)
            {
                await GerarPDFRTREEnviarEmail();

                // A pending service questionnaire takes over: its dialog saves again and opens the
                // questionnaire, so the screen is not closed here.
                if (await VerificaStatusQuestionarioGeralServico() == "OK")
                    return true;
            }

            EnviarAutomatico();
            FecharTela(salvandoAntecipado);
            return true;
        }
    }
}
