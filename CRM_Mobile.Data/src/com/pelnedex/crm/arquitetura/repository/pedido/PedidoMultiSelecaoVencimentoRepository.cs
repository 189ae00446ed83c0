/*
 * Reads and writes the due-date installments of a multi-selection order, kept in the
 * PEDIDOMULTISELECAOVENCIMENTO table, through one shared repository instance. The two list queries
 * fill a missing due date or day count in SQL from the order's registration date. They then
 * reorder the rows in memory and number them as installments from 1. For rows not tied to a
 * payment-term period, they derive fallback values from a period fetched via
 * PrazoCondicaoDePagamentoRepository. The list by condition and location reads the order id from
 * RegraPedidoMultiSelecao.pedidoMultiSelecao, so that must be set before the call, and Salvar
 * chooses insert or update by checking whether the key is already stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
   
    /// <summary>
    /// Works through the base Repository helpers Select, ExecuteScalar, Insert, Execute and Delete
    /// with positional ? parameters, which are bound in the order of the arrays built here.
    /// </summary>
    public class PedidoMultiSelecaoVencimentoRepository : Repository
    {
        #region ATRIBUTOS PRIVADOS

        private static PedidoMultiSelecaoVencimentoRepository _Instance = null;
        
        #endregion

        #region ATRIBUTOS PUBLICOS E PROPRIEDADES

        /// <summary>
        /// Created on the first read and reused afterwards, so every caller gets the same
        /// repository object.
        /// </summary>
        public static PedidoMultiSelecaoVencimentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new PedidoMultiSelecaoVencimentoRepository();

                return _Instance;
            }
        }

        #endregion

        #region METODOS PRIVADOS
        #endregion

        #region METODOS PUBLICOS

        /// <summary>
        /// Returns the installments of the order held in RegraPedidoMultiSelecao.pedidoMultiSelecao
        /// for one payment condition and one delivery location; a null or empty result is returned
        /// as it comes, without sorting or numbering.
        /// </summary>
        public List<PedidoMultiSelecaoVencimento> findPedidoVencimentoPorCondicaoLocal(long idCondicaoDePagamento, long idLocalEntrega)
        {
            // When DATA is null, DATAVENCIMENTO becomes the registration day plus PRAZO + 1 days,
            // and when PRAZO is null it becomes the whole-day gap from registration to DATA plus
            // 1. For example, PRAZO 30 gives registration + 31 days, and a DATA 10 days after
            // registration gives PRAZO 11. Both stay null only when the row has neither value, and
            // the LEFT JOIN leaves the period columns null for unlinked rows.
            string sql = @"SELECT PMSV.IDPEDIDOMULTISELECAOVENCIMENTO, 
                                  PMSV.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                  PMSV.VALOR AS VALOR, 
                                  PMSV.VALORVENDEDOR AS VALORVENDEDOR,
                                  PMSV.VALORTOTAL AS VALORTOTAL, 
                                  PMSV.IDLOCALENTREGA AS IDLOCALENTREGA,
                                  PMS.DATACADASTRO AS DATACADASTRO,
                                  DATE(COALESCE(PMSV.DATA, DATE(PMS.DATACADASTRO, CAST('+' || CAST(PMSV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PMSV.PRAZO, CAST(julianday(DATE(PMSV.DATA)) - julianday(DATE(PMS.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOMULTISELECAOVENCIMENTO PMSV
                             INNER JOIN PEDIDOMULTISELECAO PMS USING(IDPEDIDOMULTISELECAO)
                             INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                             WHERE PMSV.IDPEDIDOMULTISELECAO = ? AND PMSV.IDCONDICAODEPAGAMENTO = ? AND PMSV.IDLOCALENTREGA = ?
                            ORDER BY PMSV.DATA, 
                                     PMSV.PRAZO";

            // The array follows the order of the ? marks: current order id, then condition, then
            // location.
            List<PedidoMultiSelecaoVencimento> pedidoVencimentoEncontrado = base.Select<PedidoMultiSelecaoVencimento>(sql, new object[] {
                RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao,
                idCondicaoDePagamento,
                idLocalEntrega});

            if (pedidoVencimentoEncontrado == null || pedidoVencimentoEncontrado.Count == 0)
                return pedidoVencimentoEncontrado;


            // The second OrderBy becomes the main key, and because LINQ ordering is stable it
            // keeps the due-date order within each group. Rows with a prazo come first and rows
            // without one come last, replacing the SQL ORDER BY.
            pedidoVencimentoEncontrado = (pedidoVencimentoEncontrado.OrderBy(s => s.dataVencimento).OrderBy(s => !s.prazo.HasValue)).ToList();

            // The WHERE filter gives every row the same condition, so the first row's condition
            // serves for the whole list; a null condition is looked up as -1.
            List<PrazoCondicaoDePagamento> prazosSistema = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(pedidoVencimentoEncontrado[0].idCondicaoDePagamento ?? -1, -1);
            // Only the last period returned for the condition serves as the fallback. With an
            // empty list there is no fallback and unlinked rows keep null fallback values.
            PrazoCondicaoDePagamento prazoSistema = prazosSistema.LastOrDefault();


            int parcela = 1;
            foreach (PedidoMultiSelecaoVencimento pm in pedidoVencimentoEncontrado)
            {
                // Numbers follow the order set above, starting at 1, and also count rows that skip
                // the fallback below.
                pm.parcela = parcela++;

                // Rows tied to a term period keep their own values. Only unlinked rows get the
                // fallback prazoPCP and dataVencimentoPCP, when the condition has a period.
                if (pm.idPrazoCondicaoDePagamento != null || prazoSistema == null)
                    continue;

                decimal? prazoPCP = null;
                DateTime? dataVencimentoPCP = null;

                // A period without a day count uses its fixed date, and the day count is the gap
                // from registration cut to whole days by TimeSpan.Days; a fixed date 45 days and 6
                // hours after registration gives 45.
                if (prazoSistema.diasDeVencimento == null)
                {
                    dataVencimentoPCP = prazoSistema.dataVencimento.Value;
                    prazoPCP = (decimal?)(dataVencimentoPCP - pm.dataCadastro.Value).Value.Days;
                }
                else
                {
                    // With a day count, the fallback date is registration plus that many days, so
                    // 28 gives registration + 28, with no + 1 added as the SQL does for PRAZO.
                    prazoPCP = prazoSistema.diasDeVencimento;
                    dataVencimentoPCP = pm.dataCadastro.Value.AddDays(Convert.ToDouble(prazoPCP.Value));
                }

                // Only the fallback fields are written; prazo and dataVencimento keep the values
                // read by the query.
                pm.prazoPCP = prazoPCP;
                pm.dataVencimentoPCP = dataVencimentoPCP;
            }

            return pedidoVencimentoEncontrado;
        }

        /// <summary>
        /// Returns every installment of the given order across all conditions and locations, sorted
        /// and numbered as in findPedidoVencimentoPorCondicaoLocal; null or empty results come back
        /// untouched.
        /// </summary>
        public List<PedidoMultiSelecaoVencimento> findPedidoVencimentoPorIdPedidoMultiSelecao(long idPedidoMultiSelecao)
        {
            string sql = @"SELECT PMSV.IDPEDIDOMULTISELECAOVENCIMENTO, 
                                  PMSV.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                  PMSV.VALOR AS VALOR,
                                  PMSV.VALORVENDEDOR AS VALORVENDEDOR, 
                                  PMSV.VALORTOTAL AS VALORTOTAL, 
                                  PMSV.IDLOCALENTREGA AS IDLOCALENTREGA,
                                  PMS.DATACADASTRO AS DATACADASTRO,
                                  DATE(COALESCE(PMSV.DATA, DATE(PMS.DATACADASTRO, CAST('+' || CAST(PMSV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PMSV.PRAZO, CAST(julianday(DATE(PMSV.DATA)) - julianday(DATE(PMS.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOMULTISELECAOVENCIMENTO PMSV
                             INNER JOIN PEDIDOMULTISELECAO PMS USING(IDPEDIDOMULTISELECAO)
                             INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                             WHERE PMSV.IDPEDIDOMULTISELECAO = ? 
                            ORDER BY PMSV.DATA, 
                                     PMSV.PRAZO";

            List<PedidoMultiSelecaoVencimento> pedidoVencimentoEncontrado = base.Select<PedidoMultiSelecaoVencimento>(sql, 
                new object[] {
                    idPedidoMultiSelecao});

            if (pedidoVencimentoEncontrado == null || pedidoVencimentoEncontrado.Count == 0)
                return pedidoVencimentoEncontrado;


            // Same stable reordering: rows with a prazo first by due date, rows without one after
            // them.
            pedidoVencimentoEncontrado = (pedidoVencimentoEncontrado.OrderBy(s => s.dataVencimento).OrderBy(s => !s.prazo.HasValue)).ToList();

            // This query covers every condition of the order, so each unlinked row takes the
            // last period of its own condition as the fallback.


            int parcela = 1;
            foreach (PedidoMultiSelecaoVencimento pm in pedidoVencimentoEncontrado)
            {
                // Numbering runs across all conditions in the list, not per condition.
                pm.parcela = parcela++;

                if (pm.idPrazoCondicaoDePagamento != null)
                    continue;

                // The period list is fetched again for each unlinked row, so rows sharing a
                // condition repeat the same lookup; a null condition is looked up as -1.
                PrazoCondicaoDePagamento prazoSistema = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(pm.idCondicaoDePagamento ?? -1, -1).LastOrDefault();
                // A condition with no period leaves this row's fallback fields null.
                if (prazoSistema == null)
                    continue;

                decimal? prazoPCP = null;
                DateTime? dataVencimentoPCP = null;

                // Same derivation as in findPedidoVencimentoPorCondicaoLocal: a fixed date gives a
                // truncated day count, and a day count gives registration plus those days.
                if (prazoSistema.diasDeVencimento == null)
                {
                    dataVencimentoPCP = prazoSistema.dataVencimento.Value;
                    prazoPCP = (decimal?)(dataVencimentoPCP - pm.dataCadastro.Value).Value.Days;
                }
                else
                {
                    prazoPCP = prazoSistema.diasDeVencimento;
                    dataVencimentoPCP = pm.dataCadastro.Value.AddDays(Convert.ToDouble(prazoPCP.Value));
                }

                pm.prazoPCP = prazoPCP;
                pm.dataVencimentoPCP = dataVencimentoPCP;
            }

            return pedidoVencimentoEncontrado;
        }

        /// <summary>
        /// Loads one installment by key, or null when none matches. The select list has no
        /// IDPEDIDOMULTISELECAO column, and neither parcela nor the fallback fields are set here.
        /// </summary>
        public PedidoMultiSelecaoVencimento findPedidoVencimento(long idPedidoMultiSelecaoVencimento)
        {
            string sql = @"SELECT PMSV.IDPEDIDOMULTISELECAOVENCIMENTO, 
                                  PMSV.VALOR AS VALOR, 
                                  PMSV.VALORVENDEDOR AS VALORVENDEDOR,
                                  PMSV.VALORTOTAL AS VALORTOTAL, 
                                  PMSV.IDLOCALENTREGA AS IDLOCALENTREGA,                               
                                  PMS.DATACADASTRO AS DATACADASTRO,        
                                  DATE(COALESCE(PMSV.DATA, DATE(PMS.DATACADASTRO, CAST('+' || CAST(PMSV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PMSV.PRAZO, CAST(julianday(DATE(PMSV.DATA)) - julianday(DATE(PMS.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOMULTISELECAOVENCIMENTO PMSV
                             INNER JOIN PEDIDOMULTISELECAO PMS USING(IDPEDIDOMULTISELECAO)
                             INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                             WHERE PMSV.IDPEDIDOMULTISELECAOVENCIMENTO = ? 
                            ORDER BY PMSV.DATA, 
                                     PMSV.PRAZO";

            // The id is the single positional parameter, and FirstOrDefault turns an empty result
            // into null.
            return this.Select<PedidoMultiSelecaoVencimento>(sql, idPedidoMultiSelecaoVencimento).FirstOrDefault();
        }

        /// <summary>
        /// Tells whether any of the listed installment ids has a row with the given condition and
        /// location; the ids arrive as one comma-separated string.
        /// </summary>
        public bool ExistePedidoVencimento(long idCondicaoDePagamento, long idLocalEntrega, string idPedidoMultiSelecaoVencimento)
        {
            List<object> parametros = new List<object> { idCondicaoDePagamento, idLocalEntrega };
            List<string> marcadores = new List<string>();

            // A null string is read as empty. Each item is trimmed of spaces and single quotes and
            // kept only if it parses as a long, so "'12', 15,x" adds 12 and 15 and builds IN
            // (?,?).
            foreach (string item in (idPedidoMultiSelecaoVencimento ?? string.Empty).Split(','))
            {
                long id;
                if (long.TryParse(item.Trim().Trim('\''), out id))
                {
                    parametros.Add(id);
                    // Each kept id gets its own ? marker, so the caller's text never enters the
                    // SQL; only the markers are joined into the statement.
                    marcadores.Add("?");
                }
            }

            string sql = @"SELECT 1
                                           FROM PEDIDOMULTISELECAOVENCIMENTO AS PMSV
                                          WHERE PMSV.IDCONDICAODEPAGAMENTO = ? AND PMSV.IDLOCALENTREGA = ?
                                            AND IDPEDIDOMULTISELECAOVENCIMENTO IN (" + string.Join(",", marcadores) + ")";

            // The result is true only when the scalar is positive, which SELECT 1 yields when a
            // row matches.
            return this.ExecuteScalar<int>(sql, parametros.ToArray()) > 0;                                                                 
            
        }

        /// <summary>
        /// Inserts the installment when its key is not yet stored and otherwise updates it; it
        /// returns true only when exactly one row is affected.
        /// </summary>
        public bool Salvar(PedidoMultiSelecaoVencimento pedidoMultiSelecaoVencimento)
        {
            DCTipoOperacao dcTipoOperacao = DCTipoOperacao.UPDATE;

             // A scalar of 0 means no row has that key, which switches the operation to CREATE.
             if (ExecuteScalar<int>("SELECT 1 FROM PEDIDOMULTISELECAOVENCIMENTO WHERE IDPEDIDOMULTISELECAOVENCIMENTO = ?", pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento) == 0)
                dcTipoOperacao = DCTipoOperacao.CREATE;
                                            
            switch (dcTipoOperacao)
            {
                case DCTipoOperacao.CREATE:
                     var createParams = new List<Object>();
                     createParams.Add(pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento);
                     createParams.Add(pedidoMultiSelecaoVencimento.idPedidoMultiSelecao);
                     createParams.Add(pedidoMultiSelecaoVencimento.prazo);
                     // Values must follow the INSERT column list. dataVencimento is stored in
                     // DATA, which the queries read back through DATE(), dropping any time part.
                     createParams.Add(pedidoMultiSelecaoVencimento.dataVencimento);
                     createParams.Add(pedidoMultiSelecaoVencimento.valor);
                     createParams.Add(pedidoMultiSelecaoVencimento.valorVendedor);
                     createParams.Add(pedidoMultiSelecaoVencimento.valorTotal);
                     createParams.Add(pedidoMultiSelecaoVencimento.idPrazoCondicaoDePagamento);
                     createParams.Add(pedidoMultiSelecaoVencimento.idCondicaoDePagamento);
                     createParams.Add(pedidoMultiSelecaoVencimento.idLocalEntrega);
                     // DATACADASTRO is taken from the context's current time only on insert; the
                     // UPDATE below leaves it unchanged.
                     createParams.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);

                     return Insert(" INSERT INTO PEDIDOMULTISELECAOVENCIMENTO(" +
                                   "            IDPEDIDOMULTISELECAOVENCIMENTO,"  +
                                   "            IDPEDIDOMULTISELECAO,"  +
                                   "            PRAZO, " +
                                   "            DATA, " +
                                   "            VALOR," +
                                   "            VALORVENDEDOR, " +
                                   "            VALORTOTAL, " +
                                   "            IDPRAZOCONDICAODEPAGAMENTO, " +
                                   "            IDCONDICAODEPAGAMENTO," +
                                   "            IDLOCALENTREGA," +
                                   "            DATACADASTRO)" +
                                   "    VALUES (?,?,?,?,?,?,?,?,?,?,?)", createParams.ToArray()
                                 ) == 1;
                case DCTipoOperacao.UPDATE:
                    var updateParams = new List<Object>();
                    // Parameters follow the SET list, with the key added last for the WHERE
                    // clause.
                    updateParams.Add(pedidoMultiSelecaoVencimento.idPedidoMultiSelecao);
                    updateParams.Add(pedidoMultiSelecaoVencimento.prazo);
                    updateParams.Add(pedidoMultiSelecaoVencimento.dataVencimento);
                    updateParams.Add(pedidoMultiSelecaoVencimento.valor);
                    updateParams.Add(pedidoMultiSelecaoVencimento.valorVendedor);
                    updateParams.Add(pedidoMultiSelecaoVencimento.valorTotal);
                    updateParams.Add(pedidoMultiSelecaoVencimento.idPrazoCondicaoDePagamento);
                    updateParams.Add(pedidoMultiSelecaoVencimento.idCondicaoDePagamento);
                    updateParams.Add(pedidoMultiSelecaoVencimento.idLocalEntrega);
                    updateParams.Add(pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento);

                    return Execute(@"UPDATE PEDIDOMULTISELECAOVENCIMENTO
                                       SET IDPEDIDOMULTISELECAO = ?,
                                           PRAZO = ?,
                                           DATA = ?,
                                           VALOR = ?,
                                           VALORVENDEDOR = ?, 
                                           VALORTOTAL = ?, 
                                           IDPRAZOCONDICAODEPAGAMENTO = ?, 
                                           IDCONDICAODEPAGAMENTO = ?,
                                           IDLOCALENTREGA = ?
                                      WHERE IDPEDIDOMULTISELECAOVENCIMENTO = ?", updateParams.ToArray()) == 1;
                default: return false;
            }
        }

        /// <summary>
        /// Changes only VALORTOTAL of one installment, binding a null total as is. It returns false
        /// when no row has that key.
        /// </summary>
        public bool UpdateValorTotal(long idPedidoMultiSelecaoVencimento, decimal? valorTotal)
        {
            return Execute(@"UPDATE PEDIDOMULTISELECAOVENCIMENTO
                                SET VALORTOTAL = ?
                              WHERE IDPEDIDOMULTISELECAOVENCIMENTO = ?", new Object[] {
                            valorTotal,
                            idPedidoMultiSelecaoVencimento
                        }) == 1;
        }
        /// <summary>
        /// Deletes the row whose IDPEDIDOMULTISELECAOVENCIMENTO equals ID through the base Delete
        /// helper and returns its result.
        /// </summary>
        public bool Excluir(Int64 ID)
        {
            return base.Delete("PEDIDOMULTISELECAOVENCIMENTO", "IDPEDIDOMULTISELECAOVENCIMENTO", ID);
        }

        #endregion
    }
}
