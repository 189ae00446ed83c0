/*
 * Reads opportunity product rows and works out how much of each product's quantity is still free
 * by subtracting the quantities already placed on order items linked to it. The single and batch
 * list queries count every linked order item. The single-row lookups count only items whose order
 * has situation 3 or 8, and they can leave out one order that is being edited. Each query opens
 * its own SQL object on the DAO's TransactionDB and maps the columns onto Oportunidade_Produto,
 * with the free amount in QUANTIDADEDISPONIVEL.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public  class Oportunidade_ProdutoDAO: AbstractDAO<Oportunidade_Produto>
    {
        public Oportunidade_ProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public Oportunidade_Produto Get(long IDOportunidade_Produto)
        {
            return GetGeneric(IDOportunidade_Produto);
        }

        public async Task<Oportunidade_Produto> GetAsync(long IDOportunidade_Produto)
        {
            return await GetGenericAsync(IDOportunidade_Produto);
        }

        /// <summary>
        /// The LEFT JOIN keeps products that have no order items, and COALESCE turns their empty
        /// SUM into 0. For example, a product with QUANTIDADE 10 and linked items of 3 and 4
        /// returns QUANTIDADEDISPONIVEL 3, while one with no items returns 10. Grouping by every
        /// selected OPP column gives one row per product.
        /// </summary>
        public async Task<List<Oportunidade_Produto>> GetListProdutosComPVPedido(long IDOportunidade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT OPP.IDOPORTUNIDADE_PRODUTO,
                                    OPP.IDOPORTUNIDADE,
                                    OPP.IDPRODUTO,
                                    OPP.VALOR,
                                    OPP.QUANTIDADE,
                                    OPP.QUANTIDADE - COALESCE(SUM(PVPITEM.QUANTIDADE), 0) AS QUANTIDADEDISPONIVEL
                                    FROM 
                                      OPORTUNIDADE_PRODUTO OPP                                 
                                    LEFT JOIN PVPEDIDOITEM PVPITEM ON (PVPITEM.IDOPORTUNIDADE_PRODUTO = OPP.IDOPORTUNIDADE_PRODUTO)
                                  WHERE OPP.IDOPORTUNIDADE = @IDOPORTUNIDADE
                                  GROUP BY OPP.IDOPORTUNIDADE_PRODUTO, OPP.IDOPORTUNIDADE, OPP.IDPRODUTO, OPP.VALOR, OPP.QUANTIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                return await oSQL.OpenAsync<Oportunidade_Produto>(false);
            }
        }

        public async Task<List<Oportunidade_Produto>> GetListProdutosComPVPedidoByIdsOportunidadeAsync(List<long> IDsOportunidade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Builds one named placeholder per ID from its position, so IDs 5 and 9 give
                // @IDOPORTUNIDADE0 and @IDOPORTUNIDADE1. The loop below binds the values under the
                // same index-based names, so the ID values go in as parameters and not as SQL
                // text.
                var parametros = IDsOportunidade.Select((id, i) => "@IDOPORTUNIDADE" + i).ToList();

                oSQL.SQL = $@"SELECT OPP.IDOPORTUNIDADE_PRODUTO,
                                    OPP.IDOPORTUNIDADE,
                                    OPP.IDPRODUTO,
                                    OPP.VALOR,
                                    OPP.QUANTIDADE,
                                    OPP.QUANTIDADE - COALESCE(SUM(PVPITEM.QUANTIDADE), 0) AS QUANTIDADEDISPONIVEL
                                    FROM 
                                      OPORTUNIDADE_PRODUTO OPP                                 
                                    LEFT JOIN PVPEDIDOITEM PVPITEM ON (PVPITEM.IDOPORTUNIDADE_PRODUTO = OPP.IDOPORTUNIDADE_PRODUTO)
                                  WHERE OPP.IDOPORTUNIDADE IN ({string.Join(",", parametros)})
                                  GROUP BY OPP.IDOPORTUNIDADE_PRODUTO, OPP.IDOPORTUNIDADE, OPP.IDPRODUTO, OPP.VALOR, OPP.QUANTIDADE";

                for (int i = 0; i < IDsOportunidade.Count; i++)
                    oSQL.ParamByName["IDOPORTUNIDADE" + i] = IDsOportunidade[i];

                return await oSQL.OpenAsync<Oportunidade_Produto>(false);
            }
        }

        /// <summary>
        /// Returns the product's free quantity, leaving out the quantities of the order with ID
        /// IDPVPedidoAlterando so that order's own items don't count against it while it is being
        /// changed. Null or -1 means no order is left out.
        /// </summary>
        public Oportunidade_Produto GetQuantidadeDisponivelOportunidadeProduto(long IDOportunidade_Produto, long? IDPVPedidoAlterando)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetQuantidadeDisponivelOportunidadeProduto(IDOportunidade_Produto, oSQL, IDPVPedidoAlterando);
                return oSQL.OpenFirstOrDefault<Oportunidade_Produto>();
            }
        }

        public async Task<Oportunidade_Produto> GetQuantidadeDisponivelOportunidadeProdutoAsync(long IDOportunidade_Produto, long? IDPVPedidoAlterando)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetQuantidadeDisponivelOportunidadeProduto(IDOportunidade_Produto, oSQL, IDPVPedidoAlterando);
                return await oSQL.OpenFirstOrDefaultAsync<Oportunidade_Produto>(false);
            }
        }

        /// <summary>
        /// Shared by the sync and async lookups, so both build the same SQL and bind the same
        /// parameters before they open the query.
        /// </summary>
        private void PreparaSQLGetQuantidadeDisponivelOportunidadeProduto(long IDOportunidade_Produto, ISQLQuery oSQL, long? IDPVPedidoAlterando)
        {
            var strPedidosEntrada = string.Empty;
            if (IDPVPedidoAlterando != null)
                strPedidosEntrada = IDPVPedidoAlterando.Value != -1 ? "AND PVPITEM.IDPVPEDIDO != @IDPVPEDIDOALTERANDO" : string.Empty;

            // {3} and {8} are interpolated integer literals, so the CTE keeps only items whose
            // order has SITUACAO 3 or 8. The exclusion goes into the JOIN condition and not the
            // WHERE clause, so a product whose items are all left out still returns a row with its
            // full quantity.
            oSQL.SQL = $@"WITH PVPITEM AS (SELECT PVPITEM.IDPVPEDIDO, PVPITEM.QUANTIDADE, PVPITEM.IDOPORTUNIDADE_PRODUTO FROM PVPEDIDOITEM PVPITEM 
                                            INNER JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = PVPITEM.IDPVPEDIDO AND (PV.SITUACAO = {3} OR PV.SITUACAO = {8}))
                            SELECT OPP.IDOPORTUNIDADE_PRODUTO,	
                                    OPP.IDPRODUTO,
                                    OPP.QUANTIDADE,    
                                    OPP.QUANTIDADE - COALESCE(SUM(PVPITEM.QUANTIDADE), 0) AS QUANTIDADEDISPONIVEL
                               FROM OPORTUNIDADE_PRODUTO OPP
                          LEFT JOIN PVPITEM ON (PVPITEM.IDOPORTUNIDADE_PRODUTO = OPP.IDOPORTUNIDADE_PRODUTO {strPedidosEntrada})
                              WHERE OPP.IDOPORTUNIDADE_PRODUTO = @IDOPORTUNIDADE_PRODUTO
                           GROUP BY OPP.IDOPORTUNIDADE_PRODUTO, OPP.IDPRODUTO, OPP.QUANTIDADE";

            oSQL.ParamByName["IDOPORTUNIDADE_PRODUTO"] = IDOportunidade_Produto;

            // The parameter is bound only when the condition was added, because the SQL names
            // @IDPVPEDIDOALTERANDO only in that case.
            if (strPedidosEntrada != string.Empty)
                oSQL.ParamByName["IDPVPEDIDOALTERANDO"] = IDPVPedidoAlterando.Value;
        }
    }
}
