/*
 * Applies the edit rules of the sales order form. It decides which header fields are required or
 * enabled from the negotiation configurator, the payment condition and whether the order already
 * has items, and it loads the credit-limit settings that show or hide a menu entry.
 * PreencheTelaEdicaoRegras is the entry point for opening an existing order: it reloads the order
 * into the static PVPedidoController.pvPedido and sets the view-only and finalize flags. It then
 * runs a fixed sequence of loaders and control methods. State is shared through PVPedidoController
 * static members and fragment fields such as pvCondicaoPagamento, parceiro, safra and
 * areadenegocio.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.IO;
using Newtonsoft.Json;
using Drarator.Commom;
using static Android.App.ActionBar;
using static Android.Widget.TextView;
using Filial = CRM.Entidades.entidades.Filial;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {

        /// <summary>
        /// Returns true only when the negotiation configurator exists, its
        /// VencimentoAPartirDoPedido is anything other than NaoPreencher, and
        /// ExibirDadosCobrancaVctoFechamento is ADataDoPedido; a null configurator gives false.
        /// </summary>
        private bool PermiteAdicionarParcelasFechamento()
        {

            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null
                && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.VencimentoAPartirDoPedido != VencimentoAPartirDoPedidoEnum.NaoPreencher
                && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.ADataDoPedido)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Sets the required flag of the base due date field, then rebuilds validation so the flag
        /// is applied.
        /// </summary>
        private void RequiredoDataBaseVencimento()
        {

            // With a null pvCondicaoPagamento the ?. yields null, which never equals
            // PreenchimentoManualdeDatas, so only the configurator check can make the field
            // required.
            if ((pvCondicaoPagamento?.TipoCalculoDias) == TipoCalculoDiasEnum.PreenchimentoManualdeDatas || PermiteAdicionarParcelasFechamento() )
            {
                ovTXT_DataBaseVencimento.attr_isRequired = true;
            }
            else
            {
                ovTXT_DataBaseVencimento.attr_isRequired = false;
            }

            // Runs after the if/else and only ever sets true, so a cash condition that allows
            // typing the due date makes the field required even when the first check cleared it.
            if (pvCondicaoPagamento != null && pvCondicaoPagamento.TipoCondicaoPagamento == PVTipoCondicaoPagamento.PagamentoAVista && pvCondicaoPagamento.PermiteDigitarVencimentoPedido)
            {
                ovTXT_DataBaseVencimento.attr_isRequired = true;
            }

            // Validation is prepared again over formElements after the flag changes; substitution
            // mode calls the same method with true instead of false.
            fv.PrepareValidation(formElements, false);
        }

        /// <summary>
        /// Returns at once in view mode, so fields locked by view mode are never re-enabled here.
        /// PreencheTelaEdicaoRegras calls this after setting ModoVisualizacao.
        /// </summary>
        public async Task ControlaComponentesAposInclusaoDeItem()
        {
            if (PVPedidoController.ModoVisualizacao) return;

            // Checks for persisted items by order id, not the in-memory Itens list that
            // DisabledDataVencimento reads.
            var PedidoPossuiItem = await PVPedidoItemBO.GetExistsByPedido(PVPedidoController.pvPedido.IDPVPedido);

            // Most header fields stay editable only while the order has no items and no
            // agricultural product exchange; null and -1 both count as no exchange. Example: no
            // items but IDProdutoAgricolaTroca = 5 gives false.
            var controlSistemico = !PedidoPossuiItem && (PVPedidoController.pvPedido.IDProdutoAgricolaTroca == null || PVPedidoController.pvPedido.IDProdutoAgricolaTroca == -1);

            ovTXT_TipoDeAtendimento.Enabled = controlSistemico;
            ovTXT_DataValidade.Enabled = true;
            // Branch of movement stays editable when the auxiliary edit copy has no branch, even
            // after items exist, so the value can still be filled.
            ovTXT_FilialMovimento.Enabled = controlSistemico || (PVPedidoController.pvPedidoAuxiliarEdicao?.FilialEntidade == null);
            // Partner is also locked whenever the order is linked to an opportunity.
            ovTXT_Parceiro.Enabled = controlSistemico && PVPedidoController.pvPedido.OportunidadeEntidade == null;
            // Billing location follows the same rule as the movement branch, using the auxiliary
            // copy's LocalFaturamentoEntidade.
            ovTXT_LocalFaturamento.Enabled = controlSistemico || (PVPedidoController.pvPedidoAuxiliarEdicao?.LocalFaturamentoEntidade == null);
            ovTXT_LocalEntrega.Enabled = controlSistemico;
            ovTXT_ClienteLocalEntrega.Enabled = controlSistemico;
            ovTXT_TipoNegociacao.Enabled = controlSistemico;
            ovTXT_PedidoReferenciado.Enabled = controlSistemico;
            ovTXT_Moeda.Enabled = controlSistemico || (PVPedidoController.pvPedidoAuxiliarEdicao?.PVMoedaEntidade == null);
            ovTXT_Moeda.Enabled = controlSistemico;
            ovTXT_CampanhaTroca.Enabled = controlSistemico;
            ovTXT_FreteTipo.Enabled = controlSistemico;
            ovTXT_FreteModalidade.Enabled = controlSistemico;
            // Payment condition fields use per-field rules instead of controlSistemico, so an
            // exchange order without items can still change them.
            ovTXT_CondicaoPagamento.Enabled = ControlaCamposCondicao("IDPVCondicaoPagamento", PedidoPossuiItem);
            ovTXT_DataBaseVencimento.Enabled = ControlaCamposCondicao("DataVencimento", PedidoPossuiItem);
            ovTXT_DataBaseVencimentoCondicao.Enabled = ControlaCamposCondicao("DataBaseCondicao", PedidoPossuiItem);
            ovTXT_FilialCentroDistribuicao.Enabled = controlSistemico;
            ovTXT_Armazenagem.Enabled = controlSistemico;
            ovTXT_FilialEntrega.Enabled = controlSistemico;
            ovTXT_FilialFaturamento.Enabled = controlSistemico;
            // Placed after the general assignment so an order already tied to an exchange campaign
            // keeps that field locked whatever controlSistemico is.
            if (PVPedidoController.pvPedido.IDPVCampanhaTroca != null) ovTXT_CampanhaTroca.Enabled = false;
            await EnabledSafraECultura();

        }

        /// <summary>
        /// Every known field returns false once the order has items. Unknown field names return
        /// true.
        /// </summary>
        private bool ControlaCamposCondicao(string Campo, bool PedidoPossuiItem = false)
        {
            switch (Campo)
            {
                case "IDPVCondicaoPagamento":
                    if (PedidoPossuiItem) return false;
                    return true;
                case "DataVencimento":
                    if (PedidoPossuiItem) return false;
                    // When DisabledDataVencimento is true and the order has a payment condition,
                    // the due date is editable only if the condition's DataBaseModalidade equals
                    // DataSistema. In every other case without items it is editable.
                    if (DisabledDataVencimento() && PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade != null)
                    {
                        return PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidade == (int)ModalidadeDataBase.DataSistema;
                    }
                    return true;
                case "DataBaseCondicao":
                    if (PedidoPossuiItem) return false;
                    // The condition base date stays editable unless the selected condition uses
                    // the due-date context date; a null condition leaves it editable.
                    return pvCondicaoPagamento == null || !pvCondicaoPagamento.UtilizaDataContextoVencimento;
                default:
                    return true;
            }
         }

        /// <summary>
        /// Checks run in order and the first match returns false: the in-memory order has items;
        /// the configurator rule is not NaoPreencher and the order has no payment condition; or the
        /// condition's modality is DataContextoVencimento. Only when none match does it return
        /// true.
        /// </summary>
        private bool DisabledDataVencimento()
        {

            if (PVPedidoController.pvPedido.Itens.Count > 0)
            {
                return false;
            }

            // A null configurator makes the ?. chain yield null, which differs from NaoPreencher,
            // so an order without a payment condition returns false.
            if (PVPedidoController.pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.VencimentoAPartirDoPedido != VencimentoAPartirDoPedidoEnum.NaoPreencher && PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade == null)
            {
                return false;
            }

            if (pvCondicaoPagamento?.DataBaseModalidadeEnum == ModalidadeDataBase.DataContextoVencimento)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Takes the context delivery branch only when it fits the distribution-center setting.
        /// HABILITA_SUGERE_CENTRO_DIST needs CentroDistribuicao 1, HABILITA_SUGERE_FILIAL_MOVIMENTO
        /// needs 0, and DESABILITA_FILTRO accepts any branch. Otherwise, or with a null
        /// configurator, filialEntrega and the field keep their values.
        /// </summary>
        private void CarregaFilialEntrega(Filial filialEntregaContexto)
        {
            if ((ConfiguradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.HABILITA_SUGERE_CENTRO_DIST) && filialEntregaContexto.CentroDistribuicao == 1 || (ConfiguradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.HABILITA_SUGERE_FILIAL_MOVIMENTO) && filialEntregaContexto.CentroDistribuicao == 0 || (ConfiguradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.DESABILITA_FILTRO))
            {
                filialEntrega = filialEntregaContexto;
                ovTXT_FilialEntrega.Text = filialEntrega.Descricao;
            }
        }

        /// <summary>
        /// Reloads the shared credit-limit container according to the ExibirLimiteDeCredito mode
        /// and shows or hides the menu entry from its VerificaExibeLimiteDeCredito flag.
        /// </summary>
        private async Task PreencheConfiguracaoLimiteDeCredito(long? idGrupoDeCompra = null)
        {
            // Cleared first, so a mode whose partner, harvest or business area is missing ends
            // with the entry hidden.
            PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito = false;

            switch (ConfiguradorGeralDePedido.ExibirLimiteDeCredito)
            {
                case EXIBIR_LIMITE_CREDITO.PorParceiro:
                    if (parceiro != null)
                    {
                        // In this mode the flag comes from the container returned by the BO call;
                        // this method does not set it.
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito = await PVPedidoBO.VerificaConfiguracaoLimiteDeCredito(parceiro.IDParceiro, idGrupoDeCompra);
                    }

                    if (safra != null)
                    {
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDSafra = safra.IDSafra;


                    }

                    break;
                case EXIBIR_LIMITE_CREDITO.PorParceiroESafra:
                    if (parceiro != null && safra != null)
                    {
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito = await PVPedidoBO.VerificaConfiguracaoLimiteDeCredito(parceiro.IDParceiro, idGrupoDeCompra);

                        // Branch and harvest are written into the container first because the
                        // lookup below reads them back from it through .Value.
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDFilial = PVPedidoController.pvPedido.IDFilial;
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDSafra = safra.IDSafra;
                        var returnAux = await new ContainerPVPedidoLimiteDeCreditoBO().GetContainerPVPedidoLimiteDeCreditoSafraAsync(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDParceiro.Value, PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDSafra.Value, PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDFilial.Value, idGrupoDeCompra);
                        if (returnAux != null)
                        {

                            // The entry is shown only when a limit record exists and the
                            // EXIBIR_LIMITE_CREDITO parameter for the order's branch is exactly
                            // "1".
                            PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito = "1".Equals(DCParametro.getParameterValue("EXIBIR_LIMITE_CREDITO", PVPedidoController.pvPedido.IDFilial, true));

                        }
                    }

                    break;
                case EXIBIR_LIMITE_CREDITO.PorParceiroEAreaDeNegocio:
                    if (parceiro != null && areadenegocio != null)
                    {
                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito = await PVPedidoBO.VerificaConfiguracaoLimiteDeCredito(parceiro.IDParceiro, idGrupoDeCompra);

                        PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDAreaDeNegocio = areadenegocio.idareadenegocio;
                        // Same pattern as the harvest mode, but the lookup is by partner, purchase
                        // group and business area.
                        var returnAux = await new ContainerPVPedidoLimiteDeCreditoBO().GetContainerPVPedidoLimiteDeCreditoParceiroAsync(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDParceiro.Value, idGrupoDeCompra, areadenegocio.idareadenegocio);
                        if (returnAux != null)
                        {
                            PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito = "1".Equals(DCParametro.getParameterValue("EXIBIR_LIMITE_CREDITO", PVPedidoController.pvPedido.IDFilial, true));
                        }
                    }

                    break;
                default:
                    break;
            }
            // With no menu yet, iMenu is null and only the flag is stored.
            iMenu?.FindItem(Resource.Id.MOSTRARLIMITEDECREDITO)?.SetVisible(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito);
        }

        /// <summary>
        /// Shows a progress dialog, reloads the order and applies the lock rules. Any exception
        /// shows its message and closes the activity, and the dialog is dismissed in every case.
        /// </summary>
        private async Task PreencheTelaEdicaoRegras()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity, Resource.Animation.animation_progressdialog);
            tpd.Show();
            try
            {
                //Recarro com todos os relacionamentos
                PVPedidoController.pvPedido = await PVPedidoBO.GetNewAsync(PVPedidoController.pvPedido.IDPVPedido);
                DroidUtils.Loga("Pedido " + PVPedidoController.pvPedido.Codigo + " EDIÇÃO: " + PVPedidoController.pvPedido.TipoAvalista);
                PVPedidoController.pvPedido.Anexos = await new PVPedidoAnexoBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
                PVPedidoController.pvPedido.MaquinariosUsado = await new PVPedidoMaquinarioUsadoBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);

                // Orders from the attendance panel open view-only; transmitted ones still allow
                // finalizing, and a message says so.
                if (PVPedidoController.pvPedido.PainelAtendimentos)
                {
                    PVPedidoController.ModoVisualizacao = true;

                    if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Transmitido)
                    {
                        PVPedidoController.LiberaFinalizar = true;
                        DroidUtils.MostraMensagem(activity.GetString(Resource.String.pvpedido_EdicaoBloqueiaFinalizar), GravityFlags.Center);
                    }
                }

                // Business-area configurations are loaded only when the reloaded configurator came
                // with an empty list.
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaAreadeNegocioPVConfiguradorTipoNegociacao.Count == 0)
                {
                    PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaAreadeNegocioPVConfiguradorTipoNegociacao = await new AreadeNegocioPVConfiguradorTipoNegociacaoBO().GetListByPVConfiguradorTipoNegociacaoAsync(PVPedidoController.pvPedido.IDPVConfiguradorTipoNegociacao);
                }

                var obrigatorioEAssinatura = false;
                // Takes the first area configuration for the order's business area that has no
                // document-type restriction or includes the order's collection document type.
                var ListaConfiguradorTipoNegociacaoPorAreaDeNegocio =
                    (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaAreadeNegocioPVConfiguradorTipoNegociacao.Where(x =>
               x.IDAreadeNegocio == PVPedidoController.pvPedido.IDAreadenegocio &&
               (x.ListaTipoDocumentoCobranca.Count == 0 || x.ListaTipoDocumentoCobranca.Any(y => y.IDTipoDocumentoCobranca == PVPedidoController.pvPedido.IDPVTipoDocumentoCobranca)))).FirstOrDefault();

                if (ListaConfiguradorTipoNegociacaoPorAreaDeNegocio != null)
                {
                    obrigatorioEAssinatura =
                     ListaConfiguradorTipoNegociacaoPorAreaDeNegocio.ObrigatorioAssinaturaPedido == ObrigatorioAssinaturaPedidoEnum.Obrigatorio ||
                     ListaConfiguradorTipoNegociacaoPorAreaDeNegocio.ObrigatorioAssinaturaPedido == ObrigatorioAssinaturaPedidoEnum.ApenasConfigurador;
                }
                else
                {
                    // With no matching area configuration, the general configurator's signature
                    // rule decides.
                    obrigatorioEAssinatura = ConfiguradorGeralDePedido.ValidarColetaAssinatura == ColetaAssinatura.Obrigatorio || ConfiguradorGeralDePedido.ValidarColetaAssinatura == ColetaAssinatura.ApenasConfigurador;
                }

                // An open or in-correction order that is already signed, where signature is
                // mandatory or configurator-only, becomes view-only but can still be finalized.
                if ((PVPedidoController.pvPedido.SituacaoEmAberto || PVPedidoController.pvPedido.SituacaoEmCorrecao) && (obrigatorioEAssinatura) && PVPedidoController.pvPedido.Assinatura.IsNotEmpty())
                {

                    PVPedidoController.ModoVisualizacao = true;
                    PVPedidoController.LiberaFinalizar = true;
                    DCUtils.MostraMensagem(TZ.MSG_PVPEDIDO_SEMEDICAO_COMASSINATURA(), DCMessagePosition.TopDown);
                }

                // Copied onto the order before the substitution checks below.
                PVPedidoController.pvPedido.ModoSubstituicao = PVPedidoController.ModoSubstituicao;

                // Substitution orders rebuild the form elements and validation with true and
                // become view-only; item editing stays allowed only while the order is open.
                if (PVPedidoController.pvPedido.IsSubstituicao)
                {
                    formElements = el.ItensMenu(ovTL_Parent, true);
                    PVPedidoController.ModoVisualizacao = true;
                    fv.PrepareValidation(formElements, true);

                    if (PVPedidoController.pvPedido.SituacaoEmAberto)
                        PVPedidoController.LiberaEdicaoItemSubstituicao = true;
                }


                // Looks up the substitution where this order is the destination. In substitution
                // mode with none found, a placeholder is built with this order as origin, ids of
                // -1 and an origin total of 0.
                PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade = await new PVPedidoSubstituicaoBO().GetPorPedidoDestino(PVPedidoController.pvPedido.IDPVPedido);
                if (PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade == null && PVPedidoController.pvPedido.ModoSubstituicao)
                {
                    PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade = new PVPedidoSubstituicao();
                    PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoOrigem = PVPedidoController.pvPedido.IDPVPedido;
                    PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoSubstituicao = -1;
                    PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoDestino = -1;
                    PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorTotalOrigem = 0;
                }

                // Fields are loaded and filled before the enable rules run, so those rules see the
                // loaded values; the view-only flag set above makes
                // ControlaComponentesAposInclusaoDeItem skip.
                await CarregaCamposEdicao();
                await PreencheTelaEdicao();
                PreencheDependentesTipoNegociacaoEdicao();
                await ControlaComponentesAposInclusaoDeItem();
                ControlaComponentesEdicaoPedido();
                await CarregarDependenciasMenosItens();
                ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                await VerificaGrupoDeCompra(false);
                ControlaCampoICMS();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.TopDown);
                activity.Finish();
            }
            finally
            {
                tpd.Dismiss();
            }

        }

        /// <summary>
        /// Loads installments, bank data, cheques, used machinery and guarantors of the shared
        /// order by its id; items are not reloaded here.
        /// </summary>
        private static async Task CarregarDependenciasMenosItens()
        {
            PVPedidoController.pvPedido.Parcelas = await new PVPedidoParcelaBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
            PVPedidoController.pvPedido.DadosBancarios = await new PVPedidoDadoBancarioBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
            PVPedidoController.pvPedido.DadosCheques = await new PVPedidoDadoChequeBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
            PVPedidoController.pvPedido.MaquinariosUsado = await new PVPedidoMaquinarioUsadoBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
            PVPedidoController.pvPedido.Avalistas = await new PVPedidoAvalistaBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
        }
    }

}
