/*
 * Builds price-lookup, product-search and commission requests for an order item and passes them to
 * business objects. Each request is filled from the order held in PVPedidoController.pvPedido and
 * from the activity's current item and input fields. getBuscaPrecoAsync and
 * PreencheListProdutoAsync copy order header values into a parameter container, pick the same base
 * date for the payment condition, and use -1 where an id is absent. getBuscaPrecoAsync may load
 * missing billing or delivery locations onto the shared order, so later readers see them.
 * AdicionalGerenciaComissaoAsync reads the quantity, discount and commission text fields and the
 * last price-lookup result, recomputes the commission percentage and writes it back to the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using CRM.Regras.regras;
using Android.Content.PM;
using Android.Graphics.Drawables;
using CRM.Entidades;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using CRM.Entidades.enums;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM.Entidades.container;
using CRM.DAO;
using Android.Views.InputMethods;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Returns null when no product is selected or when any step throws, so callers must read
        /// null as either "no product" or "lookup failed". A thrown exception does not propagate;
        /// its message is shown to the user. An IDPVTabelaPreco of -1 means no specific price
        /// table, and a null RestringeUnicaTabelaPreco is treated as false.
        /// </summary>
        private async Task<ContainerBuscaPrecoRetorno> getBuscaPrecoAsync(bool? RestringeUnicaTabelaPreco, long IDPVTabelaPreco)
        {
            try
            {

                if (produto is null)
                    return null;

                // The base date starts as the order's condition base date. It is replaced by the
                // user-selected date only when the payment condition counts due dates in business
                // days and the selected date plus DiasAdicionadosDataBase falls on the same
                // calendar day as the stored date. Example: a selected 10th plus 2 added days
                // matches a stored 12th, so the 10th is sent; with a stored 13th, the stored date
                // is kept.
                var DataBase = PVPedidoController.pvPedido.DataBaseCondicao;

                if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.VencimentoDiasUteis == PVCondicaoVencimentoDiasUteis.RifDiasUteis) 
                    if (PVPedidoController.DataBaseSelecionada != null && PVPedidoController.DataBaseSelecionada?.AddDays(PVPedidoController.DiasAdicionadosDataBase).Date == PVPedidoController.pvPedido.DataBaseCondicao?.Date)
                        DataBase = PVPedidoController.DataBaseSelecionada;

                var Parametro = new ContainerBuscaPrecoParametro();
                Parametro.IDMoeda = PVPedidoController.pvPedido.IDPVMoeda;
                // The context date defaults to the current device time. For a replacement order it
                // is overwritten with the movement date of the origin order, so prices are looked
                // up as of that date.
                Parametro.DataContexto = Contexto.Instance.DataHoraAtual;
                if(PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade != null)
                    Parametro.DataContexto = await PVPedidoBO.GetDataMovimentoPedidoSubstituicaoAsync(PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoOrigem);

                Parametro.IDFilialFaturamento = PVPedidoController.pvPedido.IDFilialFaturamento;
                Parametro.IDFilialCadastro = PVPedidoController.pvPedido.IDFilial;
                Parametro.IDProduto = produto.IDProduto;
                Parametro.IDUsuarioVendedor = PVPedidoController.pvPedido.IDUsuarioCadastro;
                Parametro.DataVencimento = PVPedidoController.pvPedido.DataVencimento;
                Parametro.IDCondicaoPagamento = PVPedidoController.pvPedido.IDPVCondicaoPagamento;
                // Loads the billing location onto the shared order only when it is not yet loaded,
                // so later reads reuse it; if it is still missing after the load, -1 is sent.
                if (PVPedidoController.pvPedido.LocalFaturamentoEntidade == null)
                    PVPedidoController.pvPedido.LocalFaturamentoEntidade = await LocalBO.GetAsync(PVPedidoController.pvPedido.IDLocalFaturamento, true, false);
                Parametro.IDLocalFaturamento = PVPedidoController.pvPedido.LocalFaturamentoEntidade?.IDLocal ?? -1;


                Parametro.IDTipoNegociacao = PVPedidoController.pvPedido.IDPVTipoDeNegociacao;
                Parametro.IDPVConfiguradorTipoNegociacao = PVPedidoController.pvPedido.IDPVConfiguradorTipoNegociacao;
                Parametro.SolicitacaoOrigem = SolicitanteOrigem.pedido;
                Parametro.IDUfDestino = PVPedidoController.pvPedido.LocalEntregaEntidade?.CidadeEntidade?.IDUnidadeFederativa ?? PVPedidoController.pvPedido.LocalFaturamentoEntidade?.CidadeEntidade?.IDUnidadeFederativa ?? -1;
                Parametro.IDSafra = PVPedidoController.pvPedido.IDSafra ?? -1;
                Parametro.Troca = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade?.Troca ?? false;
                Parametro.DataBaseFixaParaCondicao = DataBase;
                Parametro.IDParceiro = PVPedidoController.pvPedido.IDParceiro;
                Parametro.IDPVCampanhaTroca = PVPedidoController.pvPedido.IDPVCampanhaTroca;
                Parametro.IDFilialCentroDistribuicao = PVPedidoController.pvPedido.IDFilialCentroDistribuicao;
                Parametro.IDProdutoChassi = PVPedidoItemActivity.pvPedidoItem?.IDProdutoChassi ?? -1;

                var longFilial = PVPedidoController.pvPedido.IDFilialEntrega ?? PVPedidoController.pvPedido.IDFilial;
                Parametro.IDFilialEntrega = PVPedidoItemActivity.pvPedidoItem?.IDFilialEntrega ?? longFilial;

                Parametro.RestrigirApenasUmaTabelaDePreco = RestringeUnicaTabelaPreco.HasValue ? RestringeUnicaTabelaPreco.Value : false;
                var tipoParceiros = await new TipoParceiroBO().GetListByParceiroAsync(PVPedidoController.pvPedido.IDParceiro);

                Parametro.IDsTipoParceiro = tipoParceiros.Select(x => x.idtipoparceiro).ToArray();
                // Sets the price table only when a specific one was requested; otherwise the
                // container keeps its own default.
                if (IDPVTabelaPreco != -1)
                {
                    Parametro.IDPVTabelaPreco = IDPVTabelaPreco;
                }
                // With a delivery location id, the destination state comes from the delivery
                // location, which is loaded when its city is missing. Without one, the state comes
                // from the billing location, reloaded when its city is missing. In both cases -1
                // is sent when no state is found.
                if (PVPedidoController.pvPedido.IDLocalEntrega != null)
                {
                    if (PVPedidoController.pvPedido.LocalEntregaEntidade?.CidadeEntidade == null)
                        PVPedidoController.pvPedido.LocalEntregaEntidade = await LocalBO.GetAsync(PVPedidoController.pvPedido.IDLocalEntrega.Value, true, false);
                    Parametro.IDUfDestino = PVPedidoController.pvPedido.LocalEntregaEntidade?.CidadeEntidade?.IDUnidadeFederativa ?? -1;
                }
                else
                {
                    if (PVPedidoController.pvPedido.LocalFaturamentoEntidade?.CidadeEntidade == null)
                        PVPedidoController.pvPedido.LocalFaturamentoEntidade = await LocalBO.GetAsync(PVPedidoController.pvPedido.IDLocalFaturamento, true, false);
                    Parametro.IDUfDestino = PVPedidoController.pvPedido.LocalFaturamentoEntidade?.CidadeEntidade?.IDUnidadeFederativa ?? -1;
                }

                // The delivery branch is the item's own branch, then the order's delivery branch,
                // then the order's branch. An item value of -1 is treated as unset and replaced by
                // the order-level branch.
                var filialLong = PVPedidoController.pvPedido.IDFilialEntrega ?? PVPedidoController.pvPedido.IDFilial;
                Parametro.IDFilialEntrega = PVPedidoItemActivity.pvPedidoItem?.IDFilialEntrega ?? filialLong;
                if (Parametro.IDFilialEntrega == -1)
                    Parametro.IDFilialEntrega = filialLong;

                // Business areas are read for the logged-in user, not the order's seller, and sent
                // as an id array; an empty list gives an empty array.
                var areasNegocio = await new UsuarioAreaDeNegocioBO().GetListByIDUsuarioAsync(Contexto.Instance.IDUsuario);
                Parametro.IDsAreaDeNegocio = areasNegocio.Select(x => x.idareadenegocio).ToArray();
                return await new BuscaPrecoBO().BuscaPrecoPedidoOuCotacaoAsync(Parametro);

            }
            catch (Exception ex)
            {
                // Only the message is shown; execution falls through to the final return null.
                DroidUtils.MostraMensagem(ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Builds the product search for the picker and returns the business object's list. Unlike
        /// getBuscaPrecoAsync it has no try/catch, so failures reach the caller. It reads the
        /// billing and delivery location entities as they are already loaded and never loads them.
        /// </summary>
        private async Task<List<Produto>> PreencheListProdutoAsync(
                                    long? IDClasseDeProdutoMaisEspecifica,
                                    long? IDPVCondicaoPagamento, long IDPVTabelaPreco, string ChaveBusca,
                                    long? IDProdutoSuperior, bool SomenteComProdutoSuperior)
        {
            // Same base-date rule as in getBuscaPrecoAsync: the selected date is used only for
            // business-day conditions whose shifted selected date matches the stored one.
            DateTime? DataBase = PVPedidoController.pvPedido.DataBaseCondicao;

            if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.VencimentoDiasUteis == PVCondicaoVencimentoDiasUteis.RifDiasUteis)
                if (PVPedidoController.DataBaseSelecionada != null && PVPedidoController.DataBaseSelecionada?.AddDays(PVPedidoController.DiasAdicionadosDataBase).Date == PVPedidoController.pvPedido.DataBaseCondicao?.Date)
                    DataBase = PVPedidoController.DataBaseSelecionada;

            // Exchange items are fetched only when the order is linked to an exchange campaign;
            // otherwise an empty list is sent rather than null.
            List<PVCampanhaTrocaItemTroca> itensTroca = new List<PVCampanhaTrocaItemTroca>();
            if (PVPedidoController.pvPedido.IDPVCampanhaTroca != null)
            {
                itensTroca = await new PVCampanhaTrocaItemTrocaBO().GetListByPVCampanhaIDProdutoTroca(PVPedidoController.pvPedido.IDPVCampanhaTroca, null, null, false);
            }


            ContainerBuscaProdutoParametro Parametro = new ContainerBuscaProdutoParametro();
            Parametro.IDMoeda = PVPedidoController.pvPedido.IDPVMoeda;
            Parametro.IDFilialCadastro = PVPedidoController.pvPedido.IDFilial;
            Parametro.IDClasseProduto = IDClasseDeProdutoMaisEspecifica;
            Parametro.ChaveBusca = ChaveBusca;
            Parametro.Restricoes = null;
            Parametro.SolicitanteOrigem = SolicitanteOrigem.produto;
            // The search origin is the product, while PedidoOuCotacao carries the name of the
            // order origin value as text.
            Parametro.PedidoOuCotacao = SolicitanteOrigem.pedido.ToString();
            Parametro.IDUsuarioVendedor = PVPedidoController.pvPedido.IDUsuarioCadastro;
            Parametro.DataVenda = PVPedidoController.pvPedido.DataVenda;
            Parametro.ApenasVinculadoCliente = config.ApenasMercadoriasVinculadasCliente;
            Parametro.ApenasVinculadoUsuario = config.ApenasMercadoriasVinculadasUsuario;
            Parametro.ApenasVinculadoSafra = config.ApenasVinculadoSafra;
            Parametro.IDPVConfiguradorTipoNegociacao = PVPedidoController.pvPedido.IDPVConfiguradorTipoNegociacao;
            Parametro.IDLocalFaturamento = PVPedidoController.pvPedido.LocalFaturamentoEntidade?.IDLocal ?? -1;
            Parametro.TipoNegociacaoTroca = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade?.Troca ?? false;
            // The destination state comes only from the delivery location and is -1 when that
            // location or its city is not loaded; this search has no billing-location fallback.
            Parametro.IDUfDestino = PVPedidoController.pvPedido.LocalEntregaEntidade?.CidadeEntidade?.IDUnidadeFederativa ?? -1;
            Parametro.IDLocalDeRecebimento = null;
            Parametro.IDFilialCentroDistribuicao = PVPedidoController.pvPedido.IDFilialCentroDistribuicao;
            Parametro.DataBaseFixaParaCondicao = DataBase;
            Parametro.IDParceiro = PVPedidoController.pvPedido.IDParceiro;
            Parametro.IDTipoNegociacao = PVPedidoController.pvPedido.IDPVTipoDeNegociacao;
            Parametro.GerandoCotacaoAutomaticaPedidoFilhoTroca = false;
            Parametro.SalvarRestricoes = false;
            Parametro.ItensTroca = itensTroca;
            // Paging is fixed to start 0 and end 50, so only the first page of results is
            // requested.
            Parametro.PaginadorFinal = 50;
            Parametro.PaginadorInicio = 0;
            Parametro.TotalPedido = PVPedidoController.pvPedido.VlPedido;
            Parametro.IDSafra = PVPedidoController.pvPedido.IDSafra;
            // The sales-suggestion configuration id is null when no configuration is set.
            Parametro.IDSugestoesVendaConfiguracao = SugestoesVendaConfiguracao?.idpvsugestoesvendaconfiguracao;
            Parametro.IDTabelaPreco = IDPVTabelaPreco;

            var filial = PVPedidoController.pvPedido.IDFilialEntrega ?? PVPedidoController.pvPedido.IDFilial;
            Parametro.IDFilialEntrega = PVPedidoItemActivity.pvPedidoItem?.IDFilialEntrega ?? filial;
            // An item branch of -1 counts as unset and falls back to the order's delivery branch
            // or its branch.
            if (Parametro.IDFilialEntrega == -1)
                Parametro.IDFilialEntrega = filial;

            Parametro.IDCondicaoPagamento = IDPVCondicaoPagamento;
            // The management-factor unit is sent only when the configuration enables it in product
            // selection; otherwise null.
            Parametro.IDUnidadeFatorGerencial = _config.ExibeFatorGerencialSelecaoProduto ? PVPedidoController.UnidadeFatorGerencialSistema : null;
            Parametro.IDProdutoSuperior = IDProdutoSuperior;
            Parametro.SomenteComProdutoSuperior = SomenteComProdutoSuperior;

            return await new ProdutoBO().GetListaBuscaProdutoAsync(Parametro);
        }
        /// <summary>
        /// Recomputes the commission for the current item. Nothing happens when the configurator
        /// turns commission control off or no product is selected. The commission value is first
        /// recalculated from the percentage currently typed. Only when the configurator uses a
        /// commission table does the method ask PVPedidoItemBO for a new percentage, write it to
        /// the field and recalculate again. Business-rule exceptions are shown only when a
        /// commission table is in use; any other exception propagates.
        /// </summary>
        private async Task AdicionalGerenciaComissaoAsync()
        {
            try
            {
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.ControlaComissao == PVControlaComissao.Off)
                    return;
                if (produto is null) return;

                CalculaValorPercentualComissao(ovTXT_ComissaoPercentual.Text.ToDecimal());
                // With no configurator, the early return above is skipped and this line returns
                // instead.
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.UtilizaTabelaComissao != true) return;

                // The reference price is the typed unit price when the product may be sold without
                // a price. Otherwise it is the base price from the last lookup, or 0 when no
                // lookup result exists.
                var valorDeBus = default(decimal);
                if (await PodeVenderProdutoSemPreco())
                    valorDeBus = ValorUnitario;
                else
                    valorDeBus = containerBuscaPrecoPorPedidoOuContacaoRetorno?.PrecoBase ?? 0;

                // Discount and quantity text that fails to parse becomes 0 through
                // GetValueOrDefault. The minimum value falls back to the reference price when the
                // item has none.
                var descontoPerc = PVPedidoItemBO.GetDescontoComercialPercentual(ValorUnitario, valorDeBus);
                var comissao = PVPedidoItemBO
                    .GetComissao(produto,
                        ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal().GetValueOrDefault(),
                        descontoPerc.GetValueOrDefault(),
                        ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(),
                        ValorUnitario,
                        pvPedidoItem.ValorMinimoComAntecipacaoPostecipacao ?? valorDeBus,
                        ValorUnitarioTabelaPreco,
                        PVPedidoController.pvPedido,
                        PVPedidoItemActivity.pvPedidoItem
                        );

                // A null result clears the field. The value is recomputed only when a percentage
                // came back, so a null percentage leaves the earlier calculated commission value
                // in place.
                ovTXT_ComissaoPercentual.Text = comissao == null ? null : comissao.PercentualComissao.ToNumero(casasDecimaisPercentual, false, false, CortaValorCalculoEExibicaoPercentual);
                if (comissao is not null && comissao.PercentualComissao is not null)
                    CalculaValorPercentualComissao(comissao?.PercentualComissao);

            }
            catch (CRM.Regras.exception.RegraNegocioException ex)
            {
                // Rule violations are shown in the middle of the screen only when a commission
                // table is in use; otherwise they are dropped without a message.
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.UtilizaTabelaComissao == true)
                    DCUtils.MostraMensagem(ex.Message, DCMessagePosition.MIDDLE);
            }


        }
    }
}
