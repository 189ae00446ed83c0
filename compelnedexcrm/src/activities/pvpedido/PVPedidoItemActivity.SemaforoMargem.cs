/*
 * Handles the stock, freight, margin and delivery side of editing one order item, working on the
 * shared order in PVPedidoController.pvPedido and on this screen's pvPedidoItem, produto and
 * classeDeProduto. Stock panels are configured from the general order settings and then filled by
 * a balance query. VerificaSemaforo colours status indicators by running four checks in a fixed
 * order: percentage-discount campaigns, material-swap campaigns, per-unit payment conditions and
 * financial volume rules. Margin lookup comes last. BuscarMargem puts the edited item into the
 * order's item list so the margin calculation sees it, then undoes part of that change in a
 * finally block. Delivery fields are reset and then filled from location and forecast lookups.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Support.V4.View;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.constantes;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using Java.Util;
using Drarator.Commom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.utils.DroidUtils;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Exception = System.Exception;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Shows or hides the three stock panels according to configuradorGeralDePedido. Then,
        /// unless IDProduto is -1, it queries the balance for the order's branch and stock cycle
        /// and writes the first returned stock entry into the three value fields.
        /// </summary>
        private async Task MostraSaldoDisponivelFilial(long IDProduto)
        {
            if (configuradorGeralDePedido != null)
            {
                // Each panel is visible only when its own settings flag is on. Gone removes a
                // panel from the layout rather than leaving an empty gap.
                ovLL_SaldoDisponivelParaFilial.Visibility = configuradorGeralDePedido.ExibirQuantidadeEstoque ? ViewStates.Visible : ViewStates.Gone;
                ovLL_SaidaPrevista.Visibility = configuradorGeralDePedido.ExibirSaidaPrevistaEstoque ? ViewStates.Visible : ViewStates.Gone;
                ovLL_SaldoDisponivelFisico.Visibility = configuradorGeralDePedido.ExibirSaldoDisponivelFisico ? ViewStates.Visible : ViewStates.Gone;

                // This return leaves the whole method, so with no item the labels and buttons stay
                // as they were and no stock query is made, even for a valid IDProduto.
                if (pvPedidoItem == null)
                    return;

                // A blank configured name falls back to the matching TXT_ member for that label.
                // The same rule applies to the two lines below.
                ovLBL_SaldoDisponivelParaFilial.Text = configuradorGeralDePedido.NomenclaturaQuantidadeEstoque.IsNullOrEmpty() ? TZ.TXT_PVPVPEDIDO_QUANTIDADEESTOQUE() : configuradorGeralDePedido.NomenclaturaQuantidadeEstoque;
                ovLBL_SaidaPrevista.Text = configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque.IsNullOrEmpty() ? TZ.TXT_PVPEDIDO_SAIDAPREVISTAESTOQUE() : configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque;
                ovLBL_SaldoDisponivelFisico.Text = configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico.IsNullOrEmpty() ? TZ.TXT_PVPEDIDO_SALDODISPONIVELFISICO() : configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico;

                // All three buttons are hidden first, so after the else-if chain below at most one
                // of them is visible.
                ovBT_SaldoDisponivelParaFilial.Visibility = ViewStates.Gone;
                ovBT_SaidaPrevista.Visibility = ViewStates.Gone;
                ovBT_SaldoDisponivelFisico.Visibility = ViewStates.Gone;

                // The buttons follow a priority order: physical balance, then expected output,
                // then branch quantity. For example, if ExibirSaidaPrevistaEstoque and
                // ExibirQuantidadeEstoque are both true and the physical flag is false, only
                // ovBT_SaidaPrevista is shown.
                if (configuradorGeralDePedido.ExibirSaldoDisponivelFisico)
                    ovBT_SaldoDisponivelFisico.Visibility = ViewStates.Visible;
                else if (configuradorGeralDePedido.ExibirSaidaPrevistaEstoque)
                    ovBT_SaidaPrevista.Visibility = ViewStates.Visible;
                else if (configuradorGeralDePedido.ExibirQuantidadeEstoque)
                    ovBT_SaldoDisponivelParaFilial.Visibility = ViewStates.Visible;
            }

            // This block sits outside the configurador null check, so the query still runs when
            // there are no settings; in that case the panels keep their current visibility.
            if (IDProduto != -1)
            {
                //***************
                //validações para buscar do saldodisponível mostra loading horizontal, sujar o campo  e depois definir o mesmo não aceitando null;
                ContainerBuscaSaldoEstoqueParam param = new ContainerBuscaSaldoEstoqueParam();
                // Each list holds one element: the branch comes from the order header, not from
                // the item's delivery branch, and the stock cycle also comes from the order.
                param.ListaIDFilial = new List<long> { PVPedidoController.pvPedido.IDFilial };
                param.ListaIDProduto = new List<long> { IDProduto };
                param.IDCicloEstoque = PVPedidoController.pvPedido.IDEstoqueCiclo;

                // The business lookup is wrapped by DroidUtils.EditText, which receives the
                // branch-balance field together with the query.
                List<ContainerBuscaSaldoEstoque> retorno = await DroidUtils.EditText(() => new BuscaSaldoEstoqueBO().BuscarSaldoProduto(param), ovTXT_SaldoDisponivelParaFilial);

                // Each value comes from the first container's first stock entry. If the result or
                // its stock list is empty, FirstOrDefault yields the type's default before
                // ToNumero(4) is applied.
                ovTXT_SaldoDisponivelParaFilial.Text = retorno.Select(s => s.ListaEstoques.Select(s2 => s2.Quantidade).FirstOrDefault()).FirstOrDefault().ToNumero(4);
                ovTXT_SaidaPrevista.Text = retorno.Select(s => s.ListaEstoques.Select(s2 => s2.SaidaPrevista).FirstOrDefault()).FirstOrDefault().ToNumero(4);
                ovTXT_SaldoDisponivelFisico.Text = retorno.Select(s => s.ListaEstoques.Select(s2 => s2.SaldoDisponivelFisico).FirstOrDefault()).FirstOrDefault().ToNumero(4);
            }
        }

        /// <summary>
        /// Only products with per-unit freight are handled; for any other freight type FreteValor
        /// is left unchanged. This requires pvPedidoItem, its ProdutoEntidade and the order's
        /// CotacaoFrete to be non-null.
        /// </summary>
        private async Task CalculaFrete()
        {
            if (pvPedidoItem.ProdutoEntidade.TipoFrete == TabelaPrecoTipoFrete.POR_UNIDADE)
            {
                // Freight is calculated only when the order is in substitution mode, has a saved
                // freight quote (ID above 0), or ExisteProdutoDiferenteNoPedido returns true. In
                // every other case the item's freight value is cleared to null.
                if ((PVPedidoController.pvPedido.ModoSubstituicao || PVPedidoController.pvPedido.CotacaoFrete.IDPVCotacaoFrete > 0 || ExisteProdutoDiferenteNoPedido()))
                {
                    // A zero quantity clears the freight value instead of calling the calculation,
                    // so a zeroed item never keeps an old freight amount.
                    if (pvPedidoItem.Quantidade == 0)
                    {
                        pvPedidoItem.FreteValor = null;
                    }
                    else
                    {
                        // BOPVPedido.CalcularFrete receives both the whole order and the item, so
                        // the result can depend on the other items in the order.
                        await new BOPVPedido().CalcularFrete(PVPedidoController.pvPedido, pvPedidoItem);
                    }
                }
                else
                    pvPedidoItem.FreteValor = null;
            }
        }

        /// <summary>
        /// For request code 3 this returns before base.OnActivityResult and before any
        /// recalculation. Every other code rebuilds FormElements, calls the base handler, then
        /// either reselects the price table or recalculates the values, and finally refreshes the
        /// per-ton freight control.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 3)
            {
                return;
            }

            // FormElements is static on CRMActivity, so rebuilding it from ovTL_Parent here
            // replaces the form element list for every screen that reads it.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent, false, false, false);
            base.OnActivityResult(requestCode, resultCode, data);

            // This branch runs when editing outside substitution mode, when the delivery branch
            // differs from IDFilialEntregaOld, and when the negotiation type does not allow all
            // delivery branches.
            if (!ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao
                && IDFilialEntregaOld != pvPedidoItem.IDFilialEntrega
                    && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFilialEntregaTipo != PVUtilizaFilialEntregaTipo.TODAS)
            {
                // A new delivery branch can change which price tables apply, so the first table is
                // reselected here instead of recalculating with the old one.
                await OvTXT_TabelaPreco_SelecionaPrimeiro();
                // The new branch is recorded so a later result with the same branch goes to the
                // recalculation branch instead of reselecting the table again.
                IDFilialEntregaOld = pvPedidoItem.IDFilialEntrega;
            }
            else if (!ModoVisualizacaoItem || PVPedidoController.pvPedido.ModoSubstituicao)
            {
                // Items under a percentage-discount campaign are recalculated with a different set
                // of positional flags from other items; what each flag means is set by
                // CalculaValorUnitarioETotal.
                if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.DESCONTO_PERCENTUAL)
                    await CalculaValorUnitarioETotal(false, false, false, false, true, false, false, false, 0, true, false);
                else
                {
                    await CalculaValorUnitarioETotal(false, false, false, false, true, true, false, true, 0,
                    false);
                }
            }

            // The negotiated per-unit freight takes precedence, and the calculated value is used
            // only when the negotiated one is null. This runs for every request code except 3,
            // including in view mode.
            ControleCampoValorPorTonelada(pvPedidoItem.FreteValorPorUnidadeNegociado != null ? pvPedidoItem.FreteValorPorUnidadeNegociado : pvPedidoItem.FreteValorUnitarioCalculado);
        }

        /// <summary>
        /// Hides a fixed group of warranty, calculator, delivery, commission, price, discount,
        /// product-hierarchy and document-transfer fields. Nothing in this method makes them
        /// visible again.
        /// </summary>
        public void EsconderCampos()
        {
            // The chained assignment sets the warranty-start row and its text field to Gone in one
            // statement.
            ovLL_DataInicioGarantia.Visibility = ovTXT_DataInicioGarantia.Visibility = ViewStates.Gone;
            ovLL_ValorGarantia.Visibility = ViewStates.Gone;
            ovLL_Calculadora.Visibility = ViewStates.Gone;
            ovTR_QuantidadeParaEntregaItem.Visibility = ViewStates.Gone;
            ovTR_SafraCultura.Visibility = ViewStates.Gone;
            ovTR_PercentualComissao.Visibility = ViewStates.Gone;
            ovTR_Agente.Visibility = ViewStates.Gone;
            ovTR_PercentualFatorDescontoComissao.Visibility = ViewStates.Gone;
            ovTR_PrecoTabela.Visibility = ViewStates.Gone;
            ovTR_TabelaPreco.Visibility = ViewStates.Gone;
            ovTR_CampanhaOferta.Visibility = ViewStates.Gone;
            ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Gone;
            ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Gone;
            ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
            ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Gone;
            ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Gone;
            ovTR_DescontoOfertaPercentual.Visibility = ViewStates.Gone;
            ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Gone;
            ovTR_ValorUnitarioLiquidoItem.Visibility = ViewStates.Gone;
            ovTR_Grupo.Visibility = ViewStates.Gone;
            ovTR_Marca.Visibility = ViewStates.Gone;
            ovTR_Linha.Visibility = ViewStates.Gone;
            ovTR_Familia.Visibility = ViewStates.Gone;
            ovTXT_PagadorTransferenciaDocumental.Visibility = ViewStates.Gone;
            ovTXT_PercentualCliente.Visibility = ViewStates.Gone;
            ovTXT_PercentualEmpresa.Visibility = ViewStates.Gone;
            ovLBL_PagadorTransferenciaDocumental.Visibility = ViewStates.Gone;
            ovLBL_PercentualCliente.Visibility = ViewStates.Gone;
            ovLBL_PercentualEmpresa.Visibility = ViewStates.Gone;
        }


        /// <summary>
        /// Keeps the action bar's navigation selection in step with the page the user swipes to.
        /// The page position is used directly as the navigation item index, so tab order must match
        /// page order.
        /// </summary>
        public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
        {
            ActionBar _bar;
            public ViewPageListenerForActionBar(ActionBar bar)
            {
                _bar = bar;
            }

            public override void OnPageSelected(int position)
            {
                _bar.SetSelectedNavigationItem(position);
            }

        }

        /// <summary>
        /// No evento de Troca de Materiais é validado quais os materiais ofertados que o cliente tem direito de escolha
        /// e os materiais que o cliente optou, essa comparação de materiais tem que ser feita pela CLASSE,
        /// Por exemplo:
        /// Campanha Troca de Materiais em MILHO SILO, quando a CULTURA é MILHO, o produto 'X' é de SILO e o produto 'Z' não é de SILO
        /// Porém pode acontecer de quando for criado essa campanha e os produtos relacionados a ela for 
        /// MILHO SILO - Produtos relacionados 'X' e 'Z', que o produto 'Z' seja desativado e ao fechar tela percebe-se que o botão "TAG" de Materiais de Escolha
        /// Continue com o bordo VERMELHO e com o total de materiais abaixo do valor de escolha, isso acontece por que o sistema está comparando todos os itens que a campanha disponibiliza para o sistema
        /// Com todos os itens que o cliente foi escolhendo. 
        /// </summary>
        public async Task VerificaSemaforo()
        {
            // Items with no quantity that are not discount items skip every check, and the
            // indicators keep their previous colours. The discount and payment-condition sections
            // below return on their first failure, so the later sections, including the margin
            // colouring, do not run after a red result there.
            if (pvPedidoItem.Quantidade <= 0 && !pvPedidoItem.ExibirItemDesconto)
                return;

            List<PVCampanhaOferta> ListaCampanhaOfertaProduto;
            List<PVPedidoItem> lstItensAtendidosPelaCampanha;
            List<PVPedidoItem> lstItensAtendidosPelaClassesCampanha;
            List<ContainerCalculaMargemFamilia> listFamilias = new List<ContainerCalculaMargemFamilia>();

            #region -> TIPO CAMPANHA OFERTA DESCONTO PERCENTUAL

            // Collects the percentage-discount campaigns attached to any order item of the current
            // product. A campaign linked to two such items appears twice in the list, and each
            // copy is checked with the same result.
            ListaCampanhaOfertaProduto = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == produto.IDProduto).SelectMany(x =>
                                        x.ListaCampanhaOfertaItem.Where(s => s.PVCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.DESCONTO_PERCENTUAL)).Select(s => s.PVCampanhaOferta).ToList();


            // Auxiliary campaign entries are added only when the item has a nonzero reference
            // promotional discount and the auxiliary list is not empty.
            if (pvPedidoItem.DescontoPromocionalReferencia != 0 && PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Count > 0)
                ListaCampanhaOfertaProduto.AddRange(PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Where(s => s.PVCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.DESCONTO_PERCENTUAL).Select(s => s.PVCampanhaOferta).ToList());

            if (ListaCampanhaOfertaProduto != null && ListaCampanhaOfertaProduto.Count > 0)
            {
                foreach (PVCampanhaOferta pvCampanhaOfertaItem in ListaCampanhaOfertaProduto)
                {
                    // The base total is the sum of ValorTotalLiquido over items of this product
                    // that are linked to this campaign. For example, two linked items of 600 and
                    // 300 give 900.
                    decimal valorTotal = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == produto.IDProduto
                           && x.ListaCampanhaOfertaItem.Any(s => s.IDPVCampanhaOferta == pvCampanhaOfertaItem.IDPVCampanhaOferta)).Sum(x => x.ValorTotalLiquido);

                    if (PVPedidoController.pvPedido.Itens.Where(v => !PVPedidoController.pvPedido.ModoSubstituicao).Any(v => !(v.ExibirItemDescontoCampanhaOferta || v.ExibirItemDescontoCampanhaOferta)) &&
                        PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar != null && PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Count > 0)
                    {
                        // When the condition above holds, the order totals of the auxiliary
                        // percentage-discount entries are added to the base total.
                        valorTotal += PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Where(s => s.PVCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.DESCONTO_PERCENTUAL).Sum(x => x.Pedido.ValorTotalLiquido);
                    }

                    // A campaign minimum above the total turns St_Descontos red and ends the
                    // method. For example, a minimum of 1000 against a total of 900 stops here,
                    // and no later indicator is evaluated.
                    if (pvCampanhaOfertaItem.ValorMinimoCampanha > valorTotal)
                    {
                        St_Descontos.ColorRed();
                        return;
                    }
                }
            }
            #endregion

            #region -> TIPO CAMPANHA OFERTA TROCA DE MATERIAIS
            // Collects the material-swap campaigns from items of this product. Items are left out
            // when they carry a seed-energy bonus campaign item whose swap-item ID, or the first
            // item-swap ID under it, matches the item's IDPVCampanhaTrocaItem.
            ListaCampanhaOfertaProduto = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == produto.IDProduto &&
                    !x.ListaCampanhaOfertaItem.Any(s => s.PVCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.BONIFICACAO_ENERGIA_SEMENTE &&
                    (x.IDPVCampanhaTrocaItem.Contains(s.IDPVCampanhaTrocaItem.ToString()) || x.IDPVCampanhaTrocaItem.Contains(s.PVCampanhaTrocaItem.PDCampanhaTrocaItemItemTroca.Select(z => z.IDPVCampanhaTrocaItemItemTroca).FirstOrDefault().ToString()))))
                        .SelectMany(x => x.ListaCampanhaOfertaItem.Where(s => s.PVCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TROCA_MATERIAIS)).Select(s => s.PVCampanhaOferta).OrderBy(s => s.TipoCampanhaOferta).ToList();


            foreach (PVCampanhaOferta pvCampanhaOfertaItem in ListaCampanhaOfertaProduto)
            {
                // These are the other order items, of other products, that share the current
                // product class.
                lstItensAtendidosPelaClassesCampanha = PVPedidoController.pvPedido.Itens.Where(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto && x.IDProduto != produto.IDProduto).ToList();

                // These are the other order items, of other products, that are linked to this
                // campaign.
                lstItensAtendidosPelaCampanha = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto != produto.IDProduto &&
                    x.ListaCampanhaOfertaItem.Count(s => s.IDPVCampanhaOferta == pvCampanhaOfertaItem.IDPVCampanhaOferta) > 0).ToList();

                // Class items that are already linked to the campaign are removed by
                // IDPVPedidoItem, so no item is counted in both lists.
                lstItensAtendidosPelaClassesCampanha = lstItensAtendidosPelaClassesCampanha.Where(x => !lstItensAtendidosPelaCampanha.Select(y => y.IDPVPedidoItem).Contains(x.IDPVPedidoItem)).ToList();

                if (PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar != null && PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Count > 0)
                {
                    lstItensAtendidosPelaCampanha.AddRange(PVPedidoController.pvPedido.ListaCampanhaOfertaItemAuxiliar.Select(s => s.Pedido).ToList());
                }

                // The list is reset for each campaign so that families from a previous iteration
                // cannot match here.
                listFamilias = new List<ContainerCalculaMargemFamilia>();

                // Families are calculated only when some other item shares the class. Otherwise
                // listFamilias stays empty, Familia is null, and the condition below skips this
                // campaign without marking anything red.
                if (lstItensAtendidosPelaClassesCampanha != null && lstItensAtendidosPelaClassesCampanha.Count > 0)
                    listFamilias = await new ContainerCalculaMargemBO().CalculaItensFamilia(PVPedidoController.pvPedido);
                // This test reads the campaign of the current loop iteration.
                if (pvCampanhaOfertaItem.ListaCampanhaOfertaTroca.Count > 0 || pvCampanhaOfertaItem.ListaClasse.Count > 0)
                {
                    // The family is matched either by the current product's item or by the current
                    // product class, whichever entry comes first.
                    ContainerCalculaMargemFamilia Familia = listFamilias.FirstOrDefault(x => (x.Item != null && x.Item.Item.IDProduto == produto.IDProduto)
                  || (x.Classe != null && x.Classe.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto));

                    // The swap check runs when the family's item campaign or class campaign is one
                    // of this offer's swap campaigns, or when the family has no item and its class
                    // has no swap campaign.
                    if ((Familia != null &&
                        ((Familia.Item != null && Familia.Item.PvCampanhaTroca != null && pvCampanhaOfertaItem.ListaCampanhaOfertaTroca.Any(x => x.PVCampanhaTroca.IDPVCampanhaTroca == Familia.Item.PvCampanhaTroca.IDPVCampanhaTroca))
                            || (Familia.Classe != null && Familia.Classe.PvCampanhaTroca != null && pvCampanhaOfertaItem.ListaCampanhaOfertaTroca.Any(x => x.PVCampanhaTroca.IDPVCampanhaTroca == Familia.Classe.PvCampanhaTroca.IDPVCampanhaTroca))
                            || (Familia.Item == null && Familia.Classe.PvCampanhaTroca == null))))
                    {
                        // existe becomes true as soon as any swap option is satisfied, and both
                        // loops then stop. If no option is satisfied, the campaign is unmet.
                        bool existe = false;
                        decimal quantidadePedidoItem;

                        foreach (PVCampanhaTrocaItem campanhaTrocaItem in pvCampanhaOfertaItem.ListaCampanhaTrocaItem)
                        {
                            foreach (PVCampanhaTrocaItemItemTroca campanhaTrocaItemTroca in campanhaTrocaItem.PDCampanhaTrocaItemItemTroca)
                            {
                                // The ordered quantity is reset for each swap option, so a value
                                // read for one option cannot satisfy the next one.
                                quantidadePedidoItem = 0;
                                // For a product family, an option for another product keeps existe
                                // false. A matching option takes the Quantidade of the first order
                                // item found by the filter below, not a sum over all matching
                                // items.
                                if (Familia.Item?.Item != null)
                                {
                                    if (Familia.Item.Item.IDProduto != campanhaTrocaItemTroca.IDProdutoItemTroca)
                                        existe = false;
                                    else
                                    {
                                        quantidadePedidoItem = PVPedidoController.pvPedido.Itens.Where(x => x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItem.IDPVCampanhaTrocaItem.ToString()) || x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItemTroca.IDPVCampanhaTrocaItemItemTroca.ToString())
                                        && x.IDProduto == campanhaTrocaItemTroca.IDProdutoItemTroca).Select(x => x.Quantidade).FirstOrDefault();
                                    }
                                }
                                else if (Familia.Classe != null && classeDeProduto != null)
                                {
                                    // For a class family, when the current class is among the
                                    // campaign's class products and the family quantity differs
                                    // from the campaign quantity, the quantity comes from the
                                    // first linked item of that class.
                                    if (Familia.ClasseCampanha.ProdutosClasse.Select(s => s.ClasseDeProdutoEntidade).Any(x => x.IDClasseDeProduto == classeDeProduto.IDClasseDeProduto) && Familia.Classe.Quantidade != Familia.ClasseCampanha.Quantidade)
                                    {
                                        quantidadePedidoItem = PVPedidoController.pvPedido.Itens.Where(x => x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItem.IDPVCampanhaTrocaItem.ToString()) || x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItemTroca.IDPVCampanhaTrocaItemItemTroca.ToString())
                                                        && x.IDClasseDeProduto == classeDeProduto.IDClasseDeProduto).Select(x => x.Quantidade).FirstOrDefault();
                                    }
                                    else try
                                        {
                                            // Otherwise existe depends on whether the option's
                                            // product is in the class's product list. A lookup
                                            // that throws, for example because no class entry
                                            // matches, leaves existe and the quantity unchanged.
                                            existe =  (Familia.ClasseCampanha.ProdutosClasse.Where(x => x.ClasseDeProdutoEntidade.IDClasseDeProduto==classeDeProduto.IDClasseDeProduto)).FirstOrDefault().ListProduto
                                                .Contains(campanhaTrocaItemTroca.IDProdutoItemTroca);

                                            // When the product is listed, the quantity is read
                                            // from the first order item of that product within the
                                            // current class.
                                            if (existe)
                                                quantidadePedidoItem = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == campanhaTrocaItemTroca.IDProdutoItemTroca && x.IDClasseDeProduto==classeDeProduto.IDClasseDeProduto).Select(x => x.Quantidade).FirstOrDefault();
                                        } catch (Exception ex) { }


                                    // For aggregated-treatment products, the quantity is read
                                    // again by swap link and product whenever the option's product
                                    // is in the class list, replacing the value set above.
                                    if (produto.TipoProduto == TipoProduto.TRATAMENTO_AGREGADO)
                                    {                                        
                                        try
                                        {
                                          if((Familia.ClasseCampanha.ProdutosClasse.Where(x => x.ClasseDeProdutoEntidade.IDClasseDeProduto == classeDeProduto.IDClasseDeProduto)).FirstOrDefault().ListProduto
                                          .Contains(campanhaTrocaItemTroca.IDProdutoItemTroca))
                                                quantidadePedidoItem = PVPedidoController.pvPedido.Itens.Where(x => x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItem.IDPVCampanhaTrocaItem.ToString()) || x.IDPVCampanhaTrocaItem.Contains(campanhaTrocaItemTroca.IDPVCampanhaTrocaItemItemTroca.ToString())
                                            && x.IDProduto == campanhaTrocaItemTroca.IDProdutoItemTroca).Select(x => x.Quantidade).FirstOrDefault();
                                        }
                                        catch (Exception ex) { }
                                                                                    
                                    }

                                }

                                // Negative quantities are treated as 0 before the comparison.
                                quantidadePedidoItem = quantidadePedidoItem < 0 ? 0 : quantidadePedidoItem;

                                // An option is met when it requires a positive quantity and the
                                // order has at least that much. For example, 12 ordered against 10
                                // required is met, while an option requiring 0 is never met by
                                // quantity.
                                if (campanhaTrocaItemTroca.Quantidade > 0 && quantidadePedidoItem >= campanhaTrocaItemTroca.Quantidade)
                                    existe = true;

                                if (existe)
                                    break;
                            }

                            if (existe)
                                break;
                        }

                        //TIPO CAPANHA TROCA COM BOLÃO
                        if (ListaCampanhaOfertaProduto.Count == 0)
                            existe = true;

                        // An unmet campaign turns St_Valor red, and St_HaTrocaMaterial too when it
                        // exists. There is no return, and the margin section later does not
                        // recolour St_Valor, so this red stays.
                        if (!existe)
                        {
                            St_Valor.ColorRed();
                            if (St_HaTrocaMaterial != null)
                                St_HaTrocaMaterial.ColorRed();
                        }
                    }
                }

            }
            #endregion

            #region -> CONDIÇÃO DE PAGAMENTO
            List<PVCondicaoPagamento> ListaCondicaoPagamentoProduto;
            // Collects per-unit payment conditions from order items of the current product. One
            // condition can appear more than once if several items share it.
            ListaCondicaoPagamentoProduto = PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == produto.IDProduto).SelectMany(x =>
                                        x.CondicoesPagamentoProduto.Where(s => s.TipoCondicaoPagamento == CondicaoPagamento.POR_UNIDADE)).ToList();

            if (ListaCondicaoPagamentoProduto != null && ListaCondicaoPagamentoProduto.Count > 0)
            {
                foreach (PVCondicaoPagamento pvCondicaoPagamento in ListaCondicaoPagamentoProduto)
                {
                    // Only conditions with a positive minimum rule for this product are checked.
                    if (pvCondicaoPagamento.ProdutosValorMinimo.Count(s => s.IDProduto == produto.IDProduto && s.ValorRegra > 0) > 0)
                    {
                        // Outside view mode, the quantity is the item's own quantity plus the
                        // quantities of same-product order items linked to this condition; in view
                        // mode it is 0. For example, 5 here plus 10 on linked items gives 15.
                        decimal quantidade = !ModoVisualizacaoItem ? pvPedidoItem.Quantidade +
                            PVPedidoController.pvPedido.Itens.Where(x => x.IDProduto == produto.IDProduto &&
                            x.CondicoesPagamentoProduto.Count(s => s.IDPVCondicaoPagamento == pvCondicaoPagamento.IDPVCondicaoPagamento) > 0).Sum(x => x.Quantidade) : 0;

                        // The first rule for this product is compared with the quantity. A rule of
                        // 20 against 15 turns the unit and total indicators red and ends the
                        // method. A null rule value compares as false and passes.
                        if (pvCondicaoPagamento.ProdutosValorMinimo?.FirstOrDefault(x => x.IDProduto == produto.IDProduto)?.ValorRegra > quantidade)
                        {
                            St_ValorUnitario.ColorRed();
                            St_ValorTotal.ColorRed();
                            return;
                        }
                    }
                }
            }

            #endregion
            List<PVCampanhaOfertaVolumeFinanceiro> lstRegraVolumeFinanceiro = PVPedidoController.pvPedido.ListaRegraVolumeFinanceiro;

            if (lstRegraVolumeFinanceiro != null && lstRegraVolumeFinanceiro.Count > 0)
            {
                // A saved item (ID above 0) matches rules by its own item ID, while an unsaved
                // item matches by product. Rules that match neither way are dropped.
                lstRegraVolumeFinanceiro = lstRegraVolumeFinanceiro.Where(s => s.Itens.Any(x => pvPedidoItem.IDPVPedidoItem > 0 ? x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem : x.IDProduto == produto.IDProduto)).ToList();
            }

            if (lstRegraVolumeFinanceiro != null && lstRegraVolumeFinanceiro.Count > 0)
            {
                // Any remaining rule whose total limit has not been reached turns St_Valor red.
                // There is no return, so the margin section still runs.
                if (lstRegraVolumeFinanceiro.Any(s => !s.TotalLimiteAtingido))
                    St_Valor.ColorRed();
            }

            try
            {
                // The margin results are searched at item level by product and at class level by
                // class. Either result may be null.
                List<ContainerCalculaMargem> lstITensMargem = await PVPedidoController.pvPedido.GetListaItensCalculadosMargemAsync();
                ContainerCalculaMargemItem itemRetornoMargem = lstITensMargem?.SelectMany(x => x.ListItens).FirstOrDefault(x => x.Item.IDProduto == produto.IDProduto);
                ContainerCalculaMargemClasse itemRetornoMargemClasse = lstITensMargem?.SelectMany(x => x.ListClasses).FirstOrDefault(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto);

                // All three indicators start red. They change to yellow or green only when a
                // positive limit exists and its status is 1 or 0, so any other status stays red.
                St_ValorUnitario.ColorRed();
                St_ValorTotal.ColorRed();
                St_Descontos.ColorRed();

                // The item-level limit takes precedence over the class limit. For example, an item
                // limit of 0 with a class limit of 5 and status 0 falls through to the class
                // branch and turns the indicators green.
                if ((itemRetornoMargem?.LimiteMargemDigitaPedido ?? 0) > 0)
                {
                    if (itemRetornoMargem?.PercentualMargemDigitaPedidoStatus == 1)
                    {
                        St_ValorUnitario.ColorYellow();
                        St_ValorTotal.ColorYellow();
                        St_Descontos.ColorYellow();
                    }
                    else if (itemRetornoMargem?.PercentualMargemDigitaPedidoStatus == 0)
                    {
                        St_ValorUnitario.ColorGreen();
                        St_ValorTotal.ColorGreen();
                        St_Descontos.ColorGreen();
                    }
                }
                else if ((itemRetornoMargemClasse?.LimiteMargemDigitaPedido ?? 0) > 0)
                {
                    if (itemRetornoMargemClasse?.PercentualMargemDigitaPedidoStatus == 1)
                    {
                        St_ValorUnitario.ColorYellow();
                        St_ValorTotal.ColorYellow();
                        St_Descontos.ColorYellow();
                    }
                    else if (itemRetornoMargemClasse?.PercentualMargemDigitaPedidoStatus == 0)
                    {
                        St_ValorUnitario.ColorGreen();
                        St_ValorTotal.ColorGreen();
                        St_Descontos.ColorGreen();
                    }
                }
                else if ((itemRetornoMargem?.LimiteMargemDigitaPedido ?? 0) > 0 || (itemRetornoMargemClasse?.LimiteMargemDigitaPedido ?? 0) > 0)
                {
                    St_ValorUnitario.ColorGreen();
                    St_ValorTotal.ColorGreen();
                    St_Descontos.ColorGreen();
                }
            }
            catch (Exception e)
            {
                // If an error is thrown after the reset to red, the indicators stay red and the
                // exception is passed to Server.TratarException.
                Server.TratarException(e);
            }
        }

        public async Task<ContainerExibirMargem> BuscarMargem()
        {
            try
            {
                // The screen's fields are validated and copied into the item first. A rejection
                // returns null, just as an error does further down.
                if (!await AssociaValoresCampos(false, false))
                {
                    return null;
                }

                // A new, unsaved item (ID -1) is appended to the order and its net total is
                // recalculated, so the margin calculation includes it.
                if (pvPedidoItem != null && pvPedidoItem.IDPVPedidoItem == -1)
                {
                    PVPedidoController.pvPedido.Itens.Add(pvPedidoItem);
                    PVPedidoItemBO.RecalcularValorTotalItemLiquido(pvPedidoItem);
                }

                List<PVPedidoItem> itens = new List<PVPedidoItem>();

                // In substitution mode, the substitution list is swapped in as Itens for the
                // duration of the calculation, and the original list is kept in itens.
                if (PVPedidoController.ModoSubstituicao)
                {
                    itens = PVPedidoController.pvPedido.Itens;
                    PVPedidoController.pvPedido.Itens = PVPedidoController.pvPedido.ItensSubstituicao;
                }

                PVPedidoItem ItemAntigo = null;
                // A saved item's stored copy is replaced by the edited instance. The finally block
                // does not put the old instance back, so the edited item remains in the list
                // afterwards.
                if (pvPedidoItem != null && pvPedidoItem.IDPVPedidoItem != -1)
                {
                    ItemAntigo = PVPedidoController.pvPedido.Itens.FirstOrDefault(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem);
                    if (ItemAntigo != null)
                    {
                        PVPedidoController.pvPedido.Itens.Remove(ItemAntigo);
                    }
                    PVPedidoController.pvPedido.Itens.Add(pvPedidoItem);
                }

                ContainerExibirMargem RetornoMargem;
                try
                {
                    // The calculation uses the web access profile and receives both the modified
                    // order and the current item.
                    RetornoMargem = await new ExibirMargemBO().BuscarAcessoECalcularMagemAsync(
                    new ContainerExibirMargemParam
                    {
                        IDPerfilAcesso = MobileContext.Instance.getIdPerfilAcessoWeb(),
                        ContainerCalculaMargemGeralParam = new ContainerCalculaMargemGeralParam()
                        {
                            Pedido = PVPedidoController.pvPedido,
                            Item = pvPedidoItem
                        }
                    }, true);
                }
                finally
                {
                    // The original list is restored first, so the RemoveAll below runs on the
                    // normal item list. In substitution mode, that list is where a new item was
                    // added above.
                    if (PVPedidoController.ModoSubstituicao)
                    {
                        PVPedidoController.pvPedido.Itens = itens;
                    }

                    // This removes every item with ID -1 from the order, not just this one.
                    if (pvPedidoItem != null && pvPedidoItem.IDPVPedidoItem == -1)
                        PVPedidoController.pvPedido.Itens.RemoveAll(s => s.IDPVPedidoItem == -1);
                }

                return RetornoMargem;
            }
            catch (Exception e)
            {
                // The error message is shown to the user and the method falls through to return
                // null.
                DroidUtils.MostraMensagem(e.Message);
            }

            return null;
        }

        /// <summary>
        /// Clears the location, forecast and delivery-point fields, then fills them again only when
        /// the quantity is positive. A zero quantity leaves all four null, while ErpLocalizacao
        /// keeps its previous value.
        /// </summary>
        private async Task AssociaCamposInformacoesEntrega()
        {
            //**************************************************
            //** ASSOCIAÇÃO DAS INFORMAÇÕES DE ENTREGA
            MinhaLocalizacaoAtual = null;
            PrevisaoEntregaItem = null;
            IDPontoDeEntrega = null;
            DescricaoPontoEntrega = null;

            if (pvPedidoItem.Quantidade > 0)
            {
                // The delivery location is looked up with a first argument of 0 and the item's
                // modality.
                ErpLocalizacao = await new PVPedidoBO().BuscarLocalizacaoEntrega(0, pvPedidoItem.IDModalidade);

                if (pvEntregaParametro.BuscaPrevisaoEntrega)
                {
                    try
                    {
                        // The first breakdown of the first forecast becomes the item's delivery
                        // forecast; later forecasts and breakdowns are ignored.
                        List<PVPrevisaoEntregaItem> ListaPrevisoes = await new PVPedidoBO().BuscarPrevisoesItem(pvPedidoItem, PVPedidoController.pvPedido);

                        if (ListaPrevisoes.Count > 0)
                        {
                            PVPrevisaoEntregaDesdobramento prevDesdobramento = ListaPrevisoes[0].PVPrevisaoEntregaDesdobramento[0];
                            PrevisaoEntregaItem = prevDesdobramento;
                        }
                    }
                    catch (BusinessException e)
                    {
                        // Business errors are shown to the user and other errors go to
                        // RegrasException.TratarException. In both cases the location steps below
                        // still run.
                        DroidUtils.MostraMensagem(e.Message);
                    }
                    catch (Exception e)
                    {
                        CRM.Regras.RegrasException.TratarException(e);
                    }
                }


                // The current location is looked up only when at least one distance or modality
                // delivery setting is on.
                if (pvEntregaParametro.EntregaDistanciaRota ||
                    pvEntregaParametro.EntregaDistanciaPontoEntrega ||
                    pvEntregaParametro.EntregaModalidadesRota ||
                    pvEntregaParametro.EntregaModalidadesPonto)
                {
                    try
                    {
                        // The value passed in is null, because the field was reset at the top of
                        // this method.
                        MinhaLocalizacaoAtual = await new PVEntregaBO().BuscarMinhaLocalizacao(MinhaLocalizacaoAtual);

                        // The delivery point ID and description come from the location. If the
                        // lookup throws, both stay null from the reset.
                        IDPontoDeEntrega = MinhaLocalizacaoAtual?.IDPontoDeEntrega;
                        DescricaoPontoEntrega = MinhaLocalizacaoAtual?.DescricaoPontoEntrega;
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
        }

        #region "Validações"
        private async Task VerificaSeExibeCotaDisponivel()
        {
            // The quota is shown when the real-time message or individual quota control is on, the
            // quota is daily, and the panel is either hidden or shows zero. Short-circuiting means
            // the text is parsed as a decimal only while the panel is visible.
            if ((PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirMensagemCotaTempoRealPedido ||
                PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.TipoControleCotaProduto == PVTipoControleCotaProduto.INDIVIDUALIZADO) &&
                PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaCota == PVUtilizaCotaTipo.DIARIA &&
                (ovLL_CotaDisponivelProduto.Visibility == ViewStates.Gone || Convert.ToDecimal(ovTXT_CotaDisponivelProduto.Text) == 0))
            {
                ovLL_CotaDisponivelProduto.Visibility = ViewStates.Visible;
                // Making the panel visible before the lookup means a later call parses this text
                // and fetches again only while it reads zero.
                ovTXT_CotaDisponivelProduto.Text = Convert.ToString(await BuscaCota());
            }
        }
        #endregion

        private Task<ContainerBuscaPrecoRetorno> BuscaPrecoTabelaPreco()
        {
            // Delegates to BuscaPreco with the selected price table's ID, so pvTabelaPreco must
            // already be set.
            return BuscaPreco(pvTabelaPreco.IDPVTabelaPreco);
        }
    }
}
