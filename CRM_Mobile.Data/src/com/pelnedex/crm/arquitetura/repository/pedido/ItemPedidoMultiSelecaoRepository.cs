/*
 * Reads multi-selection order items from the local database and derives totals from them. The SQL
 * methods return grouped summaries by payment condition and delivery local, item details, due-date
 * rows, and stock compared with order items that are still pending sync. The two total methods
 * walk active price tables, then allowed payment conditions, then table items, and add the
 * already-ordered quantity of each item at its à-vista equivalent value. Both the SQL and the
 * totals read the static RegraPedidoMultiSelecao.pedidoMultiSelecao, which supplies the current
 * order id and the anticipation flags, so it must be set before they run. Several overloads only
 * forward to RepositoryFactory.Instance.RegraPedidoMultiSelecaoMultiThread.
 */
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using com.pelnedex.crm.domain.condicaopagamento;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain;
using Newtonsoft.Json;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Backing field for the lazily created shared instance; it stays null until Instance is
        /// first read.
        /// </summary>
        private static ItemPedidoMultiSelecaoRepository _Instance;

        /// <summary>
        /// Process-wide access point. Every caller gets the same repository object after the first
        /// read.
        /// </summary>
        public static ItemPedidoMultiSelecaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemPedidoMultiSelecaoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Summarises one multi-selection order by payment condition and delivery local, one row
        /// per pair. For example, items 2×10.00 and 3×5.00 under the same pair give VALOR 35.00 and
        /// QTDE 5. The INNER JOINs drop any item whose condition or local row is missing.
        /// </summary>
        public List<ResumoGerarPedido> findItensPedidoMultiSelecao(long idPedidoMultiSelecao)
        {
            String sql = @"SELECT PGTO.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PGTO.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO,
                                  L.IDLOCAL AS IDLOCALENTREGA,
                                  L.DESCRICAO AS DESCRICAOLOCALENTREGA, 
                                  SUM(ITEM.VALORLIQUIDOUNITARIO * ITEM.QUANTIDADE) AS VALOR,
                                  SUM(ITEM.QUANTIDADE) AS QTDE
                             FROM ITEMPEDIDOMULTISELECAO ITEM
                            INNER JOIN CONDICAODEPAGAMENTO PGTO ON PGTO.IDCONDICAODEPAGAMENTO = ITEM.IDCONDICAODEPAGAMENTO
                            INNER JOIN LOCAL L ON L.IDLOCAL = ITEM.IDLOCALENTREGA
                            WHERE ITEM.IDPEDIDOMULTISELECAO = ?
                            GROUP BY ITEM.IDCONDICAODEPAGAMENTO, 
                                     ITEM.IDLOCALENTREGA";
            // The single id is bound to the only placeholder, the order filter.
            return Select<ResumoGerarPedido>(sql, idPedidoMultiSelecao);
        }

        /// <summary>
        /// Async twin of the summary query above, with identical SQL. A change to the grouping or
        /// the sums must be made in both.
        /// </summary>
        public async Task<List<ResumoGerarPedido>> findItensPedidoMultiSelecaoAsync(long idPedidoMultiSelecao)
        {
            String sql = @"SELECT PGTO.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PGTO.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO,
                                  L.IDLOCAL AS IDLOCALENTREGA,
                                  L.DESCRICAO AS DESCRICAOLOCALENTREGA, 
                                  SUM(ITEM.VALORLIQUIDOUNITARIO * ITEM.QUANTIDADE) AS VALOR,
                                  SUM(ITEM.QUANTIDADE) AS QTDE
                             FROM ITEMPEDIDOMULTISELECAO ITEM
                            INNER JOIN CONDICAODEPAGAMENTO PGTO ON PGTO.IDCONDICAODEPAGAMENTO = ITEM.IDCONDICAODEPAGAMENTO
                            INNER JOIN LOCAL L ON L.IDLOCAL = ITEM.IDLOCALENTREGA
                            WHERE ITEM.IDPEDIDOMULTISELECAO = ?
                            GROUP BY ITEM.IDCONDICAODEPAGAMENTO, 
                                     ITEM.IDLOCALENTREGA";
            return await SelectAsync<ResumoGerarPedido>(sql, idPedidoMultiSelecao);
        }

        /// <summary>
        /// Lists the items of one condition and local pair. The order id is not a parameter: it is
        /// read from the static RegraPedidoMultiSelecao.pedidoMultiSelecao, which must therefore be
        /// set first. TOTAL is the unit net value times quantity, so 4 × 12.50 gives 50.00.
        /// </summary>
        public List<ItemPedido> findItensPedidoMultiSelecao(long idCondicaoDePagamento, long idLocalEntrega)
        {
            String sql = @"SELECT
                                P.DESCRICAO AS PRODUTO, 
                                IPMS.QUANTIDADE AS QUANTIDADE,
                                IPMS.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO,
                                (IPMS.VALORLIQUIDOUNITARIO * IPMS.QUANTIDADE) AS TOTAL
                        FROM ITEMPEDIDOMULTISELECAO AS IPMS
                        LEFT JOIN PRODUTO AS P ON(P.IDPRODUTO = IPMS.IDPRODUTO)
                        WHERE IPMS.IDPEDIDOMULTISELECAO = ? AND IPMS.IDCONDICAODEPAGAMENTO = ? AND IPMS.IDLOCALENTREGA = ?";

            // Values bind in placeholder order: order id, then condition, then delivery local. The
            // LEFT JOIN keeps an item and leaves PRODUTO null when its product row is missing.
            return Select<ItemPedido>(sql, new Object[] { RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao, idCondicaoDePagamento, idLocalEntrega });
        }

        /// <summary>
        /// Reads due-date installments keyed only by the condition and delivery-local pair. No
        /// order id takes part in the filter.
        /// </summary>
        public List<PedidoVencimento> findItensPedidoMultiSelecaoVencimento(long idCondicaoDePagamento, long idLocalEntrega)
        {
            String sql = @"SELECT IDPEDIDOMULTISELECAOVENCIMENTO, 
                                  PRAZO, 
                                  DATA, 
                                  VALOR, 
                                  VALORVENDEDOR,
                                  VALORTOTAL, 
                                  IDPRAZOCONDICAODEPAGAMENTO, 
                                  IDCONDICAODEPAGAMENTO,
                                  IDLOCALENTREGA
                             FROM PEDIDOMULTISELECAOVENCIMENTO
                            WHERE IDCONDICAODEPAGAMENTO = ? AND IDLOCALENTREGA = ?";

            return Select<PedidoVencimento>(sql, new Object[] { idCondicaoDePagamento, idLocalEntrega });
        }

        /// <summary>
        /// Static and nullable, so one value is shared by every caller, with null as a third state
        /// beside true and false.
        /// </summary>
        public static bool? maisDeUmaTabelaVinculadaParaUsuario;

        /// <summary>
        /// Shared static tri-state flag, like the one above.
        /// </summary>
        public static bool? ConsultaMaisDeUmaTabela;

        /// <summary>
        /// Totals, at à-vista equivalent value, the quantities already placed in a multi-selection
        /// order for one product across every active price table of the class. It returns 0 when
        /// there is no table, no allowed condition, or no ordered quantity.
        /// </summary>
        public async Task<decimal> findTotalProdutosPorIdAsync(long idPedidoMultiSelecao, long idClasse, long idProduto)
        {
            // The delivery branch of the order drives the "01" prefix rule and the condition
            // lookup below.
            Local filialEntregaDoPedido = await LocalRepository.Instance.findFilialPorIdPedidoMultiSelecaoAsync(idPedidoMultiSelecao);

            bool filialEntregaIniciaPor01 = false;

            // The prefix flag is set only when the order has its own delivery branch. With the
            // user's branch as fallback it stays false, so the items listing then runs with
            // filialEntregaIniciaPor01 false.
            if (filialEntregaDoPedido != null)
                filialEntregaIniciaPor01 = filialEntregaDoPedido.codigo.StartsWith("01", StringComparison.Ordinal);
            else
                filialEntregaDoPedido = await FilialRepository.Instance.findFilialUsuario();

            // The billing local is dereferenced below without a null test, so the order is
            // expected to have one.
            Local localFaturamento = await LocalRepository.Instance.findLocalFaturamentoPorIdPedidoMultiSelecaoAsync(idPedidoMultiSelecao);

            // Returns either a valid service date or the smallest one for this order, class,
            // billing local and delivery branch. The result may be null.
            DateTime? dataAtendimento = await PedidoMultiSelecaoRepository.Instance.getDtAtendimentoValidaOuMenorDtAtendimentoAsync(idPedidoMultiSelecao,
                                                                                                                                                     idClasse,
                                                                                                                                                     localFaturamento.idLocal,
                                                                                                                                                     filialEntregaDoPedido.idLocal);

            // Falls back to today at midnight, so every later date argument is non-null and the
            // .Value reads are safe.
            if (dataAtendimento == null)
                dataAtendimento = DateTime.Now.Date;

            // Checks whether the billing local can be used with the delivery branch on that date.
            // A null result replaces it with the user's head-office local from a synchronous
            // lookup.
            var _localFaturamento = await PedidoMultiSelecaoRepository.Instance.getLocalFaturamentoValidoParaCondicaoDePagamentoAsync(localFaturamento.idLocal,
                                                                                                                                                       filialEntregaDoPedido.idLocal,
                                                                                                                                                       dataAtendimento.Value);

            if (_localFaturamento == null)
                localFaturamento = LocalRepository.Instance.findMatrizDoUsuario();
            else
                localFaturamento = _localFaturamento;

            // Price tables active for the class on the chosen date. An empty or null list skips
            // all the work and returns 0.
            List<TabelaDePreco> listaTabela = await TabelaPrecoRepository.Instance.listaTabelaDePrecosAtivaParaClasseAsync(idClasse, dataAtendimento.Value);

            decimal totalPedido = 0;

            if (listaTabela != null && listaTabela.Count > 0)
            {
                // The allowed payment conditions use the same billing local, delivery branch and
                // date that were resolved above.
                List<CondicaoDePagamento> listaCondicoes = await findCondicaoDePagamentoMultiSelecaoAsync(localFaturamento.idLocal,
                                                                                                                                                                       filialEntregaDoPedido.idLocal,
                                                                                                                                                                       dataAtendimento.Value);

                if (listaCondicoes != null && listaCondicoes.Count > 0)
                {
                    foreach (TabelaDePreco tabela in listaTabela)
                    {
                        // Items of one table for the delivery branch and date, narrowed to the
                        // single product being totalled.
                        List<ItemTabelaPreco> itensTabelaDePreco = await ItemTabelaPrecoRepository.Instance.listaItemTabelaDePrecoPorTabelaEFilialEntregaAsync(tabela.IDTabelaDePreco,
                                                                                                                                                                                        filialEntregaIniciaPor01: filialEntregaIniciaPor01,
                                                                                                                                                                                        dataAtendimento: dataAtendimento.Value,
                                                                                                                                                                                        idProduto: idProduto);

                        if (itensTabelaDePreco != null && itensTabelaDePreco.Count > 0)
                        {
                            foreach (var condicaoPagamento in listaCondicoes)
                            {
                                foreach (ItemTabelaPreco item in itensTabelaDePreco)
                                {
                                    // Sums what the order already holds for this table item under
                                    // the item's own payment condition. The result is 0 when
                                    // nothing is stored.
                                    var quantidade = await this.findQuantidadeItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(idPedidoMultiSelecao,
                                                                                                                                                                                                 item.idItemTabelaDePreco,
                                                                                                                                                                                                 item.condicaoDePagamento.idCondicaoDePagamento);
                                    // Items with no ordered quantity add nothing and skip the
                                    // financial calculation.
                                    if (quantidade > 0)
                                    {
                                        // The per-unit à-vista equivalent comes from the item's
                                        // condition, using the table's PMR, the product's IPI
                                        // percentage and the quantity. It is then multiplied by
                                        // the quantity: 10 units at 8.40 equivalent add 84.00.
                                        var valorTotal = quantidade * (item.condicaoDePagamento.calculoFinanceiro.getValorequivalenteaVista(item.tabelaDePreco.PMR, item.getProduto().percentualDeIPI, quantidade));

                                        totalPedido = totalPedido + valorTotal;
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Plain running sum. No maximum-price check or discount is applied here, unlike the
            // next method.
            return totalPedido;
        }

        /// <summary>
        /// Computes the order total for one class and returns it packed into a one-element list,
        /// not as a list of products. Payment conditions listed in
        /// filtroCondicaoDePagamentoRemovidas are left out first. Items whose stock is in
        /// estoquesNaoAplicados are passed to the item listing.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idClasse,
                                                                                                long idPedidoMultiSelecao,
                                                                                                long idFilialEntrega,
                                                                                                long idLocalFaturamento,
                                                                                                DateTime dataAtendimento,
                                                                                                List<CondicaoDePagamento> filtroCondicaoDePagamentoRemovidas)
        {
            // Price tables active for the class on the given service date. Without any table, the
            // result still holds one element with all values at 0.
            List<TabelaDePreco> listaTabela = await TabelaPrecoRepository.Instance.listaTabelaDePrecosAtivaParaClasseAsync(idClasse, dataAtendimento);

            decimal totalPedido = 0;
            // Declared outside the loops so their last assigned values survive to the result.
            // valorTotal and valorDesconto are overwritten per item, not summed. Only totalPedido
            // accumulates.
            decimal quantidade = 0;
            decimal valorTotal = 0;
            decimal valorDesconto = 0;

            // Always gets exactly one entry, added at the end.
            List<ItemPedidoMultiSelecao> listaRetorno = new List<ItemPedidoMultiSelecao>();

            // Branch codes starting with "01" are compared ordinally, so case and culture rules
            // don't apply. The flag changes how table items are listed.
            bool filialEntregaIniciaPor01 = (await FilialRepository.Instance.getFilialPorPessoaAsync(idFilialEntrega)).codigo.StartsWith("01", StringComparison.Ordinal);

            List<Estoque> estoquesNaoAplicados = await EstoqueRepository.Instance.listaEstoquesNaoAplicadosNoPedidoMultiSelecaoAsync(idPedidoMultiSelecao);

            // A null list becomes an empty one, so the items listing always receives a list.
            if (estoquesNaoAplicados == null)
                estoquesNaoAplicados = new List<Estoque>();

            if (listaTabela != null && listaTabela.Count > 0)
            {
                // Conditions valid for billing local, delivery branch and date. The SQL also
                // applies the anticipation filter taken from the shared order state.
                List<CondicaoDePagamento> listaCondicoes = await findCondicaoDePagamentoMultiSelecaoAsync(idLocalFaturamento, idFilialEntrega, dataAtendimento);

                // Drops every condition whose idCondicaoPagamento matches one in the removal list.
                // With conditions {1,2,3} and removals {2}, the loop sees {1,3}.
                if (filtroCondicaoDePagamentoRemovidas != null && filtroCondicaoDePagamentoRemovidas.Count > 0)
                {
                    listaCondicoes = listaCondicoes.Where(c => !filtroCondicaoDePagamentoRemovidas.Exists(cp => cp.idCondicaoPagamento == c.idCondicaoPagamento)).ToList();
                }

                if (listaCondicoes != null && listaCondicoes.Count > 0)
                {
                    // Progress is sized to the number of price tables. ExecutarProgresso below
                    // advances it once per table, including tables that produced no items.
                    taskProdutos = getTotProdQuantidadeProgressBar(listaTabela.Count);

                    foreach (TabelaDePreco tabela in listaTabela)
                    {
                        // Table items for the delivery branch and date. Unlike the single-product
                        // total, there is no product filter, and the stocks not applied to the
                        // order are passed along.
                        List<ItemTabelaPreco> itensTabelaDePreco = await ItemTabelaPrecoRepository.Instance.listaItemTabelaDePrecoPorTabelaEFilialEntregaAsync(tabela.IDTabelaDePreco,
                                                                                                                                                                                        filialEntregaIniciaPor01: filialEntregaIniciaPor01,
                                                                                                                                                                                        dataAtendimento: dataAtendimento,
                                                                                                                                                                                        listaEstoquesNaoAplicados: estoquesNaoAplicados);

                        if (itensTabelaDePreco != null && itensTabelaDePreco.Count > 0)
                        {
                            foreach (var condicaoPagamento in listaCondicoes)
                            {
                                foreach (ItemTabelaPreco item in itensTabelaDePreco)
                                {
                                    // Quantity already in the order for this table item under the
                                    // item's own condition. It is 0 when absent.
                                    quantidade = await findQuantidadeItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(idPedidoMultiSelecao,
                                                                                                                                            item.idItemTabelaDePreco,
                                                                                                                                            item.condicaoDePagamento.idCondicaoDePagamento);
                                    if (quantidade > 0)
                                    {

                                        // Same à-vista calculation as in
                                        // findTotalProdutosPorIdAsync: quantity times the
                                        // equivalent unit value from the item's condition.
                                        valorTotal = quantidade * (item.condicaoDePagamento.calculoFinanceiro.getValorequivalenteaVista(item.tabelaDePreco.PMR, item.getProduto().percentualDeIPI, quantidade));

                                        // Requires percentualDesconto to have a value, since
                                        // .Value throws otherwise. With valorTotal 200 and a
                                        // factor of 0.05, valorDesconto is 10.
                                        valorDesconto = valorTotal * item.percentualDesconto.Value;

                                        // The amount added to the total is whatever
                                        // validarPrecoMaximo returns for this value, quantity and
                                        // item, not valorTotal itself.
                                        var valorFinal = validarPrecoMaximo(valorTotal, quantidade, item);

                                        totalPedido = totalPedido + valorFinal;
                                    }
                                }
                            }
                        }

                        // Runs after every table, whether or not it had items, so the step count
                        // matches listaTabela.Count.
                        taskProdutos.ExecutarProgresso();
                    }
                }
            }

            // valorLiquidoUnitario carries the grand total. valorDesconto and
            // produto.valorTotalIPI hold the values from the last item with positive quantity, or
            // 0 when none had any.
            listaRetorno.Add(new ItemPedidoMultiSelecao() { valorLiquidoUnitario = totalPedido, valorDesconto = valorDesconto, produto = new Produto() { valorTotalIPI = valorTotal } });

            return listaRetorno;
        }

        /// <summary>
        /// Forwards to the multi-thread rule with both trailing counters set to 0. The product
        /// description and optional date pass through unchanged.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idPedidoMultiSelecao, long idFilialEntrega, long idLocalFaturamento, String descricaoProduto, DateTime? dataAtendimento, List<CondicaoDePagamento> filtroCondicaoDePagamentoRemovidas)
        {
            return await RepositoryFactory.Instance.RegraPedidoMultiSelecaoMultiThread.findProdutosDaClasseComTabelaPrecoAsync(idPedidoMultiSelecao, idFilialEntrega, idLocalFaturamento, descricaoProduto, dataAtendimento, filtroCondicaoDePagamentoRemovidas, 0, 0);
        }

        /// <summary>
        /// Class-and-date form that delegates to the multi-thread rule, with the trailing arguments
        /// at 0.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idClasse, DateTime dataAtendimento)
        {
            return await RepositoryFactory.Instance.RegraPedidoMultiSelecaoMultiThread.findProdutosDaClasseComTabelaPrecoAsync(idClasse, dataAtendimento, 0, 0);
        }

        /// <summary>
        /// Picks the product search path from a configuration flag. Only the exact text "1" selects
        /// the all-branches query. A missing setting or any other value uses the single-branch
        /// overload with carregarArquivos false.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosComTabelaPrecoAsync(long idClasseProduto, DateTime dataAtendimento, bool pesquisaPorSimilaridade = false)
        {
            // Starts empty and is replaced by whichever branch runs.
            List<ItemPedidoMultiSelecao> csResultado = new List<ItemPedidoMultiSelecao>();

            // Read synchronously inside the async method on every call.
            Configuracao SincronizarJuntoProdutosFiliais = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PRODUTOS_JUNTO_EM_TODAS_FILIAIS);

            if (SincronizarJuntoProdutosFiliais != null && SincronizarJuntoProdutosFiliais.valor == "1")
            {
                csResultado = await findProdutosComTabelaPrecoEmTodasASFIliaisAsync(idClasseProduto, dataAtendimento, pesquisaPorSimilaridade);
            }
            else
            {
                csResultado = await findProdutosComTabelaPrecoAsync(idClasseProduto, dataAtendimento, pesquisaPorSimilaridade, carregarArquivos: false);
            }

            return csResultado;
        }

        /// <summary>
        /// Only idProdutoPesquisa, the date and the similarity flag are forwarded. idClasse and
        /// idsProdutoSuperior do not reach the multi-thread rule.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idClasse, long idProdutoPesquisa, DateTime dataAtendimento, bool pesquisaPorSimilaridade = false, string idsProdutoSuperior = "")
        {
            return await RepositoryFactory.Instance.RegraPedidoMultiSelecaoMultiThread.findProdutosDaClasseComTabelaPrecoAsync(idProdutoPesquisa, dataAtendimento, pesquisaPorSimilaridade, 0, 0);
        }

        /// <summary>
        /// Lists payment conditions usable for a billing local, a delivery branch and a service
        /// date. It appends blocking, activity, anticipation and validity filters to the shared
        /// delivery-condition select.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoDePagamentoMultiSelecaoAsync(long idLocalFaturamento, long idFilialEntrega, DateTime dataAtendimento)
        {
            // The appended LEFT JOIN finds block rows of the account's local for the delivery
            // branch. The WHERE keeps only rows where that join's LOCALBLOQUEADO is null, and also
            // requires active locals and an account with no billing-account link. Anticipated
            // conditions take priority: when condicoesAntecipadas is true, only
            // DIASDEANTECIPACAOMAX >= 0 passes. Otherwise condicoesBonificadas true keeps only
            // negative values, and neither adds no filter. A null start or end vigência leaves
            // that side open. The five values bind in order: block branch, CP local, CP branch,
            // start date, end date.
            String sql = getSelectCondicaoDePagamentoEntrega() +
                            " AND (L.IDLOCAL IS NOT NULL AND (CONTA.CLIENTEBLOQUEADO IS NULL OR CONTA.CLIENTEBLOQUEADO = 0 OR (LOCALFATURAMENTOBLOQUEADO.LOCALBLOQUEADO IS NOT NULL AND LOCALFATURAMENTOBLOQUEADO.LOCALBLOQUEADO = 0))) " +
                          @" INNER JOIN LOCAL LE ON (LE.IDLOCAL = CONTA.IDLOCAL) 
                            LEFT JOIN (SELECT DISTINCT IDLOCAL, 
                                             IDFILIAL, 
                                             COALESCE(BLOQUEADO,0) AS LOCALBLOQUEADO, 
                                             COALESCE(BLOQUEADOPARAPEDIDO,0) AS LOCALBLOQUEADOPARAPEDIDO 
                                        FROM LOCALFILIALBLOQUEIO) LOCALBLOQUEADO ON (LOCALBLOQUEADO.IDLOCAL = LE.IDLOCAL 
                                                                                 AND LOCALBLOQUEADO.IDFILIAL = ? 
                                                                                 AND (LOCALBLOQUEADO.LOCALBLOQUEADO = 1 
                                                                                      OR LOCALBLOQUEADO.LOCALBLOQUEADOPARAPEDIDO = 1))
                            WHERE LOCALBLOQUEADO.LOCALBLOQUEADO IS NULL 
                              AND LE.ATIVO > 0 
                              AND (CONTA.CLIENTEBLOQUEADO IS NULL OR CONTA.CLIENTEBLOQUEADO = 0 OR (LOCALFATURAMENTOBLOQUEADO.LOCALBLOQUEADO IS NOT NULL AND LOCALFATURAMENTOBLOQUEADO.LOCALBLOQUEADO = 0)) " +
                              (RegraPedidoMultiSelecao.pedidoMultiSelecao.condicoesAntecipadas == true ? " AND CP.DIASDEANTECIPACAOMAX >= 0" : (RegraPedidoMultiSelecao.pedidoMultiSelecao.condicoesBonificadas == true ? " AND CP.DIASDEANTECIPACAOMAX < 0" : "")) +
                              @" AND CP.IDLOCAL = ? 
                              AND CP.IDFILIAL = ?
                              AND CONTA.IDCONTAFATURAMENTO IS NULL 
                              AND (CONTA.IDCONTAFATURAMENTOLERDA = L.IDCONTAFATURAMENTOLERDA OR CONTA.IDCONTAFATURAMENTOLERDA IS NULL)
                              AND L.ATIVO > 0
                              AND (CP.DATAINICIOVIGENCIA IS NULL 
                                   OR (CP.DATAINICIOVIGENCIA IS NOT NULL AND ? >= CP.DATAINICIOVIGENCIA)) 
                              AND (CP.DATAFIMVIGENCIA IS NULL 
                                   OR (CP.DATAFIMVIGENCIA IS NOT NULL AND ? <= CP.DATAFIMVIGENCIA))";

            // Validity bounds are compared with the date as dd/MM/yyyy text.
            return await SelectAsync<CondicaoDePagamento>(sql, new Object[] { idFilialEntrega, idLocalFaturamento, idFilialEntrega, dataAtendimento.ToString("dd/MM/yyyy"), dataAtendimento.ToString("dd/MM/yyyy") });
        }

        /// <summary>
        /// Full rows of the order's items for one price-table item, with descriptions from the
        /// joined lookup tables. Passing -1 as idCondicaoDePagamento disables the condition filter,
        /// which is why that value is bound twice.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(long idPedidoMultiSelecao, long idItemTabelaDePreco, long idCondicaoDePagamento)
        {
            // Builds the delivery-local label, for example "Store - Main St - City - SP". Under
            // standard SQL concatenation, one NULL part makes the whole label NULL.
            String campoConcatenado = @"(L.DESCRICAO || ' - ' || L.ENDERECO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAOLOCALENTREGA";

            // String.Format only injects the label expression into {0}. All ids stay as bound
            // placeholders. Every join is LEFT, so items keep their rows when a lookup row is
            // missing.
            String sql = String.Format(@"SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
	                               IPMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
	                               IPMS.IDCLASSEPRODUTO AS IDCLASSEPRODUTO,
	                               IPMS.IDPRODUTO AS IDPRODUTO,
	                               IPMS.IDSAFRA AS IDSAFRA,
	                               IPMS.IDFILIALENTREGA AS IDFILIALENTREGA,
	                               IPMS.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
	                               IPMS.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
	                               IPMS.IDTABELADEPRECO AS IDTABELADEPRECO,
	                               IPMS.IDLOCALENTREGA AS IDLOCALENTREGA,
	                               IPMS.IDPARCEIROENTREGA AS IDPARCEIROENTREGA,
	                               IPMS.VALORLIQUIDOUNITARIO AS VALORLIQUIDOUNITARIO,
	                               IPMS.QUANTIDADE AS QUANTIDADE,
	                               IPMS.DATAENTREGA AS DATAENTREGA,
                                   IPMS.DATAENTREGAMESANO AS DATAENTREGAMESANO,
                                   IPMS.QUINZENA AS QUINZENA,
	                               IPMS.OBSERVACAO AS OBSERVACAO,
	                               IPMS.VALORDESCONTO AS VALORDESCONTO,
	                               IPMS.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
	                               IPMS.VALORITEMTABELAPRECO AS VALORITEMTABELAPRECO,
                                   IPMS.PERCENTUALDESCONTOFORNECEDOR AS PERCENTUALDESCONTOFORNECEDOR,
                                   IPMS.PERCENTUALDESCONTOADICIONAL AS PERCENTUALDESCONTOADICIONAL,
                                   IPMS.PERCENTUALFINANCIAMENTO AS PERCENTUALFINANCIAMENTO,
                                   IPMS.FINANCIADO AS FINANCIADO,
                                   IPMS.PERCENTUALTROCA AS PERCENTUALTROCA,  
                                   IPMS.TROCA AS TROCA,
                                   IPMS.IDBANCOCOOPERATIVA AS IDBANCOCOOPERATIVA, 
	                               BC.CODIGO AS CODIGOBANCOCOOPERATIVA,           
                                   IPMS.IDMODALIDADEFINANCIAMENTO AS IDMODALIDADEFINANCIAMENTO,
                                   MF.DESCRICAO AS DESCRICAOMODALIDADEFINANCIAMENTO,       
	                               {0},
	                               LFE.DESCRICAO AS DESCRICAOFILIALENTREGA,
	                               S.DESCRICAO AS DESCRICAOSAFRA,
                                   L.ENDERECO AS ENDERECO,
                                   C.DESCRICAO AS CIDADE_DESCRICAO,
                                   UF.SIGLA AS SIGLAUF, 
                                   ITP.DESCONTOMAXIMO AS DESCONTOMAXIMOTABELADEPRECO,
                                   ITP.PRECOMAXIMO AS PRECOMAXIMOTABELADEPRECO,
                                   CP.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO,
                                   CP.FINANCIAMENTOOBRIGATORIO AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO,
                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                   IPMS.TIPODEORDEM,
                                   IPMS.IDEMBALAGEM,
                                   EMB.DESCRICAO AS EMBALAGEM,
                                   IPMS.IDTIPODOCUMENTOCOBRANCA,
                                   TDC.DESCRICAO AS TIPODOCUMENTOCOBRANCA,
                                   IPMS.TIPODEENTREGA,
                                   IPMS.ROTEIRO,
                                   IPMS.CONTATO,
                                   IPMS.IDTIPODEVENDA,
                                   TDV.DESCRICAO AS DESCRICAOTIPODEVENDA,
                                   IPMS.DATAPREVISAOENTREGA,
                                   IPMS.IDTIPODEORDEM,
                                   TDO.DESCRICAO AS DESCRICAOTIPODEORDEM,
                                   IPMS.NUMERODOPROJETO,
                                   IPMS.IDTIPODEPROFISSIONAL,
                                   TDPRO.DESCRICAO AS DESCRICAOTIPODEPROFISSIONAL,
                                   IPMS.NOMEDOPROFISSIONAL,
                                   IPMS.RECEITUARIOAGRONOMICO,
                                   IPMS.IDTIPODEPAGAMENTO,
                                   TDP.DESCRICAO AS DESCRICAOTIPODEPAGAMENTO
                              FROM ITEMPEDIDOMULTISELECAO AS IPMS
                              LEFT JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO)
                              LEFT JOIN LOCAL L ON (L.IDLOCAL = IPMS.IDLOCALENTREGA)
                              LEFT JOIN CIDADE C ON (C.IDCIDADE = L.IDCIDADE)
                              LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)
                              LEFT JOIN FILIAL F ON (F.IDFILIAL = IPMS.IDFILIALENTREGA)
                              LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)
                              LEFT JOIN SAFRA S ON (S.IDSAFRA = IPMS.IDSAFRA)
                              LEFT JOIN PRODUTO P ON (P.IDPRODUTO = IPMS.IDPRODUTO)
                              LEFT JOIN ITEMTABELADEPRECO ITP ON (ITP.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO)
                              LEFT JOIN (SELECT DISTINCT * FROM BANCOCOOPERATIVA) BC ON (BC.IDBANCOCOOPERATIVA = IPMS.IDBANCOCOOPERATIVA)
                              LEFT JOIN (SELECT DISTINCT * FROM MODALIDADEFINANCIAMENTO) MF ON (MF.IDMODALIDADEFINANCIAMENTO = IPMS.IDMODALIDADEFINANCIAMENTO)
                              LEFT JOIN EMBALAGEM EMB ON EMB.IDEMBALAGEM = IPMS.IDEMBALAGEM
                              LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = IPMS.IDTIPODOCUMENTOCOBRANCA
                              LEFT JOIN TIPODEVENDA TDV ON TDV.IDTIPODEVENDA = IPMS.IDTIPODEVENDA
                              LEFT JOIN TIPODEORDEM TDO ON TDO.IDTIPODEORDEM = IPMS.IDTIPODEORDEM
                              LEFT JOIN TIPODEPROFISSIONAL TDPRO ON TDPRO.IDTIPODEPROFISSIONAL = IPMS.IDTIPODEPROFISSIONAL
                              LEFT JOIN TIPODEPAGAMENTO TDP ON TDP.IDTIPODEPAGAMENTO = IPMS.IDTIPODEPAGAMENTO
                             WHERE IPMS.IDPEDIDOMULTISELECAO = ? 
                               AND IPMS.IDITEMTABELADEPRECO = ? 
                               AND (? = -1 OR IPMS.IDCONDICAODEPAGAMENTO = ?)", campoConcatenado);

            // A null select result becomes an empty list, so callers can iterate without a null
            // check.
            return await SelectAsync<ItemPedidoMultiSelecao>(sql, new Object[] { idPedidoMultiSelecao, idItemTabelaDePreco, idCondicaoDePagamento, idCondicaoDePagamento }) ?? new List<ItemPedidoMultiSelecao>();
        }

        /// <summary>
        /// Total quantity of the order's items for one price-table item. As in the query above, -1
        /// for the condition means any condition. With rows of 3 and 2, it returns 5.
        /// </summary>
        public async Task<decimal> findQuantidadeItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(long idPedidoMultiSelecao, long idItemTabelaDePreco, long idCondicaoDePagamento)
        {
            String sql = @"SELECT 
	                      SUM(IPMS.QUANTIDADE) AS QUANTIDADE
                          FROM ITEMPEDIDOMULTISELECAO AS IPMS
                       WHERE IPMS.IDPEDIDOMULTISELECAO = ? AND IPMS.IDITEMTABELADEPRECO = ? AND (? = -1 OR IPMS.IDCONDICAODEPAGAMENTO = ?)";

            // The aggregate is mapped onto ItemPedidoMultiSelecao only to read quantidade. An
            // empty result makes FirstOrDefault return 0m.
            return (await SelectAsync<ItemPedidoMultiSelecao>(sql, new Object[] { idPedidoMultiSelecao, idItemTabelaDePreco, idCondicaoDePagamento, idCondicaoDePagamento })).Select(s => s.quantidade).FirstOrDefault();
        }

        /// <summary>
        /// Sums order-item quantities for one product, delivery branch and payment condition,
        /// counting only orders not yet synced. It also requires at least one stock row of the
        /// product that has no expiry or expires today or later.
        /// </summary>
        public async Task<decimal?> findProdutoEstoquePedidoAsync(long idProduto, long idFilial, long idCondicaoDePagamento)
        {
            // With sync version 1, pending means a DCDATACHANGED row for table PEDIDO with COMMAND
            // 1. Otherwise it means P.SYNCED = 0. The BETWEEN test is true exactly when the
            // coalesced expiry date is on or after CURRENT_DATE.
            String sql = @"SELECT SUM(IP.QUANTIDADE) AS QUANTIDADE
                           FROM ITEMPEDIDO IP
                          INNER JOIN PEDIDO P ON P.IDPEDIDO = IP.IDPEDIDO
                          LEFT JOIN DCDATACHANGED DCDC ON DCDC.ID = P.IDPEDIDO 
                                                       AND DCDC.TABLENAME = 'PEDIDO' 
                                                       AND DCDC.COMMAND = 1
                          WHERE " + (DCUtils.VersaoSync() == 1 ? "DCDC.ID IS NOT NULL" : "P.SYNCED = 0") + @" AND
                                 (SELECT COUNT(1) 
                                   FROM ESTOQUE AS E 
                                  WHERE E.IDPRODUTO = IP.IDPRODUTO 
                                    AND (E.DATAVENCIMENTO IS NULL 
                                         OR 
                                         CURRENT_DATE BETWEEN CURRENT_DATE AND DATE(COALESCE(E.DATAVENCIMENTO, CURRENT_DATE))) > 0) 
                                    AND IP.IDPRODUTO = ? 
                                    AND IP.IDFILIALENTREGA = ? 
                                    AND P.IDCONDICAODEPAGAMENTO = ?";

            // Values bind in order to product, delivery branch and condition.
            var csLista = await SelectAsync<ItemPedido>(sql, new Object[] { idProduto, idFilial, idCondicaoDePagamento });

            // No rows gives null. Otherwise the first row's summed quantity is returned.
            if (csLista.Count == 0)
                return null;
            else
                return csLista.Select(s => s.quantidade).FirstOrDefault();
        }

        /// <summary>
        /// Compares stock with logged order quantities for one product, branch and condition. The
        /// available amount is stock minus realized: 100 in stock and 30 ordered give 70. In
        /// standard SQL, a product with no stock rows gets a NULL stock and so a NULL available
        /// amount.
        /// </summary>
        public List<ItemPedidoMultiSelecaoEstoque> findProdutoEstoquePedido(long idPedidoMultiSelecao, long idProduto, long idFilial, long idCondicaoDePagamento)
        {
            // Stock is matched on the order's condition and the item's delivery branch. Only
            // orders with a DCLOG row for table PEDIDO with COMMAND 1 count toward
            // QUANTIDADEREALIZADA.
            String sql = @"SELECT DISTINCT PRODUTO, 
                                        QUANTIDADEESTOQUE, 
                                        QUANTIDADEREALIZADA, 
                                        (QUANTIDADEESTOQUE - QUANTIDADEREALIZADA) AS QUANTIDADEDISPONIVEL,
                                        QUANTIDADEADICIONADA 
                          FROM (SELECT PRO.DESCRICAO AS PRODUTO, 
                                       (SELECT SUM(E.QUANTIDADE) 
                                          FROM ESTOQUE AS E 
                                         WHERE E.IDPRODUTO = IP.IDPRODUTO 
                                           AND E.IDFILIAL = IP.IDFILIALENTREGA 
                                           AND E.IDCONDICAODEPAGAMENTO = P.IDCONDICAODEPAGAMENTO 
                                           AND (E.DATAVENCIMENTO IS NULL OR CURRENT_DATE BETWEEN CURRENT_DATE AND DATE(COALESCE(E.DATAVENCIMENTO, CURRENT_DATE)))) AS QUANTIDADEESTOQUE, 
                                       SUM(IP.QUANTIDADE)  AS QUANTIDADEREALIZADA,
                                       IPMS.QUANTIDADE AS QUANTIDADEADICIONADA
                                  FROM ITEMPEDIDO IP
                                 INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = IP.IDPRODUTO
                                 INNER JOIN ITEMPEDIDOMULTISELECAO IPMS ON IPMS.IDPRODUTO = IP.IDPRODUTO
                                 INNER JOIN PEDIDO P ON P.IDPEDIDO = IP.IDPEDIDO
                                 INNER JOIN DCLOG DCDC ON DCDC.ID = P.IDPEDIDO 
                                                      AND DCDC.TABLENAME = 'PEDIDO' 
                                                      AND DCDC.COMMAND = 1
                                 WHERE IP.IDPRODUTO = ? 
                                   AND IP.IDFILIALENTREGA = ? 
                                   AND P.IDCONDICAODEPAGAMENTO = ?
                                   AND IPMS.IDITEMPEDIDOMULTISELECAO = ?)";
            // The argument order differs from the signature. The value named idPedidoMultiSelecao
            // goes last and is compared with IPMS.IDITEMPEDIDOMULTISELECAO, not with the order id
            // column.
            return Select<ItemPedidoMultiSelecaoEstoque>(sql, new Object[] { idProduto, idFilial, idCondicaoDePagamento, idPedidoMultiSelecao });
        }

        /// <summary>
        /// Same stock comparison for every product in one multi-selection order. Here stock is
        /// keyed on the multi-selection item's branch and condition rather than the placed order's.
        /// </summary>
        public List<ItemPedidoMultiSelecaoEstoque> findProdutoEstoquePedido(long idPedidoMultiSelecao)
        {
            // Order items join multi-selection items by product only, so each logged order of that
            // product adds to QUANTIDADEREALIZADA whichever branch it used.
            String sql = @"SELECT DISTINCT PRODUTO, 
                                        QUANTIDADEESTOQUE, 
                                        QUANTIDADEREALIZADA, 
                                        (QUANTIDADEESTOQUE - QUANTIDADEREALIZADA) AS QUANTIDADEDISPONIVEL, 
                                        QUANTIDADEADICIONADA 
                          FROM (SELECT PRO.DESCRICAO AS PRODUTO, 
                                       (SELECT SUM(E.QUANTIDADE) 
                                          FROM ESTOQUE AS E 
                                         WHERE E.IDPRODUTO = IP.IDPRODUTO 
                                           AND E.IDFILIAL = IPMS.IDFILIALENTREGA 
                                           AND E.IDCONDICAODEPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO 
                                           AND (E.DATAVENCIMENTO IS NULL OR CURRENT_DATE BETWEEN CURRENT_DATE AND DATE(COALESCE(E.DATAVENCIMENTO, CURRENT_DATE)))) AS QUANTIDADEESTOQUE, 
                                       SUM(IP.QUANTIDADE) AS QUANTIDADEREALIZADA,
                                       IPMS.QUANTIDADE AS QUANTIDADEADICIONADA
                                  FROM ITEMPEDIDO IP
                                 INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = IP.IDPRODUTO
                                 INNER JOIN ITEMPEDIDOMULTISELECAO IPMS ON IPMS.IDPRODUTO = IP.IDPRODUTO
                                 INNER JOIN PEDIDO P ON P.IDPEDIDO = IP.IDPEDIDO
                                 INNER JOIN DCLOG DCDC ON DCDC.ID = P.IDPEDIDO
                                                      AND DCDC.TABLENAME = 'PEDIDO'
                                                      AND DCDC.COMMAND = 1
                                 WHERE IPMS.IDPEDIDOMULTISELECAO = ?)";
            // The single id binds to the order filter, the only placeholder.
            return Select<ItemPedidoMultiSelecaoEstoque>(sql, idPedidoMultiSelecao);
        }
    }
}
