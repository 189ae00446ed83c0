/*
 * Drives part of a sales order form. It shows, hides and marks as required the quotation, trade
 * campaign, freight, currency and exchange fields, based on the negotiation type and the chosen
 * campaign. It also handles the popup pickers for campaign, currency, exchange table, freight
 * type, freight modality, crop and season. Most pickers load their list through
 * DroidUtils.EditText and open activity.abreSeletorPopup with a selection callback, and some also
 * pass a second callback that clears the choice. Choices are kept in fragment fields and in the
 * shared PVPedidoController.pvPedido. Changing an earlier choice resets the choices that follow
 * from it, such as crop, then season, then payment condition and stock cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using static CRM.ObjectExtensions;
using CRM.Regras.regras;
using Drarator.Commom;
using Xamarin.Essentials;
using static Android.Content.PM.PackageManager;
using static com.pelnedex.crm.activities.pvpedido.PVPedidoController;
using enumEnum = CRM.Entidades.EnumDescription.EnumValues;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {
        /// <summary>
        /// Sets the quotation rows from the negotiation type's manual quotation setting. Only
        /// Desabilitada and Obrigatoria set the required flags of the value and date fields;
        /// Habilitado, Oculta and the default case leave those flags as they were. Habilitado shows
        /// the value but hides the date block. Oculta hides both outer rows, and any other value
        /// hides only the quotation row.
        /// </summary>
        private void AplicarRegrasCotacao()
        {
            switch (pvTipoDeNegociacao.CotacaoManualDoPedido)
            {
                case PVCotacaoManualDoPedido.Habilitado:
                    ovTR_Cotacao.Visibility = ViewStates.Visible;
                    ovTR_DtCotacao.Visibility = ViewStates.Visible;
                    ovLL_ValorCotacao.Visibility = ViewStates.Visible;
                    ovLL_DataCotacao.Visibility = ViewStates.Gone;
                    break;
                case PVCotacaoManualDoPedido.Desabilitada:
                    ovTR_Cotacao.Visibility = ViewStates.Visible;
                    ovTR_DtCotacao.Visibility = ViewStates.Visible;
                    ovLL_ValorCotacao.Visibility = ViewStates.Visible;
                    ovLL_DataCotacao.Visibility = ViewStates.Visible;
                    ovTXT_ValorCotacao.attr_isRequired = false;
                    ovTXT_DataCotacao.attr_isRequired = false;
                    break;
                case PVCotacaoManualDoPedido.Obrigatoria:
                    ovTR_Cotacao.Visibility = ViewStates.Visible;
                    ovTR_DtCotacao.Visibility = ViewStates.Visible;
                    ovLL_ValorCotacao.Visibility = ViewStates.Visible;
                    ovLL_DataCotacao.Visibility = ViewStates.Visible;
                    ovTXT_ValorCotacao.attr_isRequired = true;
                    ovTXT_DataCotacao.attr_isRequired = true;
                    break;
                case PVCotacaoManualDoPedido.Oculta:
                    ovTR_Cotacao.Visibility = ViewStates.Gone;
                    ovTR_DtCotacao.Visibility = ViewStates.Gone;
                    break;
                default:
                    ovTR_Cotacao.Visibility = ViewStates.Gone;
                    break;
            }
        }

        private void PreencheCFOPETipoOperacao()
        {
            // A null billing city id becomes -1, so the lookup still runs. The CFOP and operation
            // type are changed only when that lookup returns a city.
            Cidade cidadeDestino = new CidadeBO().Get(localFaturamento.IDCidade ?? -1);

            if (cidadeDestino != null)
            {
                // Picks the negotiation type id in priority order: the fragment's negotiation type
                // first, then the one stored on the order, otherwise -1.
                long IDPVTipoDeNegociacao = -1;
                if (pvTipoDeNegociacao != null)
                {
                    IDPVTipoDeNegociacao = pvTipoDeNegociacao.IDPVTipoDeNegociacao;
                }
                else if (PVPedidoController.pvPedido != null)
                {
                    IDPVTipoDeNegociacao = PVPedidoController.pvPedido.IDPVTipoDeNegociacao;
                }

                Filial filialAtual = new FilialBO().Get(Contexto.Instance.IDFilial, true);

                // The CFOP row is found by origin state, destination state and negotiation type.
                // The origin is the state of the current branch's city, or -1 when the branch
                // location has no city. The destination is the state of the billing city.
                CFOPPVTipoDeNegociacao CFOPTipoDeNegociacao = new CFOPPVTipoDeNegociacaoBO().GetByIDUFOrigemEIDUFDestino(filialAtual.LocalEntidade.CidadeEntidade?.IDUnidadeFederativa ?? -1, cidadeDestino.IDUnidadeFederativa, IDPVTipoDeNegociacao);

                // If no matching row exists, both CFOP and TipoOperacao are set to null, which
                // overwrites any earlier values on the order.
                PVPedidoController.pvPedido.CFOP = CFOPTipoDeNegociacao?.CFOP;
                PVPedidoController.pvPedido.TipoOperacao = CFOPTipoDeNegociacao?.TipoOperacao;

            }
        }

        private async void OvTXT_CampanhaTroca_Click(object sender, EventArgs e)
        {
            // Loads the campaigns available for the current season; the false argument is passed
            // straight to GetCampanhasDisponiveis.
            var campanhas = await DroidUtils.EditText(() => new PVCampanhaTrocaBO().GetCampanhasDisponiveis(safra, false), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_campanha_safra), campanhas, (View)sender, (objSender, objE) =>
            {
                pvCampanhaTroca = ObjectTypeHelper.Cast<PVCampanhaTroca>(objE?.Parent?.GetItemAtPosition(objE.Position));
                ((EditText)sender).Text = pvCampanhaTroca.Nome;
                // Runs after both selecting and clearing, so the freight, modality and position
                // rows always match the current campaign.
                ControlaCamposCampanhaTroca();
            }, () => { return DBNull.Value; }, null, (objSender, obE) =>
            {
                pvCampanhaTroca = null;
                ((EditText)sender).Text = string.Empty;
                ControlaCamposCampanhaTroca();
            });


        }

        /// <summary>
        /// Each of the three campaign settings is applied the same way. NaoPermitida hides the row,
        /// empties its text and makes it optional. Obrigatoria shows the row and makes it required.
        /// Any other value shows the row as optional.
        /// </summary>
        private void ControlaCamposCampanhaTroca()
        {
            if (pvCampanhaTroca != null)
            {
                if (pvCampanhaTroca?.SolicitaFreteGraoArmazem != PVCampanhaTrocaSolicitaFreteGraoArmazem.NaoPermitida)
                {
                    ovTR_FreteGraoArmazem.Visibility = ViewStates.Visible;

                    if (pvCampanhaTroca.SolicitaFreteGraoArmazem == PVCampanhaTrocaSolicitaFreteGraoArmazem.Obrigatoria)
                        ovTXT_FreteGraoArmazem.attr_isRequired = true;
                    else
                        ovTXT_FreteGraoArmazem.attr_isRequired = false;
                }
                else
                {
                    // Freight and modality also drop their stored values here; for position only
                    // the text is cleared.
                    pvFreteEntregaGrao = null;
                    ovTXT_FreteGraoArmazem.Text = string.Empty;
                    ovTR_FreteGraoArmazem.Visibility = ViewStates.Gone;
                    ovTXT_FreteGraoArmazem.attr_isRequired = false;
                }

                if (pvCampanhaTroca?.SolicitaModalidade != PVCampanhaTrocaSolicitaModalidade.NaoPermitida)
                {
                    ovTR_Modalidade.Visibility = ViewStates.Visible;

                    if (pvCampanhaTroca.SolicitaModalidade == PVCampanhaTrocaSolicitaModalidade.Obrigatoria)
                        ovTXT_Modalidade.attr_isRequired = true;
                    else
                        ovTXT_Modalidade.attr_isRequired = false;
                }
                else
                {
                    pvPedidoModalidade = null;
                    ovTXT_Modalidade.Text = string.Empty;
                    ovTR_Modalidade.Visibility = ViewStates.Gone;
                    ovTXT_Modalidade.attr_isRequired = false;
                }

                if (pvCampanhaTroca?.SolicitaPosicao != PVCampanhaTrocaSolicitaPosicao.NaoPermitida)
                {
                    ovTR_Posicao.Visibility = ViewStates.Visible;

                    if (pvCampanhaTroca.SolicitaPosicao == PVCampanhaTrocaSolicitaPosicao.Obrigatoria)
                        ovTXT_Posicao.attr_isRequired = true;
                    else
                        ovTXT_Posicao.attr_isRequired = false;
                }
                else
                {
                    ovTXT_Posicao.Text = string.Empty;
                    ovTR_Posicao.Visibility = ViewStates.Gone;
                    ovTXT_Posicao.attr_isRequired = false;
                }
            }
            else
            {
                // With no campaign, all three rows are hidden and made optional, but their text
                // and stored values are kept.
                ovTR_FreteGraoArmazem.Visibility = ViewStates.Gone;
                ovTXT_FreteGraoArmazem.attr_isRequired = false;

                ovTR_Modalidade.Visibility = ViewStates.Gone;
                ovTXT_Modalidade.attr_isRequired = false;

                ovTR_Posicao.Visibility = ViewStates.Gone;
                ovTXT_Posicao.attr_isRequired = false;
            }
        }

        private async void OvTXT_Moeda_Click(object sender, EventArgs e)
        {
            // Only active currencies are offered.
            var moedas = await DroidUtils.EditText(() => new PVMoedaBO().GetListAtivasAsync(), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_moeda), moedas, (View)sender, (objSender, objE) =>
            {
                pvMoeda = ObjectTypeHelper.Cast<PVMoeda>(objE?.Parent?.GetItemAtPosition(objE.Position));
                ((EditText)sender).Text = pvMoeda.Descricao;
                // After a currency is chosen, loads the exchange tables in force for the
                // negotiation type and currency; the count decides below whether exchange and
                // commission are required.
                var resultadoListaTabelaCambio = new TabelaDeCambioBO().GetListVigentesByParametros(pvTipoDeNegociacao.IDPVTipoDeNegociacao, pvMoeda.IDPVMoeda);

                // The exchange/commission row and its four fields are visible whenever the
                // negotiation type's exchange setting is anything other than NaoHabilitado.
                DroidUtils.DefineVisibilidadeLinhasDaTabela(ovTR_CambioEComissao,
                    new List<View>() { ovTXT_Cambio, ovTXT_Comissao, ovTXT_PedidoAPrazoValorTotal, ovTXT_PedidoAVistaValorTotal }, pvTipoDeNegociacao.PVCambioEComissao != PVCambioEComissao.NaoHabilitado);

                if (pvTipoDeNegociacao.PVCambioEComissao != PVCambioEComissao.NaoHabilitado)
                {

                    // Exchange and commission become required only when at least one table is in
                    // force, so zero tables leaves them optional. Both fields are then refilled
                    // from the order's stored values, or left empty when the order has no value.
                    ovTXT_Cambio.attr_isRequired = resultadoListaTabelaCambio.Count > 0;
                    ovTXT_Cambio.Text = ObjectTypeHelper.ToString(PVPedidoController.pvPedido?.Cambio);

                    ovTXT_Comissao.attr_isRequired = resultadoListaTabelaCambio.Count > 0;
                    ovTXT_Comissao.Text = ObjectTypeHelper.ToString(PVPedidoController.pvPedido?.Comissao);
                }

            }, () => { return DBNull.Value; });
        }

        /// <summary>
        /// Needs a currency already chosen, because the list is filtered by pvMoeda's id; the list
        /// is fetched directly here instead of through DroidUtils.EditText.
        /// </summary>
        private async void ovTXT_TabelaDeCambio_Click(object sender, EventArgs e)
        {
            var tabelaDeCambios = new TabelaDeCambioBO().GetListVigentesByParametros(pvTipoDeNegociacao.IDPVTipoDeNegociacao, pvMoeda.IDPVMoeda);

            activity.abreSeletorPopup(TZ.TXT_TABELA_DE_CAMBIO(), tabelaDeCambios, (View)sender, (objSender, objE) =>
            {
                tabelaDeCambio = ObjectTypeHelper.Cast<TabelaDeCambio>(objE?.Parent?.GetItemAtPosition(objE.Position));
                ((EditText)sender).Text = tabelaDeCambio.Descricao;

                try
                {
                    // Resolves the table item for the due date. If that throws, its message is
                    // shown at the bottom and the item is set to null, so the table stays selected
                    // without an item.
                    tabelaDeCambioItem = GetTabelaDeCambioDataVencimento();
                }
                catch (Exception error)
                {
                    error.Message.MostraMensagem(DCMessagePosition.BOTTOM);
                    tabelaDeCambioItem = null;
                }

            }, () => { return DBNull.Value; }, null, (objSender, obE) =>
            {
                // Clearing resets only the table and its text; tabelaDeCambioItem keeps its last
                // value.
                tabelaDeCambio = null;
                ((EditText)sender).Text = string.Empty;
            });
        }

        /// <summary>
        /// Returns the freight modalities for a freight-type setting passed as an int; the q
        /// argument is not used.
        /// </summary>
        public static object PVPedidoBuscarFreteModalidade(int UtilizaFreteTipo, string q)
        {
            return PVPedidoBO.GetPVFreteModalidade(UtilizaFreteTipo);
        }

        private async void OvTXT_FreteTipo_Click(object sender, EventArgs e)
        {
            // The choices are the values of the PVFreteTipo enum, and each list item carries the
            // enum value in its ID.
            var freteTipos = await DroidUtils.EditText(() => typeof(PVFreteTipo).ToList<PVFreteTipo>(), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_tipo_do_frete), freteTipos, (View)sender, (objSender, objE) =>
            {
                var itemTabela = ObjectTypeHelper.Cast<enumEnum>(objE?.Parent?.GetItemAtPosition(objE.Position));
                pvFreteTipo = (PVFreteTipo)itemTabela.ID;
                ((EditText)sender).Text = pvFreteTipo.GetEnumDescription();

                // Shows the product price menu item unless PedidoFobComCobrancaFrete reports a FOB
                // order with freight charging for this freight type.
                iMenu.FindItem(Resource.Id.cm_item_PrecoProduto).SetVisible(!PVPedidoController.PedidoFobComCobrancaFrete(null, pvFreteTipo));

                // Locks the modality: the field is disabled and both the stored modality and the
                // text are set to the given value.
                void RemoverModalidadeFOB(PVFreteModalidade modalidade)
                {
                    ovTXT_FreteModalidade.Enabled = false;
                    pvFreteModalidade = modalidade;
                    ovTXT_FreteModalidade.Text = modalidade.GetEnumDescription();
                }
                // FOB always forces CobrarNotaEntrega. Other types re-enable the field and clear
                // its text but keep the stored modality, unless the decimal-places setting forces
                // EmbutidoNoPreco.
                if (pvFreteTipo == PVFreteTipo.FOB)
                {
                    RemoverModalidadeFOB(PVFreteModalidade.CobrarNotaEntrega);
                }
                else
                {
                    ovTXT_FreteModalidade.Enabled = true;
                    ovTXT_FreteModalidade.Text = null;

                    if (PVPedidoController.ConsiderarCasasDecimais == ConsiderarCasasDecimaisEnum.SomenteNaPosicaoDoPedidoDasOpcoesSemValorUnitario)
                    {
                        RemoverModalidadeFOB(PVFreteModalidade.EmbutidoNoPreco);
                    }
                }
            }, () => { return DBNull.Value; });
        }

        private async void OvTXT_FreteModalidade_Click(object sender, EventArgs e)
        {
            // The modality list depends on the negotiation type setting, so the handler stops with
            // a message when no setting is loaded.
            if (pvConfiguradorTipoNegociacao == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.err_falta_preencher, Resources.GetString(Resource.String.lbl_tipo_negociacao)), DCMessagePosition.BOTTOM);
                return;
            }

            var freteModalidades = await DroidUtils.EditText(() => PVPedidoBO.GetPVFreteModalidade((int)pvConfiguradorTipoNegociacao.UtilizaFreteTipo), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_modalidade), freteModalidades, (View)sender, (objSender, objE) =>
            {
                var itemTabela = ObjectTypeHelper.Cast<EntidadeGenerica>(objE?.Parent?.GetItemAtPosition(objE.Position));
                // Each list item keeps the enum number in Chave; for example, a Chave of "2"
                // becomes PVFreteModalidade value 2.
                pvFreteModalidade = (PVFreteModalidade)Convert.ToInt32(itemTabela.Chave);
                ((EditText)sender).Text = pvFreteModalidade.GetEnumDescription();
            }, () => { return DBNull.Value; });

        }

        private async void OvTXT_Cultura_Click(object sender, EventArgs e)
        {
            var culturas = await DroidUtils.EditText(() => new CulturaBO().GetListAtivasAsync(), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_cultura), culturas, (View)sender, (objSender, objE) =>
            {
                cultura = ObjectTypeHelper.Cast<Cultura>(objE?.Parent?.GetItemAtPosition(objE.Position));

                ((EditText)sender).Text = cultura.Descricao;

                // A new crop or a cleared crop also resets the season and drops any agricultural
                // trade product, since seasons are listed per crop.
                safra = null;
                ovTXT_Safra.Text = string.Empty;
                LimparProdutoAgricola();

            }, () => { return DBNull.Value; }, null, (objSender, obE) =>
            {
                cultura = null;
                ((EditText)sender).Text = string.Empty;
                safra = null;
                ovTXT_Safra.Text = string.Empty;
                LimparProdutoAgricola();
            });
        }

        private void LimparProdutoAgricola()
        {
            // Acts only when the order has a trade product id. It then clears the product, its
            // entity, its value and its quantity, and shows a notice. When there is nothing to
            // clear, no message appears.
            if (PVPedidoController.pvPedido.IDProdutoAgricolaTroca != null)
            {
                PVPedidoController.pvPedido.IDProdutoAgricolaTroca = null;
                PVPedidoController.pvPedido.ProdutoAgricolaTrocaEntidade = null;
                PVPedidoController.pvPedido.ValorProdutoAgricolaTroca = null;
                PVPedidoController.pvPedido.QuantidadeProdutoAgricolaTroca = null;
                DroidUtils.MostraMensagem(GetString(Resource.String.err_por_opcao), GravityFlags.Center);
            }
        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            // Only seasons in force are listed, unless the general order setting allows seasons
            // outside their validity period.
            bool apenasVigentes = true;
            if (cultura == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.err_falta_preencher, GetString(Resource.String.lbl_cultura)), DCMessagePosition.BOTTOM);
                return;
            }

            if (ConfiguradorGeralDePedido.PermitirExibirSafraForaVigencia)
            {
                apenasVigentes = false;
            }

            var safras = await DroidUtils.EditText(() => new SafraBO().GetListAtivasPorCulturaAsync(cultura.IDCultura, apenasVigentes), sender, true);

            activity.abreSeletorPopup(GetString(Resource.String.lbl_safra), safras, (View)sender, async (objSender, objE) =>
            {
                // The payment condition is reset on every season selection and every clear, before
                // the new season is stored.
                pvCondicaoPagamento = null;
                ovTXT_CondicaoPagamento.Text = string.Empty;

                safra = ObjectTypeHelper.Cast<Safra>(objE?.Parent?.GetItemAtPosition(objE.Position));

                ((EditText)sender).Text = safra.Descricao;

                // Awaited before the stock cycle is set, so the credit limit settings are
                // recalculated for the buyer group (null when there is none) before the cycle
                // changes.
                await PreencheConfiguracaoLimiteDeCredito(grupoDeCompra?.IDGrupoDeCompra);

                // The stock cycle follows the season. It is copied to the fragment and to the
                // order, and the order's IDEstoqueCiclo is taken from that entity. A season
                // without a cycle clears all three values.
                if (safra != null && safra.EstoqueCicloEntidade != null)
                {
                    EstoqueCiclo = safra.EstoqueCicloEntidade;
                    PVPedidoController.pvPedido.EstoqueCicloEntidade = safra.EstoqueCicloEntidade;
                    PVPedidoController.pvPedido.IDEstoqueCiclo = PVPedidoController.pvPedido.EstoqueCicloEntidade?.IDEstoqueCiclo;
                }
                else
                {
                    EstoqueCiclo = null;
                    PVPedidoController.pvPedido.IDEstoqueCiclo = null;
                    PVPedidoController.pvPedido.EstoqueCicloEntidade = null;
                }

            }, () => { return DBNull.Value; }, null, async (objSender, obE) =>
            {
                pvCondicaoPagamento = null;
                ovTXT_CondicaoPagamento.Text = string.Empty;
                safra = null;
                ((EditText)sender).Text = string.Empty;
                // Clearing the season repeats the same resets as a selection with no stock cycle:
                // credit limit settings are recalculated and the cycle is removed from the
                // fragment and the order.
                await PreencheConfiguracaoLimiteDeCredito(grupoDeCompra?.IDGrupoDeCompra);

                EstoqueCiclo = null;
                PVPedidoController.pvPedido.IDEstoqueCiclo = null;
                PVPedidoController.pvPedido.EstoqueCicloEntidade = null;
            });
        }

    }
}
