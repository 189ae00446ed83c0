/*
 * Stores and reads the due-date installments of a sales order in the PEDIDOVENDAVENCIMENTO table
 * through the inherited SQL helpers, reached through a lazily created shared instance. Salvar
 * checks whether the installment's id already exists and then inserts or updates it. The list
 * query joins each installment to its order, payment condition and optional condition term,
 * derives the due date and term from whichever of DATA or PRAZO is stored, and then numbers the
 * installments. Installments without their own term get term values taken from a single
 * PrazoCondicaoDePagamento record, fetched from that repository for the first installment's
 * payment condition.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    public class PedidoVendaVencimentoRepository : Repository
    {
        static PedidoVendaVencimentoRepository _Instance;
        /// <summary>
        /// Created on first access and reused by every later caller.
        /// </summary>
        public static PedidoVendaVencimentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoVendaVencimentoRepository();
                }
                return _Instance;
            }
        }

        public Boolean Salvar(PedidoVendaVencimento pedidoVendaVencimento)
        {
            List<Object> strParams = new List<Object>();
            String sSql = null;
            // An id of -1 is never looked up, so an installment carrying -1 is always inserted.
            DCTipoOperacao tipoOperacao = ExisteItemPedidoVendaVencimento(pedidoVendaVencimento.idPedidoVendaVencimento) ? DCTipoOperacao.Update : DCTipoOperacao.Insert;
            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:
                    sSql = @"INSERT INTO PEDIDOVENDAVENCIMENTO (IDPEDIDOVENDAVENCIMENTO, IDPRAZOCONDICAODEPAGAMENTO, IDPEDIDOVENDA, PRAZO, DATA, VALOR, VALORTOTAL)
                                                                VALUES (?, ?, ?, ?, ?, ?, ?)";
                    // Values are bound to the "?" placeholders by position, so this order must
                    // match the column list of the INSERT.
                    strParams.Add(pedidoVendaVencimento.idPedidoVendaVencimento);
                    strParams.Add(pedidoVendaVencimento.idPrazoCondicaoDePagamento);
                    strParams.Add(pedidoVendaVencimento.idPedidoVenda);
                    strParams.Add(pedidoVendaVencimento.prazo);
                    strParams.Add(pedidoVendaVencimento.dataVencimento);
                    strParams.Add(pedidoVendaVencimento.valor);
                    strParams.Add(pedidoVendaVencimento.valorTotal);
                    return Insert(sSql, strParams.ToArray()) > 0;
                case DCTipoOperacao.Update:
                    sSql = @"UPDATE PEDIDOVENDAVENCIMENTO SET
                                       IDPRAZOCONDICAODEPAGAMENTO = ?,
                                       IDPEDIDOVENDA = ?,
                                       PRAZO = ?,
                                       DATA = ?,
                                       VALOR = ?,
                                       VALORTOTAL = ?
                                     WHERE IDPEDIDOVENDAVENCIMENTO = ?";
                    strParams.Add(pedidoVendaVencimento.idPrazoCondicaoDePagamento);
                    strParams.Add(pedidoVendaVencimento.idPedidoVenda);
                    strParams.Add(pedidoVendaVencimento.prazo);
                    strParams.Add(pedidoVendaVencimento.dataVencimento);
                    strParams.Add(pedidoVendaVencimento.valor);
                    strParams.Add(pedidoVendaVencimento.valorTotal);
                    // The id goes last here because it binds to the WHERE placeholder that follows
                    // the SET columns.
                    strParams.Add(pedidoVendaVencimento.idPedidoVendaVencimento);
                    return Execute(sSql, strParams.ToArray()) > 0;
            }
            return false;
        }

        public async Task<PedidoVendaVencimento> GetPedidoVendaVencimentoAsync(Int64 IDPedidoVencimento)
        {
            // DATAVENCIMENTO is the stored DATA when present; otherwise PRAZO is turned into a
            // modifier such as '+30 DAY' and added to the order's DATACADASTRO. PRAZO is the
            // stored value or, when null, the whole-day difference between DATA and DATACADASTRO.
            // The inner joins drop installments whose order or payment condition has no matching
            // row, while the left join keeps installments that have no condition term.
            string sSql = @"SELECT PV.IDPEDIDOVENDAVENCIMENTO, 
                                  P.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                  P.DATACADASTRO AS DATACADASTRO,
                                  PV.VALOR AS VALOR, 
                                  PV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, CAST('+' || CAST(PV.PRAZO AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PV.PRAZO, CAST(JULIANDAY(DATE(PV.DATA)) - JULIANDAY(DATE(P.DATACADASTRO)) AS INTEGER)) PRAZO,
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOVENDAVENCIMENTO PV
                            INNER JOIN PEDIDOVENDA P USING(IDPEDIDOVENDA)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                            LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE PV.IDPEDIDOVENDAVENCIMENTO = ? 
                            ORDER BY PV.DATA, 
                                     PV.PRAZO";
            // Yields null when the id matches no row.
            return (await SelectAsync<PedidoVendaVencimento>(sSql, IDPedidoVencimento)).FirstOrDefault();
        }

        public async Task<List<PedidoVendaVencimento>> GetPedidoVendaVencimentosAsync(long idPedidoVenda)
        {
            // Same derived columns as the single-installment query, filtered by order instead of
            // by installment id.
            string sSql = @"SELECT PVV.IDPEDIDOVENDAVENCIMENTO, 
                                  PV.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                  PV.DATACADASTRO AS DATACADASTRO,
                                  PVV.VALOR AS VALOR, 
                                  PVV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(PVV.DATA, DATE(PV.DATACADASTRO, CAST('+' || CAST(PVV.PRAZO AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PVV.PRAZO, CAST(JULIANDAY(DATE(PVV.DATA)) - JULIANDAY(DATE(PV.DATACADASTRO)) AS INTEGER)) PRAZO,
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOVENDAVENCIMENTO PVV
                            INNER JOIN PEDIDOVENDA PV USING(IDPEDIDOVENDA)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                            LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE PV.IDPEDIDOVENDA = ? 
                            ORDER BY PVV.DATA, 
                                     PVV.PRAZO";
            List<PedidoVendaVencimento> parcelasDoPedido = null;
            try
            {
                parcelasDoPedido = await SelectAsync<PedidoVendaVencimento>(sSql, idPedidoVenda);
                if (parcelasDoPedido == null || parcelasDoPedido.Count == 0)
                {
                    // An empty or null result is returned as is, before the condition-term lookup
                    // that reads the first element.
                    return parcelasDoPedido;
                }

                // The second OrderBy replaces the first as the primary key, and because LINQ
                // ordering is stable the first survives only as a tie-breaker: installments with a
                // term come first, each group in due-date order.
                parcelasDoPedido = parcelasDoPedido.OrderBy(s => s.dataVencimento).OrderBy(s => !s.prazo.HasValue).ToList();

                PrazoCondicaoDePagamentoRepository prazoCondicaoDePagamentoRepository = PrazoCondicaoDePagamentoRepository.Instance;
                // The payment condition of the first installment stands for the whole order, and
                // -1 is passed when it has none. If the lookup yields nothing, there is no
                // fallback and installments without a term keep null PCP values.
                PrazoCondicaoDePagamento _pcp = prazoCondicaoDePagamentoRepository
                                                            .findPrazoCondicaoDePagamento(parcelasDoPedido[0].idCondicaoDePagamento ?? -1, -1)
                                                            .LastOrDefault();
                // Installment numbers start at 1 and follow the sorted order, not the database
                // order.
                int iParcela = 1;
                foreach (PedidoVendaVencimento _pedidoVenda in parcelasDoPedido)
                {
                    _pedidoVenda.parcela = iParcela++;
                    // Only installments without their own condition term receive the shared term
                    // values; the others keep the PCP columns read from the join.
                    if (!_pedidoVenda.idPrazoCondicaoDePagamento.HasValue && _pcp != null)
                    {
                        decimal? prazoPCP = null;
                        DateTime? dataVencimentoPCP = null;

                        // With no day count on the term, its fixed due date is used and the term
                        // becomes the whole days from the order's registration date to it, so a
                        // due date 45 days and some hours later gives 45.
                        if (!_pcp.diasDeVencimento.HasValue)
                        {
                            dataVencimentoPCP = _pcp.dataVencimento;
                            TimeSpan? dataVencimentoPCP_ = dataVencimentoPCP - _pedidoVenda.dataCadastro;
                            prazoPCP = dataVencimentoPCP_.Value.Days;
                        }
                        else
                        {
                            // With a day count, the due date is derived instead: a count of 30
                            // puts it 30 days after the order's registration date.
                            prazoPCP = _pcp.diasDeVencimento;
                            dataVencimentoPCP = _pedidoVenda.dataCadastro.Value.AddDays(Convert.ToDouble(prazoPCP.Value));
                        }

                        _pedidoVenda.prazoPCP = prazoPCP;
                        _pedidoVenda.dataVencimentoPCP = dataVencimentoPCP;
                    }
                }
            }
            catch (Exception)
            {
            }
            return parcelasDoPedido;
        }

        public bool ExistePedidoVendaVencimento(long idPedidoVenda, string idPedidoVendaVencimento)
        {
            long idValido;
            // The comma-separated ids are trimmed and only those that parse as Int64 are kept and
            // rejoined before being placed in the IN list, so "12, x, 7" becomes "12,7".
            string idsValidos = String.Join(",", (idPedidoVendaVencimento ?? String.Empty).Split(',')
                                                    .Select(s => s.Trim())
                                                    .Where(s => Int64.TryParse(s, out idValido)));
            // True when at least one listed installment belongs to the given order.
            return ExecuteScalar<int>(@"SELECT 1
                                           FROM PEDIDOVENDAVENCIMENTO AS PVV
                                          WHERE PVV.IDPEDIDOVENDA = ?
                                            AND PVV.IDPEDIDOVENDAVENCIMENTO IN (" + idsValidos + ")"
                                   , idPedidoVenda) > 0;
        }

        public bool ExisteItemPedidoVendaVencimento(long idItemPedidoVendaVencimento)
        {
            // -1 marks an installment that has no stored id yet, so the database is not queried.
            if (idItemPedidoVendaVencimento == -1)
            {
                return false;
            }
            // The count is read as decimal and any positive value means the id exists.
            return ExecuteScalar<decimal>("SELECT COUNT(1) FROM PEDIDOVENDAVENCIMENTO WHERE IDPEDIDOVENDAVENCIMENTO = ?", idItemPedidoVendaVencimento) > 0;
        }

        public Boolean Excluir(long idPedidoVendaVencimento)
        {
            // Removes one installment by its own id.
            return Delete("PEDIDOVENDAVENCIMENTO", "IDPEDIDOVENDAVENCIMENTO", idPedidoVendaVencimento);
        }

        public Boolean ExcluirTodos(long idPedidoVenda)
        {
            // Removes the installments of the order whose id is given, by the IDPEDIDOVENDA
            // column.
            return RemoverFilhos("PEDIDOVENDAVENCIMENTO", "IDPEDIDOVENDA", idPedidoVenda);
        }

        /// <summary>
        /// Replaces only VALORTOTAL, leaving the other columns of the installment unchanged.
        /// </summary>
        public bool UpdateValorTotal(long idPedidoVendaVencimento, decimal? valorTotal)
        {
            var counter = Execute(@"UPDATE PEDIDOVENDAVENCIMENTO
                                SET VALORTOTAL = ?
                              WHERE IDPEDIDOVENDAVENCIMENTO = ?", new object[] { valorTotal, idPedidoVendaVencimento });
            // Success means exactly one row changed; an unknown id changes none and gives false.
            return counter == 1;
        }
    }
}
