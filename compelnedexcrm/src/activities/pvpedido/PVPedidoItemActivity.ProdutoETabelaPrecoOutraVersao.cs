/*
 * Handles two selections on the order-item screen, choosing a product and choosing a price table,
 * and computes the commercial discount value. A product tap works out the most specific product
 * class from the visible class filters. It loads a first page of products and opens a searchable
 * popup. A pick there sets produto and calls alteraProduto. A price-table tap needs produto to be
 * set first. It asks PVPedidoItemRegras for the possible tables and opens a selector. A pick there
 * sets pvTabelaPreco and calls alteraTabelaDePreco. The discount method writes either to the
 * screen fields or to pvPedidoItem, depending on PodeVenderProdutoSemPreco.
 */
#pragma warning disable RCS1090, IDE1006
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.pvpedido {
/// <summary>
/// Activity que tem a responsabilidade de gerenciar a inclusão e alteração dos itens do pedido.
/// </summary>
public partial class PVPedidoItemActivity : CRMActivity {
    /// <summary>
    /// Gathers the class and superior-product filters, preloads up to 20 products and opens a popup
    /// whose search callback runs a new query for each typed text.
    /// </summary>
    async void ovTXT_ProdutoSelecionado_Click(Object sender, EventArgs e) {
        long? IDClasseDeProdutoMaisEspecifica = null;
        // When any class-level row is visible, the most specific class with an ID wins, in the
        // order Família, Linha, Marca, Grupo, then the base class. For example, if Família has no
        // ID but Linha does, Linha's ID is used.
        if (ovTR_Grupo.Visibility == ViewStates.Visible || ovTR_Marca.Visibility == ViewStates.Visible
                                                                      || ovTR_Linha.Visibility == ViewStates.Visible
                                                                      || ovTR_Familia.Visibility
                                                                      == ViewStates.Visible) {
            if (classeDeProdutoFamilia?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProdutoFamilia.IDClasseDeProduto;
            }
            else if (classeDeProdutoLinha?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProdutoLinha.IDClasseDeProduto;
            }
            else if (classeDeProdutoMarca?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProdutoMarca.IDClasseDeProduto;
            }
            else if (classeDeProdutoGrupo?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProdutoGrupo.IDClasseDeProduto;
            }
            else if (classeDeProduto?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProduto.IDClasseDeProduto;
            }
        }
        else {
            // With no class-level row visible, only the base class can filter.
            if (classeDeProduto?.IDClasseDeProduto != null) {
                IDClasseDeProdutoMaisEspecifica = classeDeProduto.IDClasseDeProduto;
            }
        }

        // The superior product filters only while its row is visible. A hidden row means no such
        // filter, even if produtoSuperior is set.
        long? IDProdutoSuperior = null;
        if (ovTR_ProdutoSuperior.Visibility == ViewStates.Visible)
            IDProdutoSuperior = produtoSuperior?.IDProduto;

        try {
            // The first load asks for page one (limit 20, offset 0) with no text query.
            this.listProduto = await DroidUtils.EditText(async () => {
                return await DCRdbWrapper.GetInstancia().GetProdutoDao()
                    .BuscaProdutoFiltrandoPorClasseDeProdutoOrderByDescricao(
                        IDClasseDeProdutoMaisEspecifica != null
                            ? IDClasseDeProdutoMaisEspecifica.Value
                            : null, vendedor.IDLocal,
                        false, 20, 0, IDProdutoSuperior, false, null, null, false);
            }, sender);
        }
        catch (Exception ex) {
            // The error is only shown. listProduto keeps whatever it held before, and the popup
            // below still opens with it.
            DroidUtils.MostraMensagem(ex.Message);
        }

        await abreSeletorPopupLimitadoAsync(GetString(Resource.String.produto), listProduto, (View)sender,
            (s, e) => {
                var pvSeletorDialog = (s as DialogEditTextObject);
                try {
                    // A negative position means no valid row was chosen, so the dialog stays open.
                    if (e.Position < 0) return;

                    produto = listProduto[e.Position];
                    ovTXT_ProdutoSelecionado.Text = produto.Descricao;
                    pvSeletorDialog.SeletorDialog.Dismiss();
                    // Runs after the dialog is dismissed, with the new produto already set and its
                    // description shown.
                    alteraProduto(true);
                }
                catch (Exception ex) {
                    // Any failure in the selection path closes the dialog and is not reported.
                    pvSeletorDialog.SeletorDialog?.Dismiss();
                }
            }, async query => {
                // An empty search text is turned into null, so the query runs without a text
                // filter.
                if (string.IsNullOrEmpty(query)) {
                    query = null;
                }

                // Visibility is checked again at search time. The class ID and superior product
                // are the values captured when the popup opened.
                if (ovTR_Grupo.Visibility == ViewStates.Visible || ovTR_Marca.Visibility == ViewStates.Visible
                                                                || ovTR_Linha.Visibility == ViewStates.Visible
                                                                || ovTR_Familia.Visibility == ViewStates.Visible) {
                    return await DCRdbWrapper.GetInstancia().GetProdutoDao()
                        .BuscaProdutoFiltrandoPorClasseDeProdutoOrderByDescricao(
                            IDClasseDeProdutoMaisEspecifica != null
                                ? IDClasseDeProdutoMaisEspecifica.Value
                                : null, vendedor.IDLocal, false, 20, 0, IDProdutoSuperior, false, query, null,
                            false);
                }
                else {
                    // When no class-level row is visible, search uses the basic product query. It
                    // filters by the IDClasseDeProduto member, not by the local variable worked
                    // out above.
                    return await DCRdbWrapper.GetInstancia().GetProdutoDao().BuscaProdutoBasicoOrderByDescricao(
                        true,
                        IDClasseDeProduto != null ? IDClasseDeProduto.Value : null, limit: 20, offset: 0,
                        idProdutoSuperior: IDProdutoSuperior);
                }
            });

        // Runs once the popup call has finished.
        OcultarValoresMonetarios();
    }

    /// <summary>
    /// Looks up the price tables that apply to the chosen product and opens a selector whose pick
    /// replaces the current table.
    /// </summary>
    async void ovTXT_TabelaPreco_Click(object sender, EventArgs e) {
        // A product must be chosen first. Otherwise a "select product" message is shown and
        // nothing is searched.
        if (produto == null) {
            DCUtils.MostraMensagem(GetString(Resource.String.selecione_entidade, GetString(Resource.String.produto)));
            return;
        }

        List<PVTabelaPreco> listTabelaPrecoPossiveis = null;
        try {
            var ret = await DroidUtils.EditText(async () => {
                ContainerBuscaPreco containerBusca;
                // When the order carries a campaign request, the search container also gets that
                // request ID and the client's latitude and longitude.
                if (pedido.IDCampanhaOfertaRequisicao != null) {
                    containerBusca = new ContainerBuscaPreco {
                        PedidoBonificado = pedido.PedidoBonificado,
                        IDPropPVPedidoCampanhaOfertaRequisicao = pedido.IDCampanhaOfertaRequisicao,
                        EstabelecimentoAlvo = PessoaPreco,
                        VendedorAlvo = vendedor,
                        Lat = LatitudeCliente,
                        Lng = LongitudeCliente
                    };
                }
                else {
                    containerBusca = new ContainerBuscaPreco {
                        PedidoBonificado = pedido.PedidoBonificado,
                        EstabelecimentoAlvo = PessoaPreco,
                        VendedorAlvo = vendedor
                    };
                }

                // The search receives the current IDTabelaPreco and IDTabelaPrecoGeral along with
                // the price table DAO.
                return await PVPedidoItemRegras.Instance.BuscaTabelaPreco(containerBusca, IDTabelaPreco,
                    IDTabelaPrecoGeral, DCRdbWrapper.GetInstancia().GetPVTabelaPrecoDao(), filtroCriteria: null);
            }, sender);

            // A null result leaves the list null, which is handled the same way as an empty one.
            listTabelaPrecoPossiveis = ret?.ListTabelaPrecoPossiveis;

            // With no possible table, the unit value shows zero, formatted with casasDecimais. The
            // selector is still opened.
            if (listTabelaPrecoPossiveis == null || listTabelaPrecoPossiveis.Count == 0) {
                ovTXT_ValorUnitarioItem.Text =
                    decimal.Zero.ToNumero(this.casasDecimais, false, false, this.CortaValorCalculoEExibicao);
            }

            abreSeletorPopup(GetString(Resource.String.tabela_de_preco), listTabelaPrecoPossiveis,
                (View)sender,
                (s, e) => {
                    if (e.Position < 0)
                        return;

                    pvTabelaPreco = listTabelaPrecoPossiveis[e.Position];
                    ovTXT_TabelaPrecoSelecionado.Text = pvTabelaPreco?.Descricao;
                    // The cached product price list is cleared before alteraTabelaDePreco runs, so
                    // the new table's prices are used.
                    list_possiveis_preco_produto = null;
                    alteraTabelaDePreco();

                    // Any earlier error text is cleared after a successful pick.
                    this.OvTXT_Erro.Text = string.Empty;
                }, () => DBNull.Value, habilitaNova: false);
        }
        catch (RegraNegocioException ex) {
            DCUtils.MostraMensagem(ex.Message);
        }
    }

    #region gerenciaDescontos

    private async Task CalculaDescontoComercialValor() {
        if (!await PodeVenderProdutoSemPreco()) {
            // Value-type tables work out the value as percentage times the table item's
            // CustoUnitario divided by CortadorDesconto. For example, 10 and 50 give a numerator
            // of 500. A null pvTabelaPrecoItem makes the result null.
            if (pvTabelaPreco?.TipoDescontoPadrao == TipoDescontoPadrao.Valor) {
                ValorDescontoComercial = (PercentualDescontoComercial * pvTabelaPrecoItem?.CustoUnitario) /
                                         CortadorDesconto;
                ovTXT_DescontoComercialValor.Text =
                    ValorDescontoComercial.ToNumero(this.casasDecimais);
            }
            else if (pvTabelaPreco?.TipoDescontoPadraoIncondicional ?? false) {
                CalcularDescontoIncondicionalValor();
            }
            else {
                // When no discount type applies, both discount value fields are left blank.
                ovTXT_DescontoIncondicionalValor.Text = string.Empty;
                ovTXT_DescontoComercialValor.Text = string.Empty;
            }
        }
        else {
            // Used when the product can be sold without a price. It takes the item's percentage (0
            // when null) applied to its ValorUnitarioSemTabela and divided by CortadorDesconto,
            // as the value-type branch does with the table item's CustoUnitario.
            pvPedidoItem.DescontoComercialValor =
                ((pvPedidoItem.DescontoComercialPercentual ?? 0) * pvPedidoItem.ValorUnitarioSemTabela) /
                CortadorDesconto;
        }
    }
    #endregion
#pragma warning restore RCS1090, IDE1006
}
}
