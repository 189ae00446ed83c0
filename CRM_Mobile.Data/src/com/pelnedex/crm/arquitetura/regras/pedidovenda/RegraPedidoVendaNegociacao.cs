/*
 * Static sales-order negotiation rules built around a shared static pedidoVenda, which must be set
 * before calling the methods that read it instead of a parameter. SalvarPedidoVenda is the main
 * path: optional validation, then optional finalization, then the repository save. Validation
 * failures show a message and return false rather than throwing. For swap ("troca") orders, totals
 * are divided by the swap negotiation's net value and formatted as plain numbers with an " SC"
 * suffix. Other helpers check dates and areas, detect unsaved edits, remove items outside a price
 * table, and strip discounts before rebuilding the installments.
 */
using com.pelnedex.arquitetura.repository.condicaotabelapreco;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.cotacaoptax;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.tabelapreco;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.condicaotabelaprecousuario;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.regras.pedidovenda
{
    public class RegraPedidoVendaNegociacao
    {
        /// <summary>
        /// Shared order state read by PedidoVendaJaFoiSalvo, ExistemProdutosNoPedido, GetTotais,
        /// AlterouRegistro, ValidaDataDeVencimento, the item-removal helpers and the swap check in
        /// GetTotalItens. Methods that take a pedidoVenda parameter hide this field, but some of
        /// them still reach it through their callees.
        /// </summary>
        public static PedidoVenda pedidoVenda { get; set; }
        /// <summary>
        /// Set to false only when the observation check in ValidarFinalizacaoPedidoVenda fails;
        /// nothing in this class sets it to true.
        /// </summary>
        public static bool VerificaSeBloqueiaCamposAoFinalizarPedido { get; set; }
        //--
        public static RegraPedidoControle regraPedidoControle = new RegraPedidoControle();

        /// <summary>
        /// Rebuilt on each access, so it follows the current default-currency configuration.
        /// </summary>
        public static NumberFormatInfo configMonetariaReal
        {
            get
            {
                var moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO);
                return DCConfiguracoesMonetarias.GetNumberFormatter(false, moeda, TipoMonetario.PEDIDO);
            }
        }

        public static NumberFormatInfo configMonetariaDolar
        {
            get
            {
                return DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR), TipoMonetario.PEDIDO);
            }
        }

        /// <summary>
        /// Unlike the two formatter properties, these symbols are computed once when the type is
        /// initialized and do not change afterwards.
        /// </summary>
        public static string simboloMonetarioReal = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.PEDIDO).CurrencySymbol.Trim();
        public static string simboloMonetarioDolar = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR), TipoMonetario.PEDIDO).CurrencySymbol.Trim();

        /// <summary>
        /// The order of steps matters: a failed validation or finalization returns before anything
        /// is saved. Any exception is sent to Insights and gives false without a message to the
        /// user.
        /// </summary>
        public static async Task<bool> SalvarPedidoVenda(PedidoVenda pedidoVenda, bool validarPedidoVenda = true, bool finalizarPedido = false)
        {
            try
            {
                if (validarPedidoVenda)
                {
                    if (!await ValidarPedidoVenda(pedidoVenda))
                    {
                        return false;
                    }
                }

                if (finalizarPedido)
                {
                    if (!await FinalizarPedido(pedidoVenda))
                    {
                        return false;
                    }
                }

                // Reached only after both optional steps have passed. A false result from the
                // repository is reported with a generic save-error message.
                if (!PedidoVendaRepository.Instance.Salvar(pedidoVenda))
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_SalvoComErro");
                    return false;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when finalization validation fails. If the block check then fails,
        /// the finalized flag and date are reverted but true is still returned, so
        /// SalvarPedidoVenda saves the order as not finalized.
        /// </summary>
        private static async Task<bool> FinalizarPedido(PedidoVenda pedidoVenda)
        {
            //Valida se pode ser finalizado
            if (!await ValidarFinalizacaoPedidoVenda(pedidoVenda))
            {
                return false;
            }

            pedidoVenda.finalizado = true;
            pedidoVenda.dataFinalizacao = Contexto.Instance.DataHoraAtual;

            //ValidarBloqueioPrecoDesconto
            if (!await RegraPedidoVendaBloqueios.SetPedidoVendaBloqueado())
            {
                pedidoVenda.finalizado = false;
                pedidoVenda.dataFinalizacao = null;
            }
            else
            {
                // When the block check succeeds, approval is the inverse of the blocked flag: a
                // blocked order is saved unapproved.
                pedidoVenda.aprovado = !pedidoVenda.bloqueado;
            }

            // The swap tax data is saved whether or not the block check reverted finalization.
            // idTabelaDePreco.Value throws when the order has no table, and that exception ends in
            // SalvarPedidoVenda's catch.
            if (pedidoVenda.troca)
            {
                // The repository returns an integer, and only 1 is treated as a dollar table.
                var isTrocaDolar = (PedidoVendaNegociacaoTrocaRepository.Instance.TabelaDePrecoIsDolar(pedidoVenda.idTabelaDePreco.Value) == 1);

                // Stays 0 for non-dollar tables. For dollar tables it becomes the PTAX quote for
                // the order's registration date, not the finalization date.
                var precoBase = new decimal();

                if (isTrocaDolar)
                {
                    precoBase = CotacaoPtaxRepository.Instance.GetCotacaoPorData(pedidoVenda.dataCadastro);
                }
                PedidoVendaNegociacaoTrocaRepository.Instance.SavaDadosImpostoTroca(pedidoVenda.idPedidoVenda, isTrocaDolar, precoBase);
            }

            return true;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure shows its message and returns
        /// false. Exceptions here are shown as their message rather than sent to Insights.
        /// </summary>
        public static async Task<bool> ValidarFinalizacaoPedidoVenda(PedidoVenda Pedido)
        {
            try
            {
                if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO, "1"))
                {
                    // Example: with a minimum of 10, an observation of "abc" (length 3) fails.
                    // With a minimum of 0, only a null or empty observation fails.
                    int tamanhoMinimoObservacao = Convert.ToInt32(ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO));
                    if (string.IsNullOrEmpty(Pedido.observacao) || (tamanhoMinimoObservacao > 0 && Pedido.observacao.Length < tamanhoMinimoObservacao))
                    {
                        VerificaSeBloqueiaCamposAoFinalizarPedido = false;
                        DCUtils.MostraMensagem("Necessário preencher a Observação com no mínimo " + tamanhoMinimoObservacao + " caracteres");
                        return false;
                    }
                }

                // A missing payment-condition id becomes 0 before the lookup.
                var condicaoDePg = CondicaoDePagamentoRepository.Instance.GetPorID(Pedido.idCondicaoDePagamento.GetValueOrDefault());
                if (!condicaoDePg.vigente)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ACondicaoDePagamentoNaoEstaMaisVigenteVerifique", condicaoDePg.descricao);
                    return false;
                }

                var tp = TabelaPrecoRepository.Instance.GetTabelaDePreco(Pedido.idTabelaDePreco.GetValueOrDefault());
                if (!tp.vigente)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ATabelaDePrecoNaoEstaMaisVigenteVerifique", tp.Descricao);
                    return false;
                }

                var itensPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(Pedido.idPedidoVenda);

                // Each item's price-table entry is loaded one at a time, and the loop stops at the
                // first entry that is not vigente.
                foreach (ItemPedidoVenda ip in itensPedido)
                {
                    var itt = await ItemTabelaPrecoRepository.Instance.GetItemTabelaPreco(ip.idItemTabelaDePreco);
                    if (!itt.vigente)
                    {
                        DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ItemTabelaPrecoNaoEstaVigente", itt.descricao);
                        return false;
                    }
                }

                // Loads the link between the order's payment condition and its price table; its id
                // is needed for the seller check below.
                var ctp = CondicaoTabelaPrecoRepository.Instance.findCondicaoTabelaPreco(-1, Pedido.idCondicaoDePagamento.GetValueOrDefault(), Pedido.idTabelaDePreco.GetValueOrDefault(), -1);

                if (!ctp.vigente)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_VinculoCondicaoTabelaPrecoNaoEstaVigente");
                    return false;
                }

                long IdCondicaoTabelaPreco = ctp.idCondicaoTabelaPreco;

                // The seller is taken from the order's attendance, so the attendance must exist
                // for this check to run.
                var atendimento = await AtendimentoRepository.Instance.GetPorIDAsync(Pedido.idAtendimento.GetValueOrDefault());
                var vinculoCondacaoTabelaPrecoVendedor = await CondicaoTabelaPrecoUsuarioRepository.Instance.GetCondicaoTabelaPrecoUsuarioFilialPorIDCondicaoIDUsuario(IdCondicaoTabelaPreco, atendimento.idUsuario);

                if (!vinculoCondacaoTabelaPrecoVendedor.vigente)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_VinculoCondicaoTabelaPrecoComVendedorNaoEstaVigente");
                    return false;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
                return false;
            }
            return true;
        }

        public static bool PedidoVendaJaFoiSalvo()
        {
            // -1 is the id of an order never written to the repository. This needs the static
            // pedidoVenda to be set, unlike ExistemProdutosNoPedido, which returns false on null.
            return !(pedidoVenda.idPedidoVenda == -1);
        }
        public static bool ExistemProdutosNoPedido(bool exibirMensagem = true)
        {
            if (pedidoVenda == null)
            {
                return false;
            }
            // Uses a count query rather than loading the items.
            if (ItemPedidoVendaRepository.Instance.GetQuantidadeItensNoPedidoVenda(pedidoVenda.idPedidoVenda) == 0)
            {
                if (exibirMensagem)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_NaoForamLocalizadosProdutosDoPedidoDeVenda");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null areas count as 0. The plan area is checked before the order area. Example: plan 100
        /// and order 120 fails on the third check; plan 100 and order 100 passes.
        /// </summary>
        public static bool ValidaArea(decimal? areaPedido, decimal? areaPlanoSafra)
        {
            if (areaPlanoSafra.GetValueOrDefault() == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_AreaDoPlanoSafraDeveDerMaiorQueZero");
                return false;
            }
            if (areaPedido.GetValueOrDefault() == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_AreaDoPedidoDeveSerMaiorQueZero");
                return false;
            }
            if (areaPedido > areaPlanoSafra)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_AreaDoPedidoNaoPodeSerMaiorQueAreaDoPlanoSafra");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The items come from the idPedidoVenda argument, but the swap flag and the negotiation
        /// come from the static pedidoVenda. Example: items totalling 5000 with a net value of 125
        /// give 40. A missing negotiation divides by 1, and a net value of 0 gives 0.
        /// </summary>
        public static async Task<decimal> GetTotalItens(long idPedidoVenda, bool calcularComoTrocaCasoFor = false)
        {
            var listItemPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(idPedidoVenda);

            // WOS: 57732, incluido validação para saber se eh Troca.
            if (calcularComoTrocaCasoFor && pedidoVenda.troca)
            {
                var negTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetNegociacaoTroca(pedidoVenda.idPedidoVenda);

                if ((negTroca?.valorLiquido ?? 1) == 0)
                {
                    return 0;
                }

                return (listItemPedido?.Sum(ip => ip.valorTotal) ?? 0) / (negTroca?.valorLiquido ?? 1);
            }

            return listItemPedido?.Sum(ip => ip.valorTotal) ?? 0;
        }

        /// <summary>
        /// Holds the results of GetTotais.
        /// </summary>
        public class TotaisPedidoVenda
        {
            public decimal totalVencimentos { get; set; }
            public decimal totalSemDesconto { get; set; }
            public decimal diferenca { get; set; }
        }

        /// <summary>
        /// totalVencimentos is filled with the item total rather than the installment sum, and
        /// diferenca is that item total minus the installment sum. Callers can use diferenca to see
        /// how much of the order is not yet covered by installments.
        /// </summary>
        public static async Task<TotaisPedidoVenda> GetTotais()
        {
            decimal? valorLiquido = null;
            if (pedidoVenda.troca)
            {
                valorLiquido = await PedidoVendaNegociacaoTrocaRepository.Instance.GetValorLiquidoNegociacaoTroca(pedidoVenda.idPedidoVenda);
            }


            var listItemPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(pedidoVenda.idPedidoVenda);
            var listVencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(pedidoVenda.idPedidoVenda);

            decimal pvValorTotal = listItemPedido?.Sum(ip => ip.valorTotal) ?? 0;
            // Each item contributes the larger of its undiscounted total and its final total.
            // Example: totalSemDesconto 90 and valorTotal 100 gives 100.
            decimal pvSomaSemDesconto = listItemPedido?.Sum(ip => ip.totalSemDesconto > ip.valorTotal ? ip.totalSemDesconto : ip.valorTotal) ?? 0;

            decimal sompVencimentos = 0;
            if (listVencimentos != null)
                sompVencimentos = listVencimentos.Sum(s => s.valor);

            // Only the swap path divides and rounds. Installments are rounded but not divided, so
            // they must already be in the divided unit. Example: 1000 / 3 = 333.333…, which rounds
            // to 333.33 with two currency digits.
            if (valorLiquido != null)
            {
                pvValorTotal = valorLiquido.GetValueOrDefault() == 0 ? 0 : pvValorTotal / (valorLiquido.Value);
                pvSomaSemDesconto = valorLiquido.GetValueOrDefault() == 0 ? 0 : pvSomaSemDesconto / (valorLiquido.Value);

                pvValorTotal = TratarDecimal(pvValorTotal);
                pvSomaSemDesconto = TratarDecimal(pvSomaSemDesconto);
                sompVencimentos = TratarDecimal(sompVencimentos);
            }

            return new TotaisPedidoVenda()
            {
                totalVencimentos = pvValorTotal,
                totalSemDesconto = pvSomaSemDesconto,
                diferenca = pvValorTotal - sompVencimentos,
            };
        }

        /// <summary>
        /// The parameter hides the static field, but ValidaDataDeVencimento still reads the static
        /// pedidoVenda's attendance. The checks stop at the first failure.
        /// </summary>
        public static async Task<bool> ValidarPedidoVenda(PedidoVenda pedidoVenda)
        {
            try
            {
                if (!ValidaDataEntregaDataAtendimento(pedidoVenda, pedidoVenda.dataEntrega))
                    return false;

                if (!ValidaArea(pedidoVenda.areaPedido, pedidoVenda.areaPlanoSafra))
                    return false;

                if (!ValidaDataDeVencimento(pedidoVenda.dataDeVencimentoPedido))
                    return false;

                var itensPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(pedidoVenda.idPedidoVenda);
                if (itensPedido == null || itensPedido.Count == 0)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_NaoForamLocalizadosProdutosDoPedidoDeVenda");
                    return false;
                }

                // WOS: 54130 - Indepedente do ckeck, eh de qlq forma Troca
                if (pedidoVenda.troca)
                {
                    if (!await RegraPedidoVendaNegociacaoTroca.ValidarNegociacaoTroca(pedidoVenda.idPedidoVenda))
                        return false;
                }

                // Runs for every order, after the swap check when there is one.
                if (!await RegraPedidoVendaVencimento.ValidarParcelasVencimento(pedidoVenda.idPedidoVenda))
                    return false;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(ex.Message);
                return false;
            }
            return true;
        }

        public static bool ExcluirPedidoVenda(long idPedidoVenda)
        {
            try
            {
                // An unsaved order has nothing to delete and counts as a success.
                if (idPedidoVenda == -1)
                    return true;

                // Deletion happens only when the order has no items; otherwise a message is shown
                // and false is returned.
                if (ItemPedidoVendaRepository.Instance.GetQuantidadeItensNoPedidoVenda(idPedidoVenda) == 0)
                    return PedidoVendaRepository.Instance.Excluir(idPedidoVenda);

                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_NaoPossivelExcluirPedidoComProdutos");
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
            return false;
        }

        public static string GetValorFormatado(bool isTroca, decimal valor)
        {
            // Both branches use the default-currency formatter. Swap values get number format "N"
            // plus " SC" instead of the currency symbol.
            return isTroca ? string.Format(configMonetariaReal, "{0:N}", valor) + " SC" : string.Format(configMonetariaReal, "{0:C}", valor);
        }

        public static decimal TratarDecimal(decimal Valor)
        {
            // Rounds to the default currency's decimal digits, half away from zero. Example: with
            // 2 digits, 2.345 becomes 2.35, where banker's rounding would give 2.34.
            return Math.Round(Valor, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits, MidpointRounding.AwayFromZero);
        }

        public static bool ValidaDataEntregaDataAtendimento(PedidoVenda pedidoVenda, DateTime? dataEntrega)
        {
            // A null delivery date passes both checks. Only the date parts are compared, so a
            // delivery on the attendance start day is allowed.
            if (dataEntrega.HasValue && (dataEntrega.Value.Date < pedidoVenda.atendimento.dataInicio.Date))
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_DataDeEntregaDoPedidoNaoPodeSerMenorQueDataInicioDoAtendimento");
                return false;
            }

            // The "not before today" rule applies only to a new order (id -1) or to a date that
            // differs from the stored dataEntrega. When ValidarPedidoVenda passes the order's own
            // date, a saved order never fails this check.
            if (dataEntrega.HasValue && ((pedidoVenda.idPedidoVenda == -1 || !pedidoVenda.dataEntrega.Value.Date.Equals(dataEntrega.Value.Date)) && dataEntrega.Value.Date < Contexto.Instance.DataHoraAtual.Date))
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_DataDeEntregaDoPedidoNaoPodeSerAnteriorDataAtual");
                return false;
            }
            return true;
        }

        public static async Task<decimal> GetAreaPlanoSafra(long idSafra, long idParceiro)
        {
            // Thin async wrapper over the repository lookup by harvest and partner.
            return await PedidoVendaRepository.Instance.GetAreaPlanoSafraAsync(idSafra, idParceiro);
        }

        /// <summary>
        /// Compares the stored record with the static in-memory order on eleven header fields and
        /// returns true at the first difference. A record not yet stored counts as changed. Fields
        /// outside this set, such as the observation, are not compared.
        /// </summary>
        public static async Task<bool> AlterouRegistro()
        {
            PedidoVenda pedidoGravado = await PedidoVendaRepository.Instance.GetPedidoVendaAsync(pedidoVenda.idPedidoVenda);
            if (pedidoGravado == null)
                return true;

            if (!pedidoGravado.idLocalFaturamento.Equals(pedidoVenda.idLocalFaturamento))
            {
                return true;
            }

            if (!pedidoGravado.dataEntrega.Equals(pedidoVenda.dataEntrega))
            {
                return true;
            }

            if (!pedidoGravado.idTipoNegociacao.Equals(pedidoVenda.idTipoNegociacao))
            {
                return true;
            }

            if (!pedidoGravado.idCondicaoDePagamento.Equals(pedidoVenda.idCondicaoDePagamento))
            {
                return true;
            }

            if (!pedidoGravado.idTabelaDePreco.Equals(pedidoVenda.idTabelaDePreco))
            {
                return true;
            }

            if (!pedidoGravado.iDSafra.Equals(pedidoVenda.iDSafra))
            {
                return true;
            }

            if (!pedidoGravado.areaPlanoSafra.Equals(pedidoVenda.areaPlanoSafra))
            {
                return true;
            }

            if (!pedidoGravado.idUnidadeDeMedidaArea.Equals(pedidoVenda.idUnidadeDeMedidaArea))
            {
                return true;
            }

            if (!pedidoGravado.exibirValorCommodity.Equals(pedidoVenda.exibirValorCommodity))
            {
                return true;
            }

            if (!pedidoGravado.campanha.Equals(pedidoVenda.campanha))
            {
                return true;
            }

            if (!pedidoGravado.troca.Equals(pedidoVenda.troca))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rejects a missing date, a date before the static order's attendance start, and any day
        /// after the 25th. Example: the 26th fails and the 25th passes.
        /// </summary>
        public static bool ValidaDataDeVencimento(DateTime? dataDeVencimento)
        {
            if (!dataDeVencimento.HasValue)
            {
                DCUtils.MostraMensagem("Informe a data de Vencimento da Negociação");

                return false;
            }

            if (dataDeVencimento.Value.Date < pedidoVenda.atendimento.dataInicio.Date)
            {
                DCUtils.MostraMensagem("Data de Vencimento não pode ser menor que a Data de Início do Atendimento.");
                return false;
            }

            if (dataDeVencimento.Value.Date.Day > 25)
            {
                DCUtils.MostraMensagem("Data de vencimento restrita, favor selecionar um vencimento entre os dias 1 a 25 do mês desejado. Verifique!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads up to 300 products for the given price table and deletes each order item whose
        /// product is not among them. Returns the removed items' produto values joined with commas,
        /// or an empty string when nothing was removed.
        /// </summary>
        public static async Task<string> RemoverItensForaDaTabela(TabelaDePreco tabelaPreco)
        {
            var itensPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(pedidoVenda.idPedidoVenda);
            var produtosForaTabela = await ItemPedidoVendaRepository.Instance.GetProdutos_SeletorAsync(tabelaPreco.IDTabelaDePreco,
              idProduto: null, idClasseDeProduto: null, descricaoOuCodigo: "", limit: 300, CalcularAntecipacaoPostecipacao: true);

            var itensModelForaTabela = new List<ItemPedidoVenda>();
            string itensForaTabela = "";

            if (itensPedido != null && itensPedido.Count > 0)
            {
                foreach (var item in itensPedido)
                {
                    // A linear search of the loaded products for each item.
                    var prodDentro = produtosForaTabela.Where(x => x.idProduto == item.idProduto).AsEnumerable().FirstOrDefault();
                    if (prodDentro == null)
                    {
                        itensModelForaTabela.Add(item);
                    }
                }
            }

            // Built before the count check, so with no removals string.Join gives an empty string
            // that is never used.
            var linqListagemFora = itensModelForaTabela.Select(s => s.produto);
            string listagemFora = string.Join(",", linqListagemFora);

            if (itensModelForaTabela != null && itensModelForaTabela.Count > 0)
            {
                itensForaTabela = listagemFora;
                foreach (var item in itensModelForaTabela)
                {
                    RegraPedidoVendaProduto.ExcluirItemPedidoVenda(item, true);
                }
            }

            return itensForaTabela;
        }

        /// <summary>
        /// Because the method is async void, the caller gets control back at the first await and
        /// cannot wait for it to finish or catch its exceptions.
        /// </summary>
        public static async void RemoverDescontoItensAsync()
        {
            var itensPedido = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(pedidoVenda.idPedidoVenda);

            if (itensPedido == null || itensPedido.Count == 0)
            {
                return;
            }

            // Each item goes back to its undiscounted values and loses its campaign, then is saved
            // on its own. Example: totalSemDesconto 100 and valorTotal 90 becomes valorTotal 100.
            foreach (var item in itensPedido)
            {
                item.percentualDesconto = 0;
                item.valorDesconto = 0;
                item.valorTotal = item.totalSemDesconto;
                item.valorUnitario = item.valorUnitarioProduto;
                item.CustoUnitario = item.CustoUnitarioBase;
                item.IDCampanha = null;
                item.campanha = 0;

                await RegraPedidoVendaProduto.SalvarItemPedidoVenda(item);
            }

            // Installments are rebuilt only after every item is saved, so they reflect the new
            // totals. Swap orders also reprocess the quantity to deliver before their installments
            // are rebuilt.
            if (pedidoVenda.troca)
            {
                await RegraPedidoVendaNegociacaoTroca.ReprocessarQuantidadeEntregar();
                await RegraPedidoVendaVencimento.RemontarVencimentoTroca(pedidoVenda.idPedidoVenda, false);
            }
            else
            {
                await RegraPedidoVendaVencimento.RemontarVencimento(pedidoVenda.idPedidoVenda, false);
            }
        }
    }
}
