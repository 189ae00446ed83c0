/*
 * Holds the shared static state of the order rules (repository singletons, flags, a grouping-key
 * dictionary, a freight-distance set) and methods that work on the current order kept in the
 * static pedido field. getTaxaAjuste picks a reference term from the payment condition's first
 * term and passes it, with the installment's term, to getTaxaAjustePorParcela, which turns the gap
 * in days into a surcharge fraction for later installments or a discount fraction for earlier
 * ones. RecalculaVencimentos spreads the gap between the installments' sum and the
 * items-plus-freight total across the installments in proportion to their values.
 * GetProdutosComTabelaPrecoVigenteDoPlanoAsync builds order items from planned inputs, priced at
 * the cheapest matching price-table item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.etapaprocesso;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.tabelaprecofrete;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiroassociado;
using com.pelnedex.crm.arquitetura.repository.vinculolocalfilial;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {
        public static RegraPedidoControle regraPedidoControle = new RegraPedidoControle();
        private static AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        private static PedidoRepository pedidoDAO = PedidoRepository.Instance;
        private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
        private static PedidoFreteRepository pedidoFreteDAO = PedidoFreteRepository.Instance;
        private static CotacaoVencimentoRepository pedidoVencimentoDAO = CotacaoVencimentoRepository.Instance;
        private static CondicaoDePagamentoRepository condicaoPagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private static PrazoCondicaoDePagamentoRepository prazoCondicaoPagamentoDAO = PrazoCondicaoDePagamentoRepository.Instance;
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private static ParceiroAssociadoRepository parceiroAssociadoDAO = ParceiroAssociadoRepository.Instance;
        private static VendedorRepository vendedorDAO = VendedorRepository.Instance;
        private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private static VinculoLocalFilialRepository vinculoLocalFilialDAO = VinculoLocalFilialRepository.Instance;
        private static TabelaPrecoRepository tabelaPrecoDAO = TabelaPrecoRepository.Instance;
        private static TabelaPrecoFreteRepository tabelaPrecoFreteDAO = TabelaPrecoFreteRepository.Instance;
        private static FaixaPrecoFreteRepository faixaPrecoFreteDAO = FaixaPrecoFreteRepository.Instance;
        private static EtapaProcessoRepository etapaProcessoDAO = EtapaProcessoRepository.Instance;
        private static LocalRepository localDAO = LocalRepository.Instance;
        private static ProdutoRepository produtoDAO = ProdutoRepository.Instance;

        public const decimal PERIODOTAXAJURO = 30m;

        public static bool deveSalvar = true;

        /// <summary>
        /// Static, so its entries live for the whole process and are shared by every order unless
        /// removed.
        /// </summary>
        private static Dictionary<Tuple<decimal, decimal?, DateTime?>, int> tempIdAgrupamento = new Dictionary<Tuple<decimal, decimal?, DateTime?>, int>();

        /// <summary>
        /// Duplicate detection depends on ControleFreteDistancia's own Equals and GetHashCode.
        /// </summary>
        public static HashSet<ControleFreteDistancia> ControleFreteDistancias = new HashSet<ControleFreteDistancia>();

        /// <summary>
        /// Returns a fraction, not a factor: positive surcharge when the installment falls after
        /// the condition's term, discount fraction when before, and 0 when the terms match, when
        /// the matching rate is not above zero, or when the current order opts out of interest.
        /// Null terms count as 0 days.
        /// </summary>
        private static double getTaxaAjustePorParcela(CondicaoDePagamento condicaoDePagamento, decimal? prazoDaCondicaoDePagamento, decimal? prazoDaParcela)
        {
            if (pedido.naoAplicarJuros)
            {
                return 0d;
            }

            double taxa = 0d;
            // Example: condition term 30, installment term 45 gives a 15-day gap.
            decimal dias = Math.Abs(prazoDaParcela.GetValueOrDefault() - prazoDaCondicaoDePagamento.GetValueOrDefault());
            if (dias != 0m)
            {
                if (prazoDaParcela > prazoDaCondicaoDePagamento && condicaoDePagamento.acrescimoPostergacao > 0m)
                {
                    // Tolerance days are forgiven, so with tolerance 5 the 15-day gap becomes 10.
                    dias -= (decimal)condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();
                    if (condicaoDePagamento.PrazoInicialCobrancaJuros.HasValue)
                    {
                        // When an initial charging term is set it replaces the tolerance result
                        // and counts from that term to the installment itself: installment 45 with
                        // initial term 20 gives 25 days.
                        dias = prazoDaParcela.GetValueOrDefault() - (decimal)condicaoDePagamento.PrazoInicialCobrancaJuros.Value;
                    }
                    // Keeps a tolerance or initial term larger than the gap from producing
                    // negative days.
                    if (dias < 0m)
                    {
                        dias = 0m;
                    }
                    decimal taxaDiaria = getTaxaJuroDiaria(condicaoDePagamento.acrescimoPostergacao.Value);
                    // The compound or simple factor minus 1 gives the surcharge, e.g. a factor of
                    // 1.02 yields 0.02.
                    taxa = (condicaoDePagamento.calculoCompostoPostergacao ? getTaxaJuroComposto(taxaDiaria, dias) : getTaxaJuroSimples(taxaDiaria, dias)) - 1d;
                }
                else if (prazoDaParcela < prazoDaCondicaoDePagamento && condicaoDePagamento.descontoAntecipacao > 0m)
                {
                    // No tolerance is applied on this branch; the full gap in days is used, and
                    // the commercial result is returned as the fraction directly.
                    if (condicaoDePagamento.calculoComercialAntecipacao)
                    {
                        taxa = getTaxaJurosComercial(condicaoDePagamento.descontoAntecipacao.Value, dias);
                    }
                    else
                    {
                        decimal taxaDiaria = getTaxaJuroDiaria(condicaoDePagamento.descontoAntecipacao.Value);
                        // Here the factor is subtracted from 1 instead of having 1 subtracted,
                        // mirroring the surcharge branch.
                        taxa = 1d - (condicaoDePagamento.calculoCompostoAntecipacao ? getTaxaJuroComposto(taxaDiaria, dias) : getTaxaJuroSimples(taxaDiaria, dias));
                    }
                }
            }

            // Banker's rounding to five decimal places.
            return Math.Round(taxa, 5, MidpointRounding.ToEven);
        }

        public static double getTaxaAjuste(CondicaoDePagamento condicaoDePagamento, int numeroDeDiasDeVencimento, DateTime dataInicioAtendimento)
        {
            // With average-term interest the condition's own term list is not consulted at all.
            if (condicaoDePagamento.JurosSobrePrazoMedio)
            {
                return getTaxaAjustePorPrazoMedio(condicaoDePagamento, (decimal)numeroDeDiasDeVencimento);
            }

            decimal? prazoDaParcela = (decimal)numeroDeDiasDeVencimento;
            decimal? prazoDaCondicao;
            // The -1L argument is passed through as is; an empty result means no reference term,
            // so no adjustment.
            List<PrazoCondicaoDePagamento> prazos = prazoCondicaoPagamentoDAO.findPrazoCondicaoDePagamento(condicaoDePagamento.idCondicaoPagamento, -1L);
            if (prazos.Count == 0)
            {
                return 0d;
            }

            // Only the first returned term is the reference, so the repository's ordering decides
            // which one that is.
            PrazoCondicaoDePagamento primeiroPrazo = prazos[0];
            if (primeiroPrazo.dataVencimento.HasValue)
            {
                // Whole days between the service start and the due date; a due date 30 days after
                // the start gives 30, and one before the start gives a negative term.
                prazoDaCondicao = (decimal)(primeiroPrazo.dataVencimento.Value - dataInicioAtendimento).Days;
            }
            else if (primeiroPrazo.diasDeVencimento.HasValue)
            {
                prazoDaCondicao = primeiroPrazo.diasDeVencimento;
            }
            else
            {
                // A term with neither a date nor a day count gives no adjustment.
                return 0d;
            }

            return getTaxaAjustePorParcela(condicaoDePagamento, prazoDaCondicao, prazoDaParcela);
        }

        public static bool PedidoJaFoiSalvo()
        {
            // True either when idPedido is -1 or when the repository finds a stored order with
            // that id.
            return pedido.idPedido == -1L || pedidoDAO.ExistePedido(pedido.idPedido);
        }

        /// <summary>
        /// Mutates the given installments in place and returns the same list; null returns null,
        /// and an empty list or one already matching the order total comes back unchanged.
        /// </summary>
        public static List<PedidoVencimento> RecalculaVencimentos(List<PedidoVencimento> listPedidoVencimento)
        {
            if (listPedidoVencimento == null)
            {
                return null;
            }
            if (listPedidoVencimento.Count == 0)
            {
                return listPedidoVencimento;
            }

            decimal totalVencimentos = listPedidoVencimento.Sum(s => s.valor.GetValueOrDefault());
            decimal totalItens = GetTotalItens(true);
            decimal totalFrete = GetTotalFrete();
            decimal totalPedido = totalItens + totalFrete;
            if (totalVencimentos == totalPedido)
            {
                return listPedidoVencimento;
            }

            decimal diferenca = totalPedido - totalVencimentos;
            divideParcelas(Math.Abs(diferenca), listPedidoVencimento.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

            decimal valor = 0m;
            foreach (PedidoVencimento vencimento in listPedidoVencimento)
            {
                // When the order total is zero or negative, valor is not recomputed: the first
                // installment gets 0 and later ones get the previous installment's adjusted value.
                if (totalPedido > 0m)
                {
                    valor = vencimento.valor.GetValueOrDefault();
                    // Each installment takes its share of the difference: installments 60 and 40
                    // (sum 100) against an order total of 110 give a difference of 10, so they
                    // become 66 and 44.
                    decimal percentual = DCUtils.Dividir(valor, totalVencimentos) * 100m;
                    decimal ajuste = Math.Abs(diferenca) * DCUtils.Dividir(percentual, 100m);
                    // An installment whose computed share is zero, such as one valued 0, receives
                    // the whole difference.
                    ajuste = ajuste == 0m ? Math.Abs(diferenca) : ajuste;
                    valor = diferenca >= 0m ? valor + ajuste : valor - ajuste;
                }
                vencimento.valor = valor;
                vencimento.valorTotal = valor;
                vencimento.alterado = true;
                // Runs once per installment, over the whole list, using the current order's
                // payment condition.
                ajustaValorTotalVencimento(pedido.idCondicaoPagamento, listPedidoVencimento, true);
            }
            return listPedidoVencimento;
        }

        /// <summary>
        /// Returns a tuple whose first list holds inputs that have a product but no price-table
        /// item and whose second holds the built items; inputs whose product is not found appear in
        /// neither list.
        /// </summary>
        public static async Task<Tuple<List<InsumoPlanejado>, List<ItemPedido>>> GetProdutosComTabelaPrecoVigenteDoPlanoAsync(Pedido _Pedido, List<InsumoPlanejado> dtItensPlanoInsumo)
        {
            List<InsumoPlanejado> dtItensPlanoInsumoSemTabelaPreco = new List<InsumoPlanejado>();
            List<ItemPedido> dtItens = new List<ItemPedido>();

            foreach (InsumoPlanejado insumo in dtItensPlanoInsumo)
            {
                Produto produto = produtoDAO.GetProdutoPorUsuarioEDescricaoOuCodigo(null, insumo.idProduto).FirstOrDefault();
                if (produto == null)
                {
                    continue;
                }

                string unidadeDeMedida = insumo.unidadeDeMedidaVenda;
                // The product's own unit symbol takes precedence over the input's sale unit.
                if (produto.um_sigla != null)
                {
                    unidadeDeMedida = produto.um_sigla.ToString();
                }
                decimal peso = produto.peso.GetValueOrDefault(0m);
                decimal comissao = produto.comissao.GetValueOrDefault(0m);
                bool requerSafra = produto.requerSafra;
                int tipoFrete = produto.tipoFrete;
                decimal volumeCubico = produto.volumeCubico;

                var itensTabela = await tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedidoAsync(insumo.idProduto, _Pedido.idCondicaoPagamento);
                // Ascending by price, so the cheapest table item wins; no match yields null.
                ItemTabelaPreco itemTabela = itensTabela.OrderBy(s => s.preco).FirstOrDefault();
                if (itemTabela == null)
                {
                    dtItensPlanoInsumoSemTabelaPreco.Add(insumo);
                    continue;
                }

                decimal preco = itemTabela.preco;

                ItemPedido item = new ItemPedido();
                // Each built item draws a fresh id for the ITEMPEDIDO sequence, even though
                // nothing is saved here.
                item.idItemPedido = DralaTra.getInstance().getNextID("ITEMPEDIDO");
                item.idPedido = _Pedido.idPedido;
                item.idItemTabelaDePreco = itemTabela.IDItemTabelaDePreco;
                item.itemTabelaDePreco = itemTabela.descricao;
                item.valorItemTabelaPreco = preco;
                item.idTabelaDePreco = itemTabela.IDTabelaDePreco;
                item.valorLiquidoUnitario = preco;
                item.valorLiquidoUnitarioVendedor = preco;
                item.valorItemUnitario = preco;
                item.quantidade = insumo.quantidadeRecomendada;
                // Price times recommended quantity, e.g. 12.5 × 4 = 50.
                item.total = item.valorLiquidoUnitario * item.quantidade;
                item.dataEntrega = _Pedido.dataEntrega;
                item.observacao = null;
                item.idProduto = insumo.idProduto;
                item.produto = insumo.produto_descricao;
                item.peso = peso;
                item.sigla = unidadeDeMedida;
                item.valorDesconto = 0m;
                item.percentualDesconto = 0m;
                // The product commission is used as a multiplier on the total, so 0.02 on a total
                // of 50 gives 1, and the same value is stored as the percentage.
                item.valorComissao = comissao * item.total;
                item.percentualComissao = comissao;
                item.idSafra = null;
                item.safra = null;
                // Harvest data is copied only for products that require it; otherwise both fields
                // stay null.
                if (requerSafra)
                {
                    item.idSafra = insumo.idSafra;
                    item.safra = insumo.safra_descricao;
                }
                // Records which plan input the item came from in its origin text.
                item.origem = string.Format("Item do Plano de Safra | IDPLANODEINSUMO ({0})", insumo.idPlanoInsumo);
                item.quantidadeExpedida = null;
                item.volumeExpedido = null;
                item.descontoMaximo = itemTabela.descontoMaximo.GetValueOrDefault(0m);
                item.somenteLeitura = 0;
                item.valorFreteUnitario = 0m;
                item.TipoFrete = tipoFrete;
                item.volume = volumeCubico;
                dtItens.Add(item);
            }

            return new Tuple<List<InsumoPlanejado>, List<ItemPedido>>(dtItensPlanoInsumoSemTabelaPreco, dtItens);
        }
    }
}
