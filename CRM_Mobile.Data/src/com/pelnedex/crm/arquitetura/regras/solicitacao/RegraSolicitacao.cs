/*
 * Business rules for a request (solicitacao): saving it, checking whether it differs from its
 * stored copy, and deciding whether it can be closed or cancelled and whether its fields, feedback
 * or notes stay editable. Several methods read the shared static solicitacao property instead of a
 * parameter, so callers must set it first. A save runs the date validation, then AlterouRegistro,
 * and writes through SolicitacaoRepository only when a tracked field differs. When a check fails,
 * the code shows a message key through DCUtils.MostraMensagem and returns false, or passes false
 * to the callback in the close check.
 */
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.acaocorretivasolicitacao;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaofeedback;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.domain.solicitacao;
using static com.pelnedex.crm.utils.enuns.DCStatusSolicitacao;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.solicitacaonota;
using com.pelnedex.crm.arquitetura.repository.solicitacaoseguidor;
using com.pelnedex.crm.utils.enuns;
using static System.Convert;
using static System.DCExtension;
using com.pelnedex.crm.arquitetura.repository.solicitacao;


namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacao
    {
        static object awaItemQuestionarioSolicitacaoRepository;
        /// <summary>
        /// Current request shared by the static rules. AlterouRegistro,
        /// ExistemProdutosNaSolicitacaoAsync, ValidaEncerrarSolicitacao, ValidaCancelarSolicitacao
        /// and RegraSolicitacaoProduto.ExcluirSolicitacaoProduto all read it, so it must hold the
        /// request being edited before any of them is called.
        /// </summary>
        public static Solicitacao solicitacao { get; set; }
        public static SolicitacaoAnalise solicitacaoAnalise { get; set; }
        public static bool NovaSolicitacao { get; set; }

        /// <summary>
        /// Returns true both when the record was written and when nothing tracked had changed, so
        /// callers can't tell the two apart. False means validation failed, the repository refused
        /// the write, or an exception was raised.
        /// </summary>
        public static async Task<bool> SalvarSolicitacao(Solicitacao solicitacao, bool validarSolicitacao = true)
        {
            try
            {
                // The date rule runs on the shared static solicitacao, not on the parameter.
                // Passing validarSolicitacao as false skips it and goes straight to the change
                // check.
                if (validarSolicitacao && ValidarSolicitacao(RegraSolicitacao.solicitacao) == false)
                {
                    return false;
                }
                else
                {
                    // When AlterouRegistro finds no difference from the stored copy, the method
                    // skips the write and still reports success.
                    if (await AlterouRegistro() == false)
                    {
                        return true;
                    }
                    else
                    {
                        // Only this failure path shows a message here; the other false results
                        // either showed one in ValidarSolicitacao or only report the exception.
                        if (SolicitacaoRepository.Instance.Salvar(solicitacao) == false)
                        {
                            DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);
                            return false;
                        }
                        else
                        {
                            solicitacao = await SolicitacaoRepository.Instance.GetSolicitacaoAsync(solicitacao.IDSolicitacao);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
                // The exception is reported and false is returned, so callers can tell a failed
                // save from a successful one.
                DCUtils.EnviaInsights(ex, null, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The due date is compared with the creation date truncated to midnight, so a request
        /// created at 15:00 on a given day may still be due that same day (due 00:00 is not earlier
        /// than created-day 00:00), while any earlier day fails.
        /// </summary>
        static bool ValidarSolicitacao(Solicitacao solicitacao)
        {
            if (solicitacao.DataPrevistaConclusao < solicitacao.DataHoraCadastro.Date)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_DataPrevistaConclusaoNaoPodeSerMenorQueDataCadastroSolicitacao", DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Passes on the questionnaire lookup for the given request type unchanged; no message is
        /// shown here.
        /// </summary>
        public static bool ValidarQuestoes(long IdTipoSolicitacao)
        {
            return ItemQuestionarioSolicitacaoRepository.Instance.GetQuestionario(IdTipoSolicitacao);
        }

        /// <summary>
        /// Valida se a solicitacão possui produto na mesma
        /// </summary>
        /// <param name="exibirMensagem">Controla a exibição da mensagem</param>
        public static async Task<bool> ExistemProdutosNaSolicitacaoAsync(bool exibirMensagem = true)
        {
            // With no current request the result is false, and no message is shown even when
            // exibirMensagem is true.
            if (solicitacao == null)
                return false;

            int qtdeProdutos = await SolicitacaoProdutoRepository.Instance.GetQuantidadeProdutosNaSolicitacaoAsync(solicitacao.IDSolicitacao);

            if (qtdeProdutos == 0)
            {
                if (exibirMensagem)
                    DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_InformeOsProdutosDaSolicitacao", DCMessagePosition.CENTER);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reloads the stored copy by the shared request's ID and returns true at the first tracked
        /// field that differs. Fields not listed below, such as IDStatusSolicitacao, never count as
        /// a change.
        /// </summary>
        public static async Task<bool> AlterouRegistro()
        {
            Solicitacao solicitacaoBanco = await SolicitacaoRepository.Instance.GetSolicitacaoAsync(solicitacao.IDSolicitacao);

            // No stored copy means the request has not been saved yet, so it counts as changed and
            // will be written.
            if (solicitacaoBanco == null)
                return true;

            // Contato is compared with the != operator, while the other fields below use Equals.
            if (solicitacaoBanco.Contato != solicitacao.Contato)
                return true;

            if (solicitacaoBanco.IDSolicitacao.Equals(solicitacao.IDSolicitacao) == false)
                return true;

            // For text fields null is treated as empty, so a null stored value and an empty edited
            // value (or the other way round) are not a change.
            if ((solicitacaoBanco.Codigo ?? string.Empty).Equals(solicitacao.Codigo ?? string.Empty) == false)
                return true;

            if (solicitacaoBanco.IDFilial.Equals(solicitacao.IDFilial) == false)
                return true;

            if (solicitacaoBanco.Interna.Equals(solicitacao.Interna) == false)
                return true;

            if (solicitacaoBanco.IDLocal.Equals(solicitacao.IDLocal) == false)
                return true;

            if (solicitacaoBanco.IDTipoCriticidade.Equals(solicitacao.IDTipoCriticidade) == false)
                return true;

            if (solicitacaoBanco.IDAreaDeNegocio.Equals(solicitacao.IDAreaDeNegocio) == false)
                return true;

            if (solicitacaoBanco.IDTipoSolicitacao.Equals(solicitacao.IDTipoSolicitacao) == false)
                return true;

            if (solicitacaoBanco.IDSolicitacaoOrigem.Equals(solicitacao.IDSolicitacaoOrigem) == false)
                return true;

            if ((solicitacaoBanco.Descricao ?? string.Empty).Equals(solicitacao.Descricao ?? string.Empty) == false)
                return true;

            if (solicitacaoBanco.IDParceiro.Equals(solicitacao.IDParceiro) == false)
                return true;

            if ((solicitacaoBanco.PessoaReferida ?? string.Empty).Equals(solicitacao.PessoaReferida ?? string.Empty) == false)
                return true;

            if ((solicitacaoBanco.PecaMaquina ?? string.Empty).Equals(solicitacao.PecaMaquina ?? string.Empty) == false)
                return true;

            if (solicitacaoBanco.IDServico.Equals(solicitacao.IDServico) == false)
                return true;

            if (solicitacaoBanco.DataPrevistaConclusao.Equals(solicitacao.DataPrevistaConclusao) == false)
                return true;

            if (solicitacaoBanco.IDContato.Equals(solicitacao.IDContato) == false)
                return true;

            if (solicitacaoBanco.IdSolicitacaoNivelPriorizacao.Equals(solicitacao.IdSolicitacaoNivelPriorizacao) == false)
                return true;

            return false;
        }

        /// <summary>
        /// Valida o acionamento do botão encerrar solicitação
        /// </summary>
        public static async void ValidaEncerrarSolicitacao(Action<bool> callback)
        {
            // Valida se é salvo
            if (!ExisteSolicitacao(solicitacao?.IDSolicitacao))
            {
                // Each failed check shows its message, calls callback(false) once and returns.
                // callback(true) at the end runs only when every check has passed. Because the
                // method is async void, the callback is the only way a caller gets the result.
                DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_RegistroAindaNaoFoiSalvo", DCMessagePosition.CENTER);
                callback(false);
                return;
            }

            // Valida se não esta encerrada ou cancelada
            if (solicitacao.IDStatusSolicitacao == (int)DCStatusSolicitacao.Encerrada || solicitacao.IDStatusSolicitacao == (int)DCStatusSolicitacao.Cancelada)
            {
                // A cancelled request gets the "cannot close" line before its status. A closed one
                // is shown only its status.
                if (solicitacao.IDStatusSolicitacao == (int)DCStatusSolicitacao.Cancelada)
                {
                    DCUtils.MostraMensagem($"TRDZ_MSG_Solicitacao_NaoPodeEncerrarEstaSolicitacao {Environment.NewLine} TRDZ_MSG_CRM_Solicitacao {((DCStatusSolicitacao)solicitacao.IDStatusSolicitacao).GetAttribute<EnumStatusSolicitacao>().TagTraducao}", DCMessagePosition.CENTER);
                }
                else
                {
                    DCUtils.MostraMensagem($"TRDZ_MSG_CRM_Solicitacao {((DCStatusSolicitacao)solicitacao.IDStatusSolicitacao).GetAttribute<EnumStatusSolicitacao>().TagTraducao}", DCMessagePosition.CENTER);
                }

                callback(false);
                return;
            }
            // Valida se ja foi dado feedback
            if (await SolicitacaoFeedbackRepository.Instance.GetSolicitacaoFeedbackAsync(solicitacao.IDSolicitacao) == null)
            {
                DCUtils.MostraMensagem($"TRDZ_MSG_Solicitacao_NaoPodeEncerrarEstaSolicitacao {Environment.NewLine} TRDZ_MSG_Solicitacao_NecessarioInformarFeedback", DCMessagePosition.CENTER);
                callback(false);
                return;
            }

            // Valida se existe Acão Corretiva Cadastrada
            if (solicitacao.RequerAcaoCorretiva && !AcaoCorretivaSolicitacao.Instance.ExisteAcaoCorretivaSolicitacao(solicitacao.IDSolicitacao))
            {
                DCUtils.MostraMensagem($"TRDZ_MSG_Solicitacao_NaoPodeEncerrarEstaSolicitacao {Environment.NewLine} TRDZ_MSG_Solicitacao_NaoExisteAcaoCorretivaRelacionada", DCMessagePosition.CENTER);
                callback(false);
                return;
            }

            // Reached only when the request is saved, not closed or cancelled, has feedback, and
            // has a corrective action if RequerAcaoCorretiva requires one.
            callback(true);
        }

        /// <summary>
        /// Checks run in order: an unsaved request fails with a message, an already cancelled one
        /// passes silently, and any status other than Aberta fails.
        /// </summary>
        public static bool ValidaCancelarSolicitacao()
        {
            // Valida se é salvo
            if (!ExisteSolicitacao(solicitacao?.IDSolicitacao))
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_RegistroAindaNaoFoiSalvo", DCMessagePosition.CENTER);
                return false;
            }

            // Valida se esta cancelada
            if (solicitacao.IDStatusSolicitacao == (int)DCStatusSolicitacao.Cancelada)
                return true;

            // Valida se está em aberto
            if (solicitacao.IDStatusSolicitacao != (int)DCStatusSolicitacao.Aberta)
            {
                // Two separate messages are shown in turn: the refusal, then the current status
                // tag.
                DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_NaoPodeCancelarEstaSolicitacao", DCMessagePosition.CENTER);
                DCUtils.MostraMensagem($"TRDZ_MSG_CRM_Solicitacao {((DCStatusSolicitacao)solicitacao.IDStatusSolicitacao).GetAttribute<EnumStatusSolicitacao>().TagTraducao}", DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fields are locked for closed or cancelled requests and for any request where Seguidor is
        /// set. A null request is not locked.
        /// </summary>
        public static bool DeveBloquearEdicao(Solicitacao solicitacao)
        {
            if (solicitacao == null)
                return false;

            // The status is converted with Convert.ToInt32 so it can be matched against the enum's
            // integer values.
            switch (ToInt32(solicitacao.IDStatusSolicitacao))
            {
                case (int)DCStatusSolicitacao.Encerrada:
                case (int)DCStatusSolicitacao.Cancelada:
                    return true;
            }

            if (solicitacao.Seguidor)
                return true;

            return false;
        }

        /// <summary>
        /// Notes may be added only while a request is not closed or cancelled, matching the
        /// note editing lock.
        /// </summary>
        public static bool PodeAdicionarNota(Solicitacao solicitacao)
        {
            // A null request never accepts notes. Every status except Encerrada and Cancelada
            // does.
            if (solicitacao == null)
                return false;

            switch (ToInt32(solicitacao.IDStatusSolicitacao))
            {
                case (int)DCStatusSolicitacao.Encerrada:
                case (int)DCStatusSolicitacao.Cancelada:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Feedback is locked when the request already has feedback, when its status is neither
        /// Aberta nor EmAndamento, or when a follower's record has Feedback false. The request must
        /// not be null, because it is used without a check.
        /// </summary>
        public static async Task<bool> DeveBloquearEdicaoFeedbackAsync(Solicitacao solicitacao)
        {
            if (await SolicitacaoFeedbackRepository.Instance.ExisteSolicitacaoFeedbackNaSolicitacaoAsync(solicitacao.IDSolicitacao) == true)
            {
                return true;
            }

            if (solicitacao.IDStatusSolicitacao != (int)DCStatusSolicitacao.Aberta && solicitacao.IDStatusSolicitacao != (int)DCStatusSolicitacao.EmAndamento)
            {
                return true;
            }

            if (solicitacao.Seguidor == true)
            {
                // The follower record is looked up only by the request ID, and its Feedback flag
                // decides whether this user may edit.
                var seguidor = await SolicitacaoSeguidorRepository.Instance.GetSolicitacaoSeguidorPorUsuarioAsync(solicitacao.IDSolicitacao);

                if (seguidor.Feedback == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A closed or cancelled request locks every note, including a new one. Otherwise a null
        /// note, meaning a note not yet created, stays editable.
        /// </summary>
        public static bool DeveBloquearEdicaoNotas(Solicitacao solicitacao, SolicitacaoNota solicitacaoNota)
        {
            switch (ToInt32(solicitacao.IDStatusSolicitacao))
            {
                case (int)DCStatusSolicitacao.Encerrada:
                case (int)DCStatusSolicitacao.Cancelada:
                    return true;
            }

            if (solicitacaoNota == null)
                return false;

            // Only dates are compared, so a note created at 23:50 becomes locked from 00:00 the
            // next day by the app's current time.
            if (solicitacaoNota.DataHoraCadastro.Date != Contexto.Instance.DataHoraAtual.Date)
                return true;

            // Notes created by another user are locked even on the same day.
            if (solicitacaoNota.IDUsuarioCriador != MobileContext.Instance.getIdUsuario())
                return true;

            return false;
        }

        public static bool ExisteSolicitacao(long? IDSolicitacao)
        {
            // A null ID is mapped to -1, so both null and -1 return false without asking the
            // repository.
            if ((IDSolicitacao ?? -1) == -1)
                return false;

            if (SolicitacaoRepository.Instance.ExisteSolicitacao((long)IDSolicitacao) == true)
                return true;

            return false;
        }
    }
}
