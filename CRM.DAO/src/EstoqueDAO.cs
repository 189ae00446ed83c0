/*
 * Reads stock snapshots from ESTOQUE, where each product and branch (IDFILIAL) can have many rows
 * stamped with DATAHORAATUALIZACAO. Most methods return only the newest row per product and
 * branch. They pick it in two ways: ORDER BY with LIMIT 1, or correlated subqueries that take the
 * greatest timestamp and then the greatest IDESTOQUE as a tie-break. Sync and async methods come
 * in pairs with the same SQL. Where a private Prepara helper exists, it only sets the SQL text and
 * parameters on the caller's query object, and the caller chooses how to open it.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Métodos de Acesso a Informações da tabela Estoque relacionados
    /// </summary>    
    public class EstoqueDAO : AbstractDAO<Estoque>
    {
        public EstoqueDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the inherited GetGeneric primary-key read, with no SQL of its own.
        /// </summary>
        public Estoque Get (long IDEstoque){
            return GetGeneric(IDEstoque);
        }

        public async Task<Estoque> GetAsync (long IDEstoque){
            return await GetGenericAsync(IDEstoque);
        }

        /// <summary>
        /// ORDER BY DATAHORAATUALIZACAO DESC with LIMIT 1 yields the newest snapshot. Two rows with
        /// the same timestamp are not ordered by the query, unlike PreparaSQLGetPorProdutoEFilial,
        /// which breaks ties on IDESTOQUE.
        /// </summary>
        public Estoque GetUltimoEstoquePorProdutoEFilial(long IDProduto, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E") +
                           "        FROM ESTOQUE E " + 
                           "       WHERE E.IDPRODUTO = @IDPRODUTO\r\n" +
                           "         AND E.IDFILIAL = @IDFILIAL\r\n" +
                           "       ORDER BY DATAHORAATUALIZACAO DESC " +
                           "       LIMIT 1";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return oSQL.OpenFirstOrDefault<Estoque>();
            }
        }

        /// <summary>
        /// Async twin of GetUltimoEstoquePorProdutoEFilial with identical SQL.
        /// </summary>
        public async Task<Estoque> GetUltimoEstoquePorProdutoEFilialAsync(long IDProduto, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E") +
                           "        FROM ESTOQUE E " +
                           "       WHERE E.IDPRODUTO = @IDPRODUTO\r\n" +
                           "         AND E.IDFILIAL = @IDFILIAL\r\n" +
                           "       ORDER BY DATAHORAATUALIZACAO DESC " +
                           "       LIMIT 1";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenFirstOrDefaultAsync<Estoque>();
            }
        }

        /// <summary>
        /// Returns every snapshot, not only the newest, for the product in the listed branches. The
        /// product is a bound parameter, while the branch IDs are written into the SQL; for
        /// example, [3, 7] becomes "IN (3,7)".
        /// </summary>
        public List<Estoque> GetPorProdutoFiliais(long IDProduto, List<long> ListaIDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E")+
                           "        FROM ESTOQUE E " +
                           "       WHERE E.IDPRODUTO = @IDPRODUTO\r\n" +
                           "         AND E.IDFILIAL IN (" + string.Join(",", ListaIDFilial) + ")";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                return oSQL.Open<Estoque>();
            }
        }

        /// <summary>
        /// Async twin of GetPorProdutoFiliais, using the same inlined branch list.
        /// </summary>
        public async Task<List<Estoque>> GetPorProdutoFiliaisAsync(long IDProduto, List<long> ListaIDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E") +
                           "        FROM ESTOQUE E " +
                           "       WHERE E.IDPRODUTO = @IDPRODUTO\r\n" +
                           "         AND E.IDFILIAL IN (" + string.Join(",", ListaIDFilial) + ")";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                return await oSQL.OpenAsync<Estoque>();
            }
        }

        /// <summary>
        /// Builds its SQL through PreparaSQLGetPorProdutoEFilial, so the async version shares
        /// exactly the same selection rule.
        /// </summary>
        public Estoque GetPorProdutoEFilial(long IDProduto, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorProdutoEFilial(IDProduto, IDFilial, oSQL);
                return oSQL.OpenFirstOrDefault<Estoque>();
            }
        }

        public async Task<Estoque> GetPorProdutoEFilialAsync(long IDProduto, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorProdutoEFilial(IDProduto, IDFilial, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<Estoque>();
            }
        }

        /// <summary>
        /// The first subquery keeps rows carrying the greatest timestamp for the pair, and the
        /// second keeps the greatest IDESTOQUE among those, so at most one row survives even when
        /// timestamps repeat. Example: (id 10, 09:00), (id 11, 10:00), (id 12, 10:00) returns id
        /// 12. The cycle is not considered here.
        /// </summary>
        private  void PreparaSQLGetPorProdutoEFilial(long IDProduto, long IDFilial, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E") +
                        "       FROM ESTOQUE E\r\n" +
                        "      WHERE E.IDPRODUTO = @IDPRODUTO\r\n" +
                        "        AND E.IDFILIAL = @IDFILIAL\r\n" +
                        "        AND E.DATAHORAATUALIZACAO = (SELECT MAX(DATAHORAATUALIZACAO) \r\n" +
                        "                                       FROM ESTOQUE \r\n" +
                        "                                      WHERE IDPRODUTO = E.IDPRODUTO \r\n" +
                        "                                        AND IDFILIAL = E.IDFILIAL)\r\n" +
                        "        AND E.IDESTOQUE = (SELECT MAX(IDESTOQUE) \r\n" +
                        "                             FROM ESTOQUE \r\n" +
                        "                            WHERE IDPRODUTO = E.IDPRODUTO\r\n" +
                        "                              AND IDFILIAL = E.IDFILIAL\r\n" +
                        "                              AND DATAHORAATUALIZACAO = E.DATAHORAATUALIZACAO)";
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }

        /// <summary>
        /// The sync variant takes no cycle argument, so the cycle filter is always left out.
        /// </summary>
        public List<Estoque> GetPorProdutosEFiliais(List<long> produtos, List<long> filiais)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorProdutosEFiliais(produtos, filiais, oSQL);
                return oSQL.Open<Estoque>();
            }
        }

        /// <summary>
        /// A null idEstoqueCiclo leaves out the cycle filter. A value restricts results to stock
        /// rows joined to that cycle.
        /// </summary>
        public async Task<List<Estoque>> GetPorProdutosEFiliaisAsync(List<long> produtos, List<long> filiais, long? idEstoqueCiclo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorProdutosEFiliais(produtos, filiais, oSQL, idEstoqueCiclo);
                return await oSQL.OpenAsync<Estoque>();
            }
        }

        private void PreparaSQLGetPorProdutosEFiliais(List<long> produtos, List<long> filiais, ISQLQuery oSQL, long? idCiclo = null)
        {
            // Stays empty when no cycle is given, which leaves only a blank line in the WHERE
            // clause.
            string strIdCiclo = string.Empty;
            if (idCiclo != null)
            {
                // The long value is written straight into the SQL; for example, 4 gives "AND
                // EC.IDESTOQUECICLO = 4". The filter is on the joined cycle, so rows without a
                // cycle drop out whenever it is set.
                strIdCiclo = $"AND EC.IDESTOQUECICLO = {idCiclo}";
            }
            // A null or empty product list becomes "-1", so the IN clause stays well formed and
            // only matches a product with that ID.
            string strProdutos = (produtos == null || produtos.Count == 0 ? "-1" : string.Join(", ", produtos));
            // The LEFT JOIN keeps stock rows that have no cycle, and exposes the cycle description
            // as CICLO. In both subqueries, a row competes with rows of its own cycle or with no
            // cycle. Example: a cycle-5 row at 10:00 and a cycle-less row at 11:00 for the same
            // product and branch return only the cycle-less row, because the maximum for the
            // cycle-5 row becomes 11:00.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("E") +
                           "            ,EC.DESCRICAO AS CICLO " +
                           "        FROM ESTOQUE E\r\n" +
                           "            LEFT JOIN ESTOQUECICLO EC ON EC.IDESTOQUECICLO = E.IDESTOQUECICLO\r\n" + 
                           "       WHERE E.IDPRODUTO IN (" + strProdutos + ")\r\n" +
                           "         " + strIdCiclo + "\r\n" +
                           "         AND E.IDFILIAL IN (" + string.Join(", ", filiais) + ")\r\n" +
                           "         AND E.DATAHORAATUALIZACAO = (SELECT MAX(DATAHORAATUALIZACAO) \r\n" +
                           "                                        FROM ESTOQUE \r\n" +
                           "                                       WHERE IDPRODUTO = E.IDPRODUTO \r\n" +
                           "                                         AND IDFILIAL = E.IDFILIAL\r\n" +
                           "                                         AND (IDESTOQUECICLO = E.IDESTOQUECICLO OR IDESTOQUECICLO IS NULL))\r\n" +
                           "         AND E.IDESTOQUE = (SELECT MAX(IDESTOQUE) \r\n" +
                           "                              FROM ESTOQUE \r\n" +
                           "                             WHERE IDPRODUTO = E.IDPRODUTO\r\n" +
                           "                               AND IDFILIAL = E.IDFILIAL\r\n" +
                           "                              AND (IDESTOQUECICLO = E.IDESTOQUECICLO OR IDESTOQUECICLO IS NULL)\r\n" +
                           "                               AND DATAHORAATUALIZACAO = E.DATAHORAATUALIZACAO)";
        }
    }

}
