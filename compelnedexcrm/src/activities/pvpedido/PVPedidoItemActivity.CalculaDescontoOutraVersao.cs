/*
 * Works out the unit price, line discount, tax and final value of one order item on an Android
 * screen, then saves the item. A progress dialog blocks the screen while one database transaction
 * serves the lookups and the save. The price comes from one of three sources, in priority order: a
 * table/product exception, a campaign or offer, or the price-formation type picked by radio
 * button. The discount is computed from that price, the tax percentage comes from setup and state
 * flags, exemption checks run only for some sale types, and the result is saved before the
 * transaction is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.constantes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Java.Text;
using static Android.Views.View;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {

        /// <summary>
        /// CalculaDescontoCamapanhaOferta switches pricing to the campaign/offer lookup.
        /// VemDeQuantidade forces the line discount value to zero whatever percentage was found.
        /// </summary>
        public async Task CalculaDesconto(bool CalculaDescontoCamapanhaOferta, bool VemDeQuantidade, TabelaDeCambioItem TabelaDeCambioItem)
        {
            // The dialog cannot be cancelled by the user. It is dismissed in the catch block on
            // failure and cancelled after a successful save.
            var progressDialog = new TransparentProgressDialog(this, Resource.Drawable.transparent_circular_progress);
            progressDialog.SetCancelable(false);
            progressDialog.Show();

            // Declared outside the try so the catch block can close it. It stays null if Create
            // throws, which is why the catch uses transaction?.Close().
            ITransactionDB transaction = null;
            try
            {
                decimal? PrecoUnitario = null;
                decimal? DescontoItemSemImposto = null;
                decimal? DescontoItemComImposto = null;
                decimal? PercDesconto = null;
                // FlExcecao means price and percentage came from a fixed source (an exception or a
                // campaign). It skips the line-discount lookup and the fidelity tax path below.
                bool FlExcecao = false;

                transaction = kernel.Create<ITransactionDB>();
                var containerBuscaCampanhaOfertaParam = new ContainerBuscaCampanhaOfertaParam();
                var pvPedidoItemBO = new PVPedidoItemBO(transaction);

                // An exception for this order, table and product wins over the campaign flag, so
                // neither of the other branches runs when it is found.
                if (await pvPedidoItemBO.SeTabelaEProdutoTemExcecao(pvPedido.PVPedidoId.Value, TabelaDePreco.TabelaDePrecoId.Value, Produto.ProdutoId.Value))
                {
                    // Temporary item that BuscaPrecoExcecao fills in. Only its PrecoUnitario and
                    // PercDesconto are read back.
                    var p = new PVPedidoItem
                    {
                        TabelaDePreco = TabelaDePreco,
                        PVPedido = pvPedido,
                        Produto = Produto
                    };
                    // Quantidade is a string, and Convert.ToDecimal parses it with the current
                    // culture.
                    await pvPedidoItemBO.BuscaPrecoExcecao(p, Convert.ToDecimal(Quantidade), false);
                    PrecoUnitario = p.PrecoUnitario;
                    PercDesconto = p.PercDesconto;
                    FlExcecao = true;
                }
                else if (CalculaDescontoCamapanhaOferta)
                {
                    // Request for a single item. Here the dots in the quantity are turned into
                    // commas before the ToDecimal extension parses it. NumeroLote is sent as 0
                    // when null.
                    containerBuscaCampanhaOfertaParam = new ContainerBuscaCampanhaOfertaParam
                    {
                        Items = new List<ContainerPVPedidoItemCampanhaOferta>
                        {
                            new ContainerPVPedidoItemCampanhaOferta
                            {
                                ProdutoId = Produto.ProdutoId.Value,
                                Qtde = Convert.ToDecimal(Quantidade.Replace(".", ",").ToDecimal())
                            }
                        },
                        TabelaDePrecoId = TabelaDePreco.TabelaDePrecoId.Value,
                        ClienteId = pvPedido.ClienteId,
                        NumeroLote = NumeroLote != null ? long.Parse(NumeroLote.ToString()) : 0
                    };
                }
                else
                {
                    // Price-formation type comes from the radio buttons: condition first, then
                    // average term, otherwise cash.
                    int idTipoPreco = 0;
                    if (RdBtnCondicao.Checked)
                        idTipoPreco = TabelaDePreco.IdTipoFormacaoPrecoCondicao;
                    else if (RbPrazoMedio.Checked)
                        idTipoPreco = TabelaDePreco.IdTipoFormacaoPrecoPrazoMedio;
                    else
                        idTipoPreco = TabelaDePreco.IdTipoFormacaoPrecoVista;

                    // This lookup uses a PVPedidoItemBO created without the shared transaction.
                    PrecoUnitario = await new PVPedidoItemBO().BuscaPreco(Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value, idTipoPreco);
                }

                // Runs only for the campaign path when no exception matched. First() throws if the
                // lookup returns no items, and that is handled by the catch block.
                if (FlExcecao == false && CalculaDescontoCamapanhaOferta)
                {
                    containerBuscaCampanhaOfertaParam = await new PVPedidoItemBO(transaction).BuscaCampanhaOfertaQuantidadeProduto(containerBuscaCampanhaOfertaParam);
                    var itemCampanha = containerBuscaCampanhaOfertaParam.Items.First();

                    PrecoUnitario = itemCampanha.PrecoItemTabelaAtiva;
                    // Campaign and managerial percentages are added, e.g. 5 + 3 gives 8.
                    PercDesconto = itemCampanha.PercDescontoCampanhaOferta + itemCampanha.PercDescontoCampanhaGerencial;
                    FlExcecao = true;
                }

                if (VemDeQuantidade)
                    DescontoItemSemImposto = 0;
                else
                {
                    //COMBO DE DESCONTO POR LINHA ENTRE QTD OU CONDIÇÃO 

                    if (FlExcecao == false && !CalculaDescontoCamapanhaOferta && Produto != null)
                        PercDesconto = await new PVPedidoItemBO(transaction).BuscaMaiorDescontoLinha(Produto.ProdutoId.Value, TabelaDePreco) ?? 0;

                    // Example: quantity 10, price 20 and 8 percent give 10 * 20 * 8 / 100 = 16.
                    // PrecoUnitario.Value throws here if no price was found.
                    if (PercDesconto != null && PercDesconto.Value > 0)
                        DescontoItemSemImposto = (Convert.ToDecimal(Quantidade) * PrecoUnitario.Value) * Convert.ToDecimal(PercDesconto) / 100;
                    else
                        DescontoItemSemImposto = 0; //Se for zero significa que falha ao encontrar.
                }

                //Valor do Desconto sem imposto serve para futuramente ser aplicado o imposoto
                DescontoItemSemImposto = !CalculaDescontoCamapanhaOferta ? (DescontoItemSemImposto * TabelaDePreco.PercDesconto / 100) : DescontoItemSemImposto;

                //Aqui temos que validar se a opção da tabela de preço seta informa IMPOSTO SOBRE DESCONTO, se setado dois pontos de calculo de DescontoItemComImposto
                decimal valorAliquotaIPI = 0;

                // With FlBaseIPIComICMS, the percentage is the state tax plus the IPI rate (when
                // IPI is enabled and the checkbox is not ticked), e.g. 18 + 10 = 28. Otherwise
                // only the state percentage is used.
                decimal? impostoNoDesconto = 0;
                if (CRMSession.Setup.FlBaseIPIComICMS)
                {
                    if (CRMSession.Setup.FlOPCRMIPI && ckbDesconsideraIPI.Checked == false)
                    {
                        valorAliquotaIPI = InscricaoEstadual.Estado.PercIPI.Value;
                    }

                    impostoNoDesconto = (TributacaoUF.PercentualImposto.Value + valorAliquotaIPI);
                }
                else
                {
                    // In this branch the IPI rate is not added to impostoNoDesconto. It is kept in
                    // valorAliquotaIPI and subtracted in the standard tax formula further down.
                    if (TributacaoUF.FlBaseCalcICMSComIPI)
                    {
                        if (CRMSession.Setup.FlOPCRMIPI && ckbDesconsideraIPI.Checked == false)
                        {
                            valorAliquotaIPI = InscricaoEstadual.Estado.PercIPI.Value;
                        }
                    }

                    impostoNoDesconto = TributacaoUF.PercentualImposto;
                }

                //Variavel para setar IsentoImposto por padrao e so consultar caso nao ser entrada ou financiamento
                bool IsentoImposto = false;
                // Both flags stay false unless there is an entry, a financing or a fidelity sale.
                // In that case they are looked up through the shared transaction.
                bool UtilizaReduzidoImposto = false;

                CenarioFiscal cenarioFiscal = new CenarioFiscal();
                cenarioFiscal.PVPedidoItem = new PVPedidoItem();
                cenarioFiscal.PVPedidoItem.Produto = new Produto();
                cenarioFiscal.PVPedidoItem.Produto.ProdutoId = new Guid();
                cenarioFiscal.PVPedidoItem.TabelaDePreco = new TabelaDePreco();
                cenarioFiscal.PVPedidoItem.TabelaDePreco.TabelaDePrecoId = new Guid();
                cenarioFiscal.PVPedidoItem.PVPedido = new PVPedido();
                cenarioFiscal.PVPedidoItem.PVPedido.ClienteId = new Guid();
                if (Entrada != null || Financiamento != null || RdBtnFidelidade.Checked)
                {

                    IsentoImposto = await new PVPedidoItemBO(transaction).ValidaIsencaoImposto(Cliente.ClienteId.Value, Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value,
                                     TabelaDePreco.CodTabVendaProtheus, false, pvPedido.ClienteId.Value, Produto.Protheus.CodigoProduto);

                    UtilizaReduzidoImposto = await new PVPedidoItemBO(transaction).UtilizaReduzidoICMS(this.Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value, TabelaDePreco.CodTabVendaProtheus, false, pvPedido.ClienteId.Value, Produto.Protheus.CodigoProduto);
                    cenarioFiscal.PVPedidoItem.Produto.ProdutoId = Produto.ProdutoId;
                    cenarioFiscal.PVPedidoItem.TabelaDePreco.TabelaDePrecoId = TabelaDePreco.TabelaDePrecoId;
                    cenarioFiscal.PVPedidoItem.PVPedido.ClienteId = pvPedido.ClienteId;
                }

                // Stays 0 when the client is exempt, so no tax is added to the item value.
                decimal? valorImposto = 0;
                decimal qtdItem = Convert.ToDecimal(Quantidade);

                //Aqui verifica se cliente é isento do count no DB se false atribuir conforme caso true zerar valor total
                if (IsentoImposto == false)
                {
                    //VerificaFidelidade
                    if (RdBtnFidelidade.Checked && FlExcecao == false)
                        valorImposto = valorImposto = new PVPedidoItemBO().BuscaValorImpostoFidelidade(Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value, TabelaDePreco.CodTabVendaProtheus, false, pvPedido.ClienteId.Value, Produto.Protheus.CodigoProduto);
                    else
                    {
                        // Reduced rate: price * quantity * (reduced rate - impostoNoDesconto) /
                        // 100. For example, 200 * (12 - 18) / 100 = -12, which lowers the value
                        // computed below.
                        if (UtilizaReduzidoImposto)
                        {
                            var impostoEncontrado = new PVPedidoItemBO().BuscaImpostoReduzido(pvPedido.ClienteId.Value, Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value);

                            valorImposto = PrecoUnitario * qtdItem * (impostoEncontrado - impostoNoDesconto) / 100;
                        }
                        else
                        {
                            // Example: price 20, quantity 10, discount 16 and base 100 percent
                            // give a base of 184. At 18 percent and no IPI, the tax is 184 * 18 /
                            // 100 = 33.12.
                            var valorBaseCalculo = ((PrecoUnitario * qtdItem) - DescontoItemSemImposto.Value) * (TributacaoUF.PercentualBaseCalculo / 100);
                            valorImposto = ((valorBaseCalculo * (impostoNoDesconto)) / 100) - ((PrecoUnitario * qtdItem) * (valorAliquotaIPI / 100));
                        }
                    }
                }


                // Gross minus discount plus tax, scaled by PotencialPedido as a percentage.
                // Example: (200 - 16 + 33.12) * 100 / 100 = 217.12.
                DescontoItemComImposto = (((Convert.ToDecimal(Quantidade) * PrecoUnitario.Value) - DescontoItemSemImposto.Value) + valorImposto) * Convert.ToDecimal(PotencialPedido) / 100;

                var valorSemImposto = Convert.ToDecimal(Quantidade) * PrecoUnitario;

                var descontoPreco = DescontoItemComImposto;
                // For compressed orders, a manager's average discount uses the amount without tax
                // and other users use the amount with tax. The tax itself is cleared to null, so
                // it is stored empty.
                if (CRMSession.Setup.GeraPedidoComprimido)
                {
                    if (CRMSession.Configuracao.UsuarioGerente)
                        descontoPreco = DescontoItemSemImposto;
                    else
                        descontoPreco = DescontoItemComImposto;
                    valorImposto = null;
                }

                // When Parcial is false, percentage, discount, total and sale percentage are
                // stored as zero. ValorPrecoOrigem is the billing-type price times the quantity.
                // DescMedio is descontoPreco as a percentage of quantity * price, rounded to two
                // places, e.g. 217.12 / 200 * 100 = 108.56.
                var item = new PVPedidoItem
                {
                    PrecoUnitario = PrecoUnitario.Value,
                    Quantidade = Quantidade.ToDecimal(),
                    DscPorcentagem = Parcial ? (PercDesconto ?? 0) : 0,
                    ValorDesconto = Parcial ? DescontoItemSemImposto.Value : 0,
                    ValorImposto = valorImposto ?? valorImposto,
                    ValorTotalItem = Parcial ? DescontoItemComImposto.Value + (canalDistribuicao.Vendedor.PercDesconto ?? 0) + (PVPedidoItemSelecionado.DescontoSeguradora ?? 0) : 0,
                    PercVenda = Parcial ? PotencialPedido.ToDecimal() : 0,
                    PVPedidoItemSugestao = PVPedidoItemSelecionado,
                    PVPedido = pvPedido,
                    Produto = Produto,
                    TabelaDePreco = TabelaDePreco,
                    ValorPrecoOrigem = await new PVPedidoItemBO(transaction).BuscaPreco(Produto.ProdutoId.Value, TabelaDePreco.TabelaDePrecoId.Value, EnumTipoFormacaoPrecoVenda.Faturamento.Id()) * qtdItem,
                    DescMedio = descontoPreco.IsNull() ? null : Math.Round((100 * descontoPreco.Value / valorSemImposto.Value), 2).ToString().ToDecimal(),
                    RDescricao = this.txtDescReduzida.Text?.Trim()
                };

                // The item is saved in the same transaction used for the lookups above. That
                // transaction is closed after the save, or in the catch block on failure.
                var dao = kernel.Create<PVPedidoItemBO>(transaction);
                // Missing lot, campaign and offer numbers are passed as 0.
                await dao.SalvaItemMetodoEspecifico(item, NumeroLote ?? 0, NumeroPedidoCampanha ?? 0, NumeroPedidoOferta ?? 0, CRMSession.Configuracao.UsuarioGerente, false);

                // Reached only if the save did not throw. The catch block closes the transaction
                // on the failure path.
                transaction.Close();
            }
            catch (Exception e)
            {
                // Any failure in the lookups or the save ends up here. The error is shown as a
                // toast and the dialog is dismissed, and return skips the Cancel call.
                transaction?.Close();
                CRMErrors.Toast(this, e);
                progressDialog.Dismiss();
                return;
            }

            // Success path: the dialog is closed with Cancel once the item has been saved.
            progressDialog.Cancel();
        }
    }
}
