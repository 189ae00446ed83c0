/*
 * Reads and saves ConfiguradorGeralDePedidoSemaforo rows, which belong to a configurator and fall
 * into shapes set by which of IDPRODUTO, IDCLASSEDEPRODUTO and
 * IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO are filled. The general, class and product
 * queries each select one shape with IS NULL / IS NOT NULL tests. The price-table queries filter
 * on the price-table ID instead. Every query builds its SQL on a new query object from
 * Contexto.Util.SQLQueryNewInstance, bound to the DAO's TransactionDB. It selects the columns
 * GetStringPersistableAttributes produces for alias C, and the object is disposed when its using
 * block ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralDePedidoSemaforoDAO : AbstractDAO<ConfiguradorGeralDePedidoSemaforo>
    {
        public ConfiguradorGeralDePedidoSemaforoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Delegates to SaveChanges inherited from AbstractDAO; no SQL is written here.
        /// </summary>
        public void Salvar(ConfiguradorGeralDePedidoSemaforo ConfiguradorGeralDePedidoSemaforo)
        {
            SaveChanges(ConfiguradorGeralDePedidoSemaforo);
        }

        /// <summary>
        /// General rows are those with product, product class and price table all null. The result
        /// has no LIMIT, so every such row of the configurator is returned.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoGeral(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NULL AND C.IDCLASSEDEPRODUTO IS NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }

        /// <summary>
        /// Same SQL and parameter as the synchronous general query above, run through OpenAsync and
        /// awaited.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoGeralAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NULL AND C.IDCLASSEDEPRODUTO IS NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoSemaforo>(false);
            }
        }

        /// <summary>
        /// Class-level rows have a class set and both product and price table null, and at most
        /// Limit of them come back. The LEFT JOIN to CLASSEDEPRODUTO only makes CP.DESCRICAO
        /// available to the optional search filter.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoClasseDeProduto(long IDConfiguradorGeralDePedido, string buscaClasseDeProduto = "", int Limit = 30)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                                 LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTO
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NULL AND C.IDCLASSEDEPRODUTO IS NOT NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                // A null or empty search adds no condition. Otherwise ILIKE does a
                // case-insensitive substring match, so "abc" is bound as "%abc%".
                if (!string.IsNullOrEmpty(buscaClasseDeProduto))
                {
                    oSQL.SQL += " AND CP.DESCRICAO ILIKE @BUSCA ";
                    oSQL.ParamByName["BUSCA"] = $"%{buscaClasseDeProduto}%";
                }
                // LIMIT must come after every WHERE condition, so it is appended last. With search
                // "abc" and Limit 30 the SQL ends in " AND CP.DESCRICAO ILIKE @BUSCA  LIMIT 30".
                oSQL.SQL += $" LIMIT {Limit}";

                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }

        /// <summary>
        /// This version takes no search text or limit and has no join, so it returns every
        /// class-level row of the configurator.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NULL AND C.IDCLASSEDEPRODUTO IS NOT NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoSemaforo>(false);
            }
        }

        /// <summary>
        /// Product-level rows have a product set and both class and price table null, capped at
        /// Limit. The LEFT JOIN to PRODUTO supplies P.DESCRICAO for the optional search.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoProduto(long IDConfiguradorGeralDePedido, string buscaDescricaoProduto = "", int Limit = 30)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                                    LEFT JOIN PRODUTO P ON P.IDPRODUTO = C.IDPRODUTO
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NOT NULL AND C.IDCLASSEDEPRODUTO IS NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                // The condition is added only for a non-empty search, and it is added before the
                // LIMIT appended below.
                if (!string.IsNullOrEmpty(buscaDescricaoProduto))
                {
                    oSQL.SQL += " AND P.DESCRICAO ILIKE @BUSCA";
                    oSQL.ParamByName["BUSCA"] = $"%{buscaDescricaoProduto}%";
                }
                oSQL.SQL += $" LIMIT {Limit}";

                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }

        /// <summary>
        /// No search, join or limit, so every product-level row of the configurator comes back.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoProdutoAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID AND C.IDPRODUTO IS NOT NULL AND C.IDCLASSEDEPRODUTO IS NULL AND C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO IS NULL";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoSemaforo>(false);
            }
        }

        /// <summary>
        /// SQL and the ID parameter come from
        /// PreparaSqlGetListByIDConfiguradorGeralDePedidoGeralTabelaPreco. Because LIMIT is not
        /// passed, its default of 30 applies unless IdsProduto selects products.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoGeralTabelaPreco(long IDConfiguradorGeralDePedidoGeralTabelaPreco, int? IdProduto = null, List<long> IdsProduto = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSqlGetListByIDConfiguradorGeralDePedidoGeralTabelaPreco(oSQL, IDConfiguradorGeralDePedidoGeralTabelaPreco, IdProduto: IdProduto, IdsProduto: IdsProduto);

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }

        /// <summary>
        /// Only IdProduto is forwarded here, so the result is a single-product filter or none,
        /// capped at 30 rows.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoSemaforo>> GetListByIDConfiguradorGeralDePedidoGeralTabelaPrecoAsync(long IDConfiguradorGeralDePedidoGeralTabelaPreco, int? IdProduto = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSqlGetListByIDConfiguradorGeralDePedidoGeralTabelaPreco(oSQL, IDConfiguradorGeralDePedidoGeralTabelaPreco, IdProduto: IdProduto);

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoSemaforo>(false);
            }
        }

        /// <summary>
        /// Writes the SQL text and the ID parameter onto the caller's query object and does not run
        /// it. The caller opens it and disposes it.
        /// </summary>
        private void PreparaSqlGetListByIDConfiguradorGeralDePedidoGeralTabelaPreco(ISQLQuery oSQL, long IDConfiguradorGeralDePedidoGeralTabelaPreco, int LIMIT = 30, int? IdProduto = null, List<long> IdsProduto = null)
        {
            string strIDProduto = string.Empty;
            // IdProduto takes precedence over IdsProduto when both are given. For example,
            // IdProduto 5 adds " AND C.IDPRODUTO = 5 " and keeps the LIMIT of 30.
            if (IdProduto != null)
                strIDProduto = $" AND C.IDPRODUTO = {IdProduto} ";
            else if (IdsProduto != null && IdsProduto.Count > 0)
            {
                // The IDs are joined with commas, so [3, 7] gives " AND C.IDPRODUTO IN (3,7) ". A
                // null or empty list adds no product filter.
                strIDProduto = $" AND C.IDPRODUTO IN ({string.Join(",", (from x in IdsProduto select x).ToList())}) ";
                // Setting LIMIT to 0 drops the row cap, so every row for the requested products is
                // returned.
                LIMIT = 0;
            }
            string strLIMIT = string.Empty;
            // Zero or a negative LIMIT leaves strLIMIT empty, and the query is then unbounded.
            if (LIMIT > 0)
                strLIMIT = $"LIMIT {LIMIT}";

            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO = @ID {strIDProduto}
                           {strLIMIT}";
            oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedidoGeralTabelaPreco;
            
        }

        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoGeralTabelaPrecoProduto(long IDConfiguradorGeralDePedidoGeralTabelaPreco, string Busca = "", int Limit = 30)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
	                                LEFT JOIN PRODUTO P ON P.IDPRODUTO = C.IDPRODUTO
                              WHERE C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO = {IDConfiguradorGeralDePedidoGeralTabelaPreco}
                                AND P.DESCRICAO ILIKE @BUSCA
                                LIMIT {Limit}";
                oSQL.ParamByName["BUSCA"] = $"%{Busca}%";

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }

        /// <summary>
        /// Works like the product search above but joins CLASSEDEPRODUTO. With an empty search,
        /// rows without a matching class or with a null class description are still excluded.
        /// </summary>
        public List<ConfiguradorGeralDePedidoSemaforo> GetListByIDConfiguradorGeralDePedidoGeralTabelaPrecoClasseProduto(long IDConfiguradorGeralDePedidoGeralTabelaPreco, string busca = "", int limit = 30)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOSEMAFORO C
	                                LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTO
                              WHERE C.IDCONFIGURADORGERALDEPEDIDOSEMAFOROTABELAPRECO = {IDConfiguradorGeralDePedidoGeralTabelaPreco}
                                AND CP.DESCRICAO ILIKE @BUSCA
                                LIMIT {limit}";
                oSQL.ParamByName["BUSCA"] = $"%{busca}%";

                return oSQL.Open<ConfiguradorGeralDePedidoSemaforo>();
            }
        }
    }
}
