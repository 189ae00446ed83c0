/*
 * Reads stock rows from the ESTOQUE table, filtered by product, branch and payment condition, and
 * maps them to Estoque objects through the Select and SelectAsync helpers inherited from
 * Repository. Each method builds its SQL text and collects positional parameters whose order must
 * match the ? placeholders. Some methods splice in an optional payment-condition clause or an
 * EXIBIRESTOQUE column. Most lookups come in a synchronous and an asynchronous form with the same
 * query. One lazily created instance is shared through Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.estoque;
using com.pelnedex.crm.domain.estoque;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.estoque
{
    public class EstoqueRepository : Repository, IEstoqueRepository
    {
        /// <summary>
        /// Filled on the first read of Instance; later reads return the same object.
        /// </summary>
        private static EstoqueRepository _Instance;

        public static EstoqueRepository Instance
        {
            get
            {
                if (_Instance == null) _Instance = new EstoqueRepository();
                return _Instance;
            }
        }
        /// <summary>
        /// Returns the quantity of a single matching row. It returns 0 when no row matches, since
        /// FirstOrDefault on decimal gives 0, or when the mapped quantity is null. A null
        /// idCondicaoDePagamento matches only rows whose IDCONDICAODEPAGAMENTO is null, not all
        /// conditions. ORDER BY DATAHORAATUALIZACAO IS NULL DESC sorts rows without an update time
        /// first, and LIMIT 1 keeps just that one.
        /// </summary>
        public decimal findEstoquePorProdutoFilialECondicaoDePagamento(long idProduto, long idFilial, long? idCondicaoDePagamento)
        {
            string select = string.Format(@"SELECT COALESCE(QUANTIDADE,0) AS QUANTIDADE 
                              FROM ESTOQUE 
                             WHERE IDPRODUTO = ? 
                               AND IDFILIAL = ? 
                               {0} 
                             ORDER BY DATAHORAATUALIZACAO IS NULL DESC
                             LIMIT 1", idCondicaoDePagamento.HasValue ? " AND IDCONDICAODEPAGAMENTO = ? " : " AND IDCONDICAODEPAGAMENTO IS NULL ")
            ;
            List<object> parms = new List<object>();
            parms.Add(idProduto);
            parms.Add(idFilial);
            // The third parameter is added only when the = ? clause was spliced in, so the number
            // of values matches the number of placeholders: two for a null condition, three
            // otherwise.
            if (idCondicaoDePagamento.HasValue) { parms.Add(idCondicaoDePagamento); }
            return Select<Estoque>(
                select, parms.ToArray())
                .Select(s => s.quantidade.GetValueOrDefault()).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same filter and ordering as the synchronous lookup, but returns the whole
        /// Estoque row, or null when nothing comes back. It also adds an EXIBIRESTOQUE column
        /// chosen below.
        /// </summary>
        public async Task<Estoque> findEstoquePorProdutoFilialECondicaoDePagamentoAsync(long idProduto, long idFilial,
            long? idCondicaoDePagamento, bool consultaEstoque, List<long?> idsProdutosEx)
        {
            string campoExibeEstoque = string.Empty;
            // With consultaEstoque true, every row shows stock. With it false, stock shows only
            // for products in idsProdutosEx, or for none when the list is null. For example, ids
            // {5, 7} give NOT IN(5,7), so product 7 yields TRUE and product 9 yields FALSE.
            if (!consultaEstoque)
            {
                if (idsProdutosEx != null)
                {
                    // The ids are written into the SQL text with String.Join rather than bound as
                    // parameters.
                    campoExibeEstoque = @"CASE WHEN ESTOQUE.IDPRODUTO NOT IN(" + String.Join(",", idsProdutosEx) + @") THEN FALSE
                                       ELSE TRUE
                                       END AS EXIBIRESTOQUE,";
                }
                else
                {
                    campoExibeEstoque = "FALSE AS EXIBIRESTOQUE,";
                }
            }
            else
            {
                campoExibeEstoque = "TRUE AS EXIBIRESTOQUE,";
            }
            // Placeholder {1} takes the EXIBIRESTOQUE fragment, which ends with its own comma so
            // it sits in front of QUANTIDADE; {0} takes the condition clause.
            string select = string.Format(@"SELECT 
                              {1}
                              COALESCE(QUANTIDADE, 0) AS QUANTIDADE,
                              MAX(DATAHORAATUALIZACAO)  
                              FROM ESTOQUE 
                             WHERE IDPRODUTO = ? 
                               AND IDFILIAL = ? 
                               {0} 
                             ORDER BY DATAHORAATUALIZACAO IS NULL DESC
                             LIMIT 1", idCondicaoDePagamento.HasValue ? " AND IDCONDICAODEPAGAMENTO = ? " : " AND IDCONDICAODEPAGAMENTO IS NULL "
                             , campoExibeEstoque);
            List<object> parms = new List<object>();
            parms.Add(idProduto);
            parms.Add(idFilial);
            if (idCondicaoDePagamento.HasValue) { parms.Add(idCondicaoDePagamento); }
            return (await SelectAsync<Estoque>(
                select, parms.ToArray())).FirstOrDefault();
        }

        /// <summary>
        /// Requires a payment condition and joins PRODUTO, so a stock row with no PRODUTO row is
        /// not returned. DESCRICAO is filled with the product description.
        /// </summary>
        public async Task<Estoque> findEstoquePorProdutoFilialECondicaoDePagamentoAtivosAsync(long idProduto,
            long idFilial, long idCondicaoDePagamento)
        {
            // The date clause keeps rows with no DATAVENCIMENTO, or rows where the BETWEEN reduces
            // to CURRENT_DATE being no later than DATAVENCIMENTO. The query has no ORDER BY or
            // LIMIT, so FirstOrDefault takes whichever matching row comes first, or null.
            string select = string.Format(@"SELECT PRO.DESCRICAO AS DESCRICAO,
                                  COALESCE(QUANTIDADE,0) AS QUANTIDADE 
                              FROM ESTOQUE AS E
                              INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = E.IDPRODUTO)
                             WHERE E.IDPRODUTO = ? 
                               AND E.IDFILIAL = ? 
                               AND IDCONDICAODEPAGAMENTO = ? 
                               AND (E.DATAVENCIMENTO IS NULL OR CURRENT_DATE BETWEEN CURRENT_DATE AND COALESCE(E.DATAVENCIMENTO, CURRENT_DATE))")
            ;
            List<object> parms = new List<object>();
            parms.Add(idProduto);
            parms.Add(idFilial);
            parms.Add(idCondicaoDePagamento);
            return (await SelectAsync<Estoque>(
                select, parms.ToArray())).FirstOrDefault();
        }

        /// <summary>
        /// Synchronous twin of the async lookup above, with its own copy of the same SQL; a change
        /// to one text must be made to the other.
        /// </summary>
        public Estoque findEstoquePorProdutoFilialECondicaoDePagamentoAtivos(long idProduto,
            long idFilial, long idCondicaoDePagamento)
        {
            string select = string.Format(@"SELECT PRO.DESCRICAO AS DESCRICAO,
                                  COALESCE(QUANTIDADE,0) AS QUANTIDADE 
                              FROM ESTOQUE AS E
                              INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = E.IDPRODUTO)
                             WHERE E.IDPRODUTO = ? 
                               AND E.IDFILIAL = ? 
                               AND IDCONDICAODEPAGAMENTO = ? 
                               AND (E.DATAVENCIMENTO IS NULL OR CURRENT_DATE BETWEEN CURRENT_DATE AND COALESCE(E.DATAVENCIMENTO, CURRENT_DATE))");
            List<object> parms = new List<object>();
            parms.Add(idProduto);
            parms.Add(idFilial);
            parms.Add(idCondicaoDePagamento);
            return (Select<Estoque>(
                select, parms.ToArray())).FirstOrDefault();
        }

        /// <summary>
        /// Lists the product's stock at every branch the logged-in user is linked to through
        /// USUARIOFILIAL. The link must be in force today, where a null DATAFIMVIGENCIA means
        /// open-ended. The branch's LOCAL must be active, with null ATIVO counting as active, and
        /// not ELIMINADO. The LEFT JOIN keeps stock rows without a payment condition, giving them a
        /// null CONDICAODEPAGAMENTODESCRICAO. DESCRICAO and FILIAL both carry the local's
        /// description; rows are sorted by it, then by newest update first.
        /// </summary>
        public List<Estoque> findEstoqueProduto(long idProduto, long? idCondicaoPagamento)
        {
            string query = @"SELECT DISTINCT L.DESCRICAO AS DESCRICAO,
                                                     E.IDPRODUTO AS IDPRODUTO,
                                                     COALESCE(E.QUANTIDADE, 0) QUANTIDADE, 
                                                     F.IDFILIAL AS IDFILIAL, 
                                                     L.DESCRICAO AS FILIAL, 
                                                     E.DATAHORAATUALIZACAO AS DATAHORAATUALIZACAO,
                                                     E.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                                     CP.DESCRICAO AS CONDICAODEPAGAMENTODESCRICAO
                                       FROM USUARIOFILIAL UF 
                                      INNER JOIN ESTOQUE E USING(IDFILIAL)
                                      INNER JOIN FILIAL F USING(IDFILIAL)
                                      INNER JOIN LOCAL L USING(IDLOCAL)
                                       LEFT JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = E.IDCONDICAODEPAGAMENTO)
                                      WHERE UF.IDUSUARIO = ?
                                        AND E.IDPRODUTO = ?
                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                        AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                      ORDER BY L.DESCRICAO, 
                                               E.DATAHORAATUALIZACAO DESC";

            // The user id comes from MobileContext and binds UF.IDUSUARIO; idProduto binds
            // E.IDPRODUTO.
            return Select<Estoque>(query, new object[] { MobileContext.Instance.getIdUsuario(), idProduto, idCondicaoPagamento, idCondicaoPagamento });

        }
        /// <summary>
        /// Runs the same branch listing as findEstoqueProduto, with the EXIBIRESTOQUE column added
        /// through {0}. By default consultaEstoque is true, so every row gets TRUE. The rule for
        /// idsProdutosEx matches the single-row async lookup, with the ids spliced into the text.
        /// </summary>
        public async Task<List<Estoque>> findEstoqueProdutoAsync(long idProduto, long? idCondicaoPagamento,
            bool consultaEstoque = true, List<long?> idsProdutosEx = null)
        {
            string campoExibeEstoque = string.Empty;
            if (!consultaEstoque)
            {
                if (idsProdutosEx != null)
                {
                    campoExibeEstoque = @"CASE WHEN E.IDPRODUTO NOT IN(" + String.Join(",", idsProdutosEx) + @") THEN FALSE
                                       ELSE TRUE
                                       END AS EXIBIRESTOQUE,";
                }
                else
                {
                    campoExibeEstoque = "FALSE AS EXIBIRESTOQUE,";
                }
            }
            else
            {
                campoExibeEstoque = "TRUE AS EXIBIRESTOQUE,";
            }
            string query = string.Format(@"SELECT DISTINCT L.DESCRICAO AS DESCRICAO,
                                                     E.IDPRODUTO AS IDPRODUTO,
                                                     {0}
                                                     COALESCE(QUANTIDADE, 0) AS QUANTIDADE,
                                                     F.IDFILIAL AS IDFILIAL, 
                                                     L.DESCRICAO AS FILIAL, 
                                                     E.DATAHORAATUALIZACAO AS DATAHORAATUALIZACAO,
                                                     E.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                                     CP.DESCRICAO AS CONDICAODEPAGAMENTODESCRICAO
                                       FROM USUARIOFILIAL UF 
                                      INNER JOIN ESTOQUE E USING(IDFILIAL)
                                      INNER JOIN FILIAL F USING(IDFILIAL)
                                      INNER JOIN LOCAL L USING(IDLOCAL)
                                       LEFT JOIN CONDICAODEPAGAMENTO CP ON (CP.IDCONDICAODEPAGAMENTO = E.IDCONDICAODEPAGAMENTO)
                                      WHERE UF.IDUSUARIO = ?
                                        AND E.IDPRODUTO = ?
                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                        AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                      ORDER BY L.DESCRICAO, 
                                               E.DATAHORAATUALIZACAO DESC", campoExibeEstoque);
            List<object> param = new List<object>();
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(idProduto);
            if (idCondicaoPagamento.HasValue)
            {
                param.Add(idCondicaoPagamento);
            }

            var list = (await SelectAsync<Estoque>(query, param.ToArray()));
            return list.ToList();
        }
            /// <summary>
        /// Stock that does not apply to a multi-selection order: the rows of the order's delivery
        /// branch whose due date (DATAVENCIMENTO) is already past. Prices of a product and payment
        /// term with such stock are not offered.
        /// </summary>
        public async Task<List<Estoque>> listaEstoquesNaoAplicadosNoPedidoMultiSelecaoAsync(long idPedidoMultiSelecao)
        {
            // DATE() drops the time part before comparing, so a row due today, say at 08:00, is
            // not counted; only dates strictly before CURRENT_DATE are. Rows with no due date
            // never appear. The branch used is the order's IDFILIALENTREGA_ITENS.
            string sql = @"SELECT E.IDESTOQUE,
                                  E.IDFILIAL,
                                  E.IDPRODUTO,
                                  E.IDCONDICAODEPAGAMENTO,
                                  E.QUANTIDADE,
                                  E.DATAVENCIMENTO
                             FROM ESTOQUE E
                            INNER JOIN PEDIDOMULTISELECAO PMS ON PMS.IDFILIALENTREGA_ITENS = E.IDFILIAL
                            WHERE PMS.IDPEDIDOMULTISELECAO = ?
                              AND E.DATAVENCIMENTO IS NOT NULL
                              AND DATE(E.DATAVENCIMENTO) < CURRENT_DATE";
            // A null result from SelectAsync becomes an empty list, so callers can iterate without
            // a null check.
            return await SelectAsync<Estoque>(sql, new object[] { idPedidoMultiSelecao }) ?? new List<Estoque>();
        }
    }
}
