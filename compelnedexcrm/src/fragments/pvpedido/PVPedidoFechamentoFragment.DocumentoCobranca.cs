/*
 * Handles the closing-tab choices for the billing document type, how that document is applied, and
 * the freight table, and shows or hides the bank, check, used-machinery and guarantor sections
 * that depend on them. Each click handler loads its options through business-object calls, opens a
 * popup with abreSeletorPopup, and in the selection callback writes the choice both to fragment
 * fields and to the shared order in PVPedidoController.pvPedido. The three Informar...Async
 * methods read the fragment's selected document type and application mode, so they run only after
 * those fields are updated, and form validation is rebuilt with PrepareValidation after them. Each
 * negotiation configurator's list of document types per data kind is fetched on demand and kept on
 * the configurator entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Entidades.EnumDescription;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment
        : CRMFragment
    {
        /// <summary>
        /// Opens the document type selector. The candidates are the active types for the order's
        /// negotiation configurator and business area, or every active type if that query finds
        /// none. When the order has a payment condition, the list is narrowed to the types also
        /// linked to that condition. Example: the configurator gives types 1, 2 and 3 and the
        /// condition gives 2 and 5, so only 2 is offered; if the condition gives only 5, all of 1,
        /// 2 and 3 stay.
        /// </summary>
        private async void OvTXT_TipoDocumentoCobranca_Click(object sender, EventArgs e)
        {
            var listTipoDocCobranca = await DroidUtils.EditText(async () =>
            {
                return (await new PVTipoDocumentoCobrancaBO().GetTiposDocumentosCobrancaAsync(
                    PVPedidoController.pvPedido.IDPVConfiguradorTipoNegociacao,
                    PVPedidoController.pvPedido.IDAreadenegocio))
                        .Where(x => x.Ativo)
                        .ToList();

            }, sender);

            // Fallback for a configurator and area with no active types: query without filters,
            // still keeping only the active ones.
            if (listTipoDocCobranca.Count == 0)
            {
                listTipoDocCobranca = await DroidUtils.EditText(async () =>
                {
                    return (await new PVTipoDocumentoCobrancaBO().GetTiposDocumentosCobrancaAsync())
                        .Where(x => x.Ativo)
                        .ToList();

                }, sender);
            }

            var _ListaRetorno = new List<PVTipoDocumentoCobranca>();
            if (PVPedidoController.pvPedido.IDPVCondicaoPagamento.HasValue)
            {
                // Active types linked to the payment condition; a null or empty result leaves the
                // candidate list unchanged.
                var listTiposDocumentoCobrancaPorCondicaoPagamento =
                    await DroidUtils.EditText(async () =>
                        (await new PVTipoDocumentoCobrancaBO().GetPorCondicaoPagamentoAsync(PVPedidoController.pvPedido.IDPVCondicaoPagamento.Value))
                        .Where(x => x.Ativo).ToList(), sender);

                if (listTiposDocumentoCobrancaPorCondicaoPagamento != null && listTiposDocumentoCobrancaPorCondicaoPagamento.Count > 0)
                {
                    foreach (var item in listTiposDocumentoCobrancaPorCondicaoPagamento)
                    {
                        // A condition type is kept only if the first list also has it, and the
                        // object added is the one from that list, in the order of the condition
                        // list.
                        if (listTipoDocCobranca.Any(x => x.IDPVTipoDocumentoCobranca == item.IDPVTipoDocumentoCobranca))
                        {
                            _ListaRetorno.Add(listTipoDocCobranca
                                .Where(x => x.IDPVTipoDocumentoCobranca == item.IDPVTipoDocumentoCobranca)
                                .FirstOrDefault());
                        }
                    }
                }
                // An empty intersection keeps the unnarrowed list, so the selector is never
                // emptied by the payment condition alone.
                if (_ListaRetorno.Count > 0)
                    listTipoDocCobranca = _ListaRetorno;
            }

            this.activity.abreSeletorPopup(this.activity.GetString(Resource.String.tipo_de_documento_de_cobranca), listTipoDocCobranca, sender, 
                async (s1, e1) => 
                    {
                        // The selected item is stored first because the three visibility refreshes
                        // below compare against pvTipoDocumentoCobranca; mudouTipoDocumento
                        // records that the type was changed on this screen.
                        this.pvTipoDocumentoCobranca = e1.Parent.GetItemAtPosition(e1.Position).Cast<PVTipoDocumentoCobranca>();
                        this.mudouTipoDocumento = true;
                        ((TextView)sender).Text = this.pvTipoDocumentoCobranca.ToString();

                        await InformarDadosBancariosAsync();
                        await InformarDadosChequesAsync();
                        await InformarDadosMaquinariosAsync();

                        // The type id goes onto the order only when the configurator's
                        // ExibirDadosCobrancaVctoFechamento is not Nao, otherwise null is stored;
                        // the entity on the next line is set in both cases.
                        PVPedidoController.pvPedido.IDPVTipoDocumentoCobranca = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.Nao ? this.pvTipoDocumentoCobranca?.IDPVTipoDocumentoCobranca : null;
                        PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade = this.pvTipoDocumentoCobranca;
                        // Validation is prepared again after the section visibility changes, using
                        // the order's current view mode and currency.
                        this.fv.PrepareValidation(this.formElements, PVPedidoController.ModoVisualizacao, false, PVPedidoController.pvPedido.PVMoedaEntidade);
                    },
                () => {
                    return DBNull.Value;
                },
                null,
                async (ev, av) =>
                {
                    // This callback sets the fragment's selected type to null and refreshes the
                    // sections and validation; unlike the selection callback, it leaves the
                    // order's type id and type entity untouched.
                    this.pvTipoDocumentoCobranca = null;

                    await InformarDadosBancariosAsync();
                    await InformarDadosChequesAsync();
                    await InformarDadosMaquinariosAsync();

                    this.fv.PrepareValidation(this.formElements, PVPedidoController.ModoVisualizacao, false, PVPedidoController.pvPedido.PVMoedaEntidade);
                });
        }

        private async void OvTXT_AplicarDocumentoCobranca_Click(object sender, EventArgs e)
        {
            // The options are the values of the PVTipoAplicacaoDocCobranca enum; the popup yields
            // EnumValues items whose ID is cast back to the enum on selection.
            var aplicarDocCobrancas = await DroidUtils.EditText(() => typeof(PVTipoAplicacaoDocCobranca).ToList<PVTipoAplicacaoDocCobranca>(), sender);
            this.activity.abreSeletorPopup(this.activity.GetString(Resource.String.aplicacao_documento), aplicarDocCobrancas, sender,
                async (s1, e1) =>
                {
                    this.pvTipoAplicacaoDocCobranca = (PVTipoAplicacaoDocCobranca)e1.Parent.GetItemAtPosition(e1.Position).Cast<EnumValues>().ID;
                    ((TextView)sender).Text = this.pvTipoAplicacaoDocCobranca.GetEnumDescription();
                    // With Nao_aplicar, the document type field becomes editable and required, and
                    // every installment loses its own document type and its bank, check and
                    // machinery lists. With any other value, the order-level type, its text and
                    // the order's bank, check and machinery lists are cleared and the field is
                    // disabled.
                    if (this.pvTipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.Nao_aplicar)
                    {
                        this.ovTXT_TipoDocumentoCobranca.Enabled = true;
                        this.ovTXT_TipoDocumentoCobranca.attr_isRequired = true;

                        this.mudouTipoDocumento = true;
                        // Parcelas may be null, in which case no installment is touched.
                        PVPedidoController.pvPedido.Parcelas?.ForEach(_PVPedidoParcela =>
                        {
                            _PVPedidoParcela.IDPVTipoDocumentoCobranca = null;
                            _PVPedidoParcela.DadosBancarios = new List<PVPedidoDadoBancario>();
                            _PVPedidoParcela.DadosCheques = new List<PVPedidoDadoCheque>();
                            _PVPedidoParcela.MaquinariosUsado = new List<PVPedidoMaquinarioUsado>();
                        });
                    }
                    else
                    {
                        this.mudouTipoDocumento = true;
                        this.ovTXT_TipoDocumentoCobranca.Enabled = false;
                        this.ovTXT_TipoDocumentoCobranca.attr_isRequired = false;
                        this.pvTipoDocumentoCobranca = null;
                        this.ovTXT_TipoDocumentoCobranca.Text = "";
                        PVPedidoController.pvPedido.DadosBancarios = new List<PVPedidoDadoBancario>();
                        PVPedidoController.pvPedido.DadosCheques = new List<PVPedidoDadoCheque>();
                        PVPedidoController.pvPedido.MaquinariosUsado = new List<PVPedidoMaquinarioUsado>();
                    }
                    // Runs after both branches; the machinery section also depends on
                    // pvTipoAplicacaoDocCobranca, which has just been set.
                    await InformarDadosBancariosAsync();
                    await InformarDadosChequesAsync();
                    await InformarDadosMaquinariosAsync();
                    this.fv.PrepareValidation(this.formElements, PVPedidoController.ModoVisualizacao, false, PVPedidoController.pvPedido.PVMoedaEntidade);
                },
                () =>
                {
                    return DBNull.Value;
                });
        }

        /// <summary>
        /// The check-data row is visible when the configurator's InformarDadosCheques flag is set.
        /// Otherwise it is visible only if the configurator's check-reference list has an entry for
        /// the selected document type with application Nao_aplicar. With no type selected, the
        /// entry ids are compared with null.
        /// </summary>
        private async Task InformarDadosChequesAsync()
        {
            var aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformarDadosCheques;
            if (!aplicaADocumento)
            {
                // The list is fetched only when the cached one is empty, so a configurator with no
                // entries is queried again on every call.
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosCheque.Count == 0)
                    PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosCheque = await new PVConfiguradorTipoNegociacaoDocCobrancaBO().GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(
                        PVTipoReferenciaCobranca.Informar_Dados_Cheque,
                        PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.IDPVConfiguradorTipoNegociacao);

                aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosCheque
                    .Any(x => x.IDPVTipoDocumentoCobranca == pvTipoDocumentoCobranca?.IDPVTipoDocumentoCobranca && x.TipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.Nao_aplicar);
            }

            if (aplicaADocumento)
            {
                ovTR_DadosCheques.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_DadosCheques.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Same rule as the check section, using the InformaDadosBancarios flag and the list for
        /// the Informar_Dados_Cartao reference; the fetched list is cached in
        /// ListaTipoCobrancaDadosBancario.
        /// </summary>
        private async Task InformarDadosBancariosAsync()
        {
            var aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosBancarios;
            if (!aplicaADocumento)
            {
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosBancario.Count == 0)
                    PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosBancario = await new PVConfiguradorTipoNegociacaoDocCobrancaBO().GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(
                        PVTipoReferenciaCobranca.Informar_Dados_Cartao,
                        PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.IDPVConfiguradorTipoNegociacao);

                aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosBancario
                    .Any(x => x.IDPVTipoDocumentoCobranca == pvTipoDocumentoCobranca?.IDPVTipoDocumentoCobranca
                        && x.TipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.Nao_aplicar);
            }

            if (aplicaADocumento)
            {
                ovTR_DadosBancarios.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_DadosBancarios.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The machinery row is hidden for NaoInformar and shown for InformarDadosPorParcela
        /// without consulting any list. For any other mode it is shown only if the configurator
        /// list has an entry for the selected type with Nao_aplicar and the fragment's
        /// pvTipoAplicacaoDocCobranca is also Nao_aplicar.
        /// </summary>
        private async Task InformarDadosMaquinariosAsync()
        {
            var aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado != PVInformaMaquinarioUsado.NaoInformar;
            // The list lookup is skipped for the per-installment mode, so in that mode
            // aplicaADocumento stays true.
            if (aplicaADocumento && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado != PVInformaMaquinarioUsado.InformarDadosPorParcela)
            {
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosMaquinarioUsado.Count == 0)
                    PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosMaquinarioUsado = await new PVConfiguradorTipoNegociacaoDocCobrancaBO().GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(
                    PVTipoReferenciaCobranca.Informar_Dados_Maquinario_Usado,
                    PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.IDPVConfiguradorTipoNegociacao);

                aplicaADocumento = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoCobrancaDadosMaquinarioUsado
                    .Any(x => x.IDPVTipoDocumentoCobranca == pvTipoDocumentoCobranca?.IDPVTipoDocumentoCobranca &&
                        x.TipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.Nao_aplicar);
            }

            // Example: mode InformarDadosPorParcela gives visible whatever the application mode;
            // any other informing mode with application Aplicar-type values hides the row even
            // when the list matches.
            if (aplicaADocumento && ((pvTipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.Nao_aplicar) ||
                PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado == PVInformaMaquinarioUsado.InformarDadosPorParcela))
                ovTR_DadosMaquinarioUsado.Visibility = ViewStates.Visible;
            else
                ovTR_DadosMaquinarioUsado.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The guarantor row is shown when the payment condition asks for a guarantor as Sim or
        /// Opcional, and hidden for a null condition or any other value.
        /// </summary>
        private void SolicitaAvalistaNaCondicao(PVCondicaoPagamento pvCondicaoPagamento)
        {
            if (pvCondicaoPagamento != null && pvCondicaoPagamento.SolicitaAvalista.In(SolicitaAvalista.Sim, SolicitaAvalista.Opcional))
            {
                ovTR_Avalistas.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_Avalistas.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Opens the used-machinery screen with request code 33, passing the net total without
        /// machinery as a string extra. An order with IDPVPedido -1 is saved first: the button is
        /// disabled and shows the saving label until the save callback runs, the screen opens only
        /// if the save succeeded, and the button is restored either way.
        /// </summary>
        private void OvBTN_DadosMaquinarioUsado_Click(object sender, EventArgs e)
        {
            if (PVPedidoController.pvPedido.IDPVPedido == -1)
            {
                ovBTN_DadosMaquinarioUsado.Enabled = false;
                ovBTN_DadosMaquinarioUsado.Text = activity.GetString(Resource.String.salvando);
                this.Salvar(salvou =>
                {
                    if (salvou)
                    {
                        Android.Content.Intent intent = new Android.Content.Intent(Activity, typeof(ConsultaPVPedidoDadoMaquinarioUsadoActivity));
                        // The extra is the result of GetRecalcularValorTotalLiquidoSemMaquina
                        // turned to text with ToString.
                        intent.PutExtra("ValorLiquidoSemMaquina", GetRecalcularValorTotalLiquidoSemMaquina().ToString());
                        StartActivityForResult(intent, 33);
                    }
                    ovBTN_DadosMaquinarioUsado.Text = activity.GetString(Resource.String.Dados_do_maquinario_usado);
                    ovBTN_DadosMaquinarioUsado.Enabled = true;
                });
            }
            else
            {
                // For an order that is already saved, the field values are copied into it without
                // validating (so without error messages), as when the tab changes. The screen opens
                // only when that copy succeeds.
                if (AssociaValoresCampos(mudouAba: true))
                {
                    Android.Content.Intent intent = new Android.Content.Intent(Activity, typeof(ConsultaPVPedidoDadoMaquinarioUsadoActivity));
                    intent.PutExtra("ValorLiquidoSemMaquina", GetRecalcularValorTotalLiquidoSemMaquina().ToString());
                    StartActivityForResult(intent, 33);
                }
            }
        }

        /// <summary>
        /// Opens the freight table selector. When the general configurator sets freight by area,
        /// the first item's product freight type is neither per ton nor by distance, and the
        /// distance field is enabled, the distance must be filled first. Indexing Itens[0] requires
        /// the order to have at least one item here.
        /// </summary>
        private async void OvTXT_TabelaFrete_Click(object sender, EventArgs e)
        {
            if (configuradorGeral.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.Area && 
                PVPedidoController.pvPedido.Itens[0].ProdutoEntidade.TipoFrete != TabelaPrecoTipoFrete.PorTonelada &&
                PVPedidoController.pvPedido.Itens[0].ProdutoEntidade.TipoFrete != TabelaPrecoTipoFrete.FreteDistancia &&
                this.ovTXT_DistanciaKM.Enabled)
            {
                // A null from ToInt counts as not filled: a message is shown at the bottom and no
                // tables are loaded.
                if (ovTXT_DistanciaKM.Text.ToInt() == null)
                {
                    DCUtils.MostraMensagem(this.activity.GetString(Resource.String.campos_nao_foram_preenchidos_corretamente, this.GetString(Resource.String.distancia_euclidiana_km)),
                        DCMessagePosition.Bottom);
                    return;
                }
            }

            List<TabelaPrecoFrete> listTabelaFrete = await this.BuscaTabelaFrete();

            this.activity.abreSeletorPopup(this.activity.GetString(Resource.String.tabelafrete), listTabelaFrete, sender,
                async (s1, e1) =>
                {
                    // The chosen table is stored in a fragment field and its description shown in
                    // the clicked view before visibility and values are worked out.
                    this.tabelaPrecoFrete = e1.Parent.GetItemAtPosition(e1.Position).Cast<TabelaPrecoFrete>();
                    ((TextView)sender).Text = this.tabelaPrecoFrete.Descricao;

                    // For a per-ton table the three per-ton inputs and the matching order values
                    // are set to null, so amounts typed for an earlier table do not carry over.
                    if (this.tabelaPrecoFrete != null && this.tabelaPrecoFrete.TipoFrete == (int)TabelaPrecoTipoFrete.PorTonelada)
                    {
                        ovLL_ValorBaseTonelada.Visibility = ViewStates.Visible;
                        ovLL_ValorDescargaTonelada.Visibility = ViewStates.Visible;
                        ovLL_ValorAdicionalEntregaTonelada.Visibility = ViewStates.Visible;

                        ovTXT_ValorBaseTonelada.Text = null;
                        ovTXT_ValorDescargaTonelada.Text = null;
                        ovTXT_ValorAdicionalEntregaTonelada.Text = null;

                        PVPedidoController.pvPedido.ValorBaseTonelada = null;                        
                        PVPedidoController.pvPedido.ValorDescargaTonelada = null;                        
                        PVPedidoController.pvPedido.ValorAdicionalEntregaTonelada = null;                        
                    }
                    else
                    {
                        ovLL_ValorBaseTonelada.Visibility = ViewStates.Gone;
                        ovLL_ValorDescargaTonelada.Visibility = ViewStates.Gone;
                        ovLL_ValorAdicionalEntregaTonelada.Visibility = ViewStates.Gone;
                    }

                    // Visibility of the three per-ton rows is set again from the table: all
                    // hidden, then the base row shown for per-ton tables, and the discharge and
                    // additional delivery rows only when the table uses those values.
                    ovLL_ValorBaseTonelada.Visibility = ViewStates.Gone;
                    ovLL_ValorDescargaTonelada.Visibility = ViewStates.Gone;
                    ovLL_ValorAdicionalEntregaTonelada.Visibility = ViewStates.Gone;
                    if (this.tabelaPrecoFrete != null &&
                        this.tabelaPrecoFrete.TipoFrete == (int)TabelaPrecoTipoFrete.PorTonelada)
                    {
                        ovLL_ValorBaseTonelada.Visibility = ViewStates.Visible;
                        if (this.tabelaPrecoFrete.UtilizarValorDescarga)
                            ovLL_ValorDescargaTonelada.Visibility = ViewStates.Visible;
                        if (this.tabelaPrecoFrete.UtilizarValorAdicionalEntrega)
                            ovLL_ValorAdicionalEntregaTonelada.Visibility = ViewStates.Visible;
                        // The base value field is enabled here for tables that allow editing it;
                        // this callback does not disable it for other tables.
                        if (this.tabelaPrecoFrete.EditarValorBase)
                            ovTXT_ValorBaseTonelada.Enabled = true;
                    }
                    // Perimeter and CEP-range tables, and any table using discharge or additional
                    // delivery values, hide and disable the negotiated freight field; for other
                    // tables that field is left as it was.
                    if (this.tabelaPrecoFrete != null &&
                      (this.tabelaPrecoFrete.TipoFrete == (int)TabelaPrecoTipoFrete.Perimetro ||
                      this.tabelaPrecoFrete.TipoFrete == (int)TabelaPrecoTipoFrete.Faixa_CEP ||
                       this.tabelaPrecoFrete.UtilizarValorDescarga ||
                      this.tabelaPrecoFrete.UtilizarValorAdicionalEntrega))
                    {
                        ovLL_ValorFreteNegociado.Visibility = ViewStates.Gone;
                        ovTXT_ValorFreteNegociado.Enabled = false;
                    }

                    // The per-ton field rules are applied before the freight value is recalculated
                    // from the new table.
                    ControlaCampoValorPorTonelada();
                    await this.CalculaValorFreteAsync();
                },
                () =>
                {
                    return DBNull.Value;
                });
        }
    }
}
