/*
 * Finishes a service record (atendimento) on its edit screen. It also closes the screen early when
 * the logged-in profile may not edit an existing record. FinalizaAtendimento runs its checks in a
 * fixed order: the configuration must allow finishing, the objectives must be informed, there must
 * be no pending schedules, and the schedule alert and product/involved-party confirmations must
 * pass. The first failed check shows a message and makes it return false. Only when every check
 * passes does it build a separator-joined parameter string and await the post-actions service for
 * the finish event. Both methods read and write static DCStatics fields, such as telaParaAbrir and
 * NovoAtendimento.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.adapters.produto;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Integracao;
using CRM.Regras.regras;
using Java.Lang;
using Newtonsoft.Json;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM.Entidades.entidades;
using CRM.Entidades;
using Xamarin.Essentials;
using static Android.Views.ViewGroup;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {

        /// <summary>
        /// Being async void, callers cannot await it. The check applies only to an existing record
        /// (idAtendimento &gt; 0) whose profile has permiterEdicaoAtendimento equal to 0: the
        /// read-only ficha is opened first, then this screen is left. A null profile skips the
        /// check entirely.
        /// </summary>
        async void verificaPerfilNaoPermiteEdicao()
        {
            DCPerfil perfil = new UsuarioLogadoRepository().GetUsuarioLogado().perfil;
            if (perfil != null && perfil.permiterEdicaoAtendimento == 0 && idAtendimento > 0)
            {
                await OpenFichaAtendimento();
                // telaParaAbrir is swapped to "LISTA_ATENDIMENTOS" only around the Finish or
                // OnBackPressed call and restored afterwards, so whatever value was set before
                // survives.
                var tela = DCStatics.telaParaAbrir;
                DCStatics.telaParaAbrir = "LISTA_ATENDIMENTOS";
                // When the caller passed the TELA_NAO_POSSIVEL_EDICAO extra, the activity is
                // finished directly; otherwise the normal back navigation runs.
                if (Intent.GetStringExtra("TELA_NAO_POSSIVEL_EDICAO") != null)

                    Finish();
                else
                    OnBackPressed();
                DCStatics.telaParaAbrir = tela;
            }

        }

        /// <summary>
        /// Returns false as soon as any check fails; true means the finish event was processed.
        /// Because of the early return on salvandoAntecipado, the SalvaAntecipado value sent to the
        /// post-actions service below is always false.
        /// </summary>
        async Task<bool> FinalizaAtendimento(bool salvandoAntecipado, bool verificaAlertaOportunidade, bool VerificarAlertaAgenda, bool verificarAgendasPendentes)
        {

            if (salvandoAntecipado)
                return true;

            // A rule value of nenhumValor means the service type only allows registering, never
            // finishing.
            if (regraConfiguracaoPermiteFinalizarAndamento() == DCUtils.nenhumValor)
            {
                DCUtils.MostraMensagem(Resource.String.TituloAtencao, "Não permite finalizar atendimento, o tipo de atendimento utilizado permite somente registro.", DCMessagePosition.Bottom);
                return false;
            }

            var atendimentoBO = new AtendimentoBO();
            // A false result means the objective has not been informed. resultado is reused by the
            // product checks and is what the method finally returns.
            bool resultado = atendimentoBO.LiberaParaFinalizar(idAtendimento);
            if (!resultado)
            {
                DCUtils.MostraMensagem(Resource.String.TituloAtencao, Resource.String.informe_objetivo_atendimeto, DCMessagePosition.Bottom);
            }
            else
            {

                // The default (false, null) skips the pending-schedule block unless
                // verificarAgendasPendentes asks for the offline lookup.
                var validarAntecipado = new Tuple<bool, string>(false, null);
                if (verificarAgendasPendentes)
                    validarAntecipado = await OfflineBO.Instance.consultaAntecipadoExigeAgenda;
                if (validarAntecipado.Item1)
                {
                    // An empty message from the lookup is replaced by the generic
                    // pending-activities text.
                    if (string.IsNullOrEmpty(validarAntecipado.Item2))
                        validarAntecipado = new Tuple<bool, string>(validarAntecipado.Item1, GetString(Resource.String.msgHaAtividadesPendentes));

                    // One button opens the pending schedules and the other only dismisses the
                    // dialog; either way the finish is aborted by the return below.
                    DCMensagem.Confirm(this, Resource.String.TituloAtencao, validarAntecipado.Item2,
                        (message) =>
                        {
                            new AgendaAlertaHelper().ShowAgendasPendentes();
                        },
                        ((dialog, which) =>
                        {
                            dialog.Dismiss();
                        })
                        , Resource.String.fechar_new, Resource.String.atendimento_agendas);

                    return false;
                }


                if (VerificarAlertaAgenda)
                {
                    // The schedule alert and product checks run only for records that already
                    // exist, not for a new one.
                    if (!DCStatics.NovoAtendimento)
                    {
                        #region validação de agendas para acesso ao setor de seguro.
                        // When the alert helper returns true, the whole product/involved-party
                        // block is skipped and the finish proceeds.
                        if (!await new AgendaAlertaHelper().ImprimirAlertaAgendadoNoFechamento(idAtendimento))
                        {

                            var produtoatendimentobo = new CRM.Regras.regras.ProdutoAtendimentoBO();

                            // With no product selected, the product check runs whatever tab is
                            // showing; with a product, it runs only while tab 1 is current.
                            if (idProduto == 0)
                            {
                                resultado = produtoatendimentobo.LiberaParaFinalizar(idAtendimento);
                                if (!resultado)
                                {
                                    if (UsuarioLogadoHelper.Instance.GetUsuarioLogado() != null)
                                    {

                                        // Profiles whose activity origin is OnePage must finish
                                        // there, so the finish is blocked here before the
                                        // involved-party checks.
                                        if (UsuarioLogadoHelper.Instance.GetUsuarioLogado().perfil.OrigemAtividade == DCOrigemAtividade.AtividadeOnePage)
                                        {
                                            DCUtils.MostraMensagem(Resource.String.TituloAtencao, "Envolvidos não foram confirmados, finalize o atendimento na ONE PAGE.", DCMessagePosition.Top);
                                            return false;
                                        }
                                    }

                                    #region Valida Envolvidos
                                    // VerificarConfirmacaoEnvolvidos gets true only when the rule
                                    // equals UtilizaAtividade.Sim, and false otherwise; a false
                                    // result aborts.
                                    if (regraUtilizaAtividade().ToString() == null)
                                    {
                                        if (!VerificarConfirmacaoEnvolvidos(false))
                                            return false;
                                    }
                                    else
                                    {
                                        if (regraUtilizaAtividade().ToString() == UtilizaAtividade.Sim.ToString())
                                        {
                                            if (!VerificarConfirmacaoEnvolvidos(true))
                                                return false;
                                        }
                                        else
                                        {
                                            if (!VerificarConfirmacaoEnvolvidos(false))
                                                return false;
                                        }
                                    }

                                    // Even after the involved parties are confirmed, the blocked
                                    // product still stops the finish, and the user is moved to tab
                                    // 1 to deal with it.
                                    DCUtils.MostraMensagem(Resource.String.TituloAtencao, Resource.String.atendimento_webblocada_produto, DCMessagePosition.Top);
                                    tabAtendimento.CurrentItem = 1;
                                    return false;
                                    #endregion
                                }

                            }
                            else
                            {
                                if (tabAtendimento.CurrentItem == 1)
                                {
                                    resultado = produtoatendimentobo.LiberaParaFinalizar(idAtendimento);
                                    if (!resultado)
                                    {
                                        if (regraUtilizaAtividade().ToString() == null)
                                        {
                                            if (!VerificarConfirmacaoEnvolvidos(false))
                                                return false;
                                        }
                                        else
                                        {
                                            if (regraUtilizaAtividade().ToString() == UtilizaAtividade.Sim.ToString())
                                            {
                                                if (!VerificarConfirmacaoEnvolvidos(true))
                                                    return false;
                                            }
                                            else
                                            {
                                                if (!VerificarConfirmacaoEnvolvidos(false))
                                                    return false;
                                            }
                                        }
                                        // Same block as above but without switching tabs, since
                                        // this branch only runs while tab 1 is already current.
                                        DCUtils.MostraMensagem(Resource.String.TituloAtencao, Resource.String.atendimento_webblocada_produto, DCMessagePosition.Top);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                        #endregion

                }

                // Fields are event code, record id, partner id, "0" for a new record or "1" for an
                // existing one, and criarAgenda. For example, an existing record 10 of partner 5
                // gives code SEP 10 SEP 5 SEP 1 SEP criarAgenda.
                string param = ((int)AtendimentoPostActionsType.SavingFinishEvent).ToString()
                + PersistenceHelper.SEPARADOR + idAtendimento
                + PersistenceHelper.SEPARADOR + idParceiro
                + PersistenceHelper.SEPARADOR + (DCStatics.NovoAtendimento ? "0" : "1")
                + PersistenceHelper.SEPARADOR + criarAgenda;

                // Awaited, so the post-actions finish before the method returns.
                await new AtendimentoPostActionsService().Process(AtendimentoPostActionsType.SavingFinishEvent, premissas,
                    new AtendimentoPostActionDto
                    {
                        parametroDoEvento = param,
                        IsAgendaConcluida = isAgendaConcluida,
                        NovoRegistro = DCStatics.NovoAtendimento,
                        SalvaAntecipado = salvandoAntecipado
                    });
            }
            // Reaching here inside the success branch, resultado is still true, because every
            // later false assignment returns early.
            return resultado;
        }

    }
}
