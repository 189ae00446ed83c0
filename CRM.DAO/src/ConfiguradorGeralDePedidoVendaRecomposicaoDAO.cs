/*
 * Reads and saves ConfiguradorGeralDePedidoVendaRecomposicao rows of a configurator and answers
 * whether any of them uses one of a given set of product classes. The list queries come in
 * synchronous and async pairs on a new query object bound to TransactionDB. The existence checks
 * in both forms share one static helper that writes the SQL before the query is opened.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralDePedidoVendaRecomposicaoDAO : AbstractDAO<ConfiguradorGeralDePedidoVendaRecomposicao>
    {
        public ConfiguradorGeralDePedidoVendaRecomposicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorGeralDePedidoVendaRecomposicao ConfiguradorGeralDePedidoVendaRecomposicao)
        {
            SaveChanges(ConfiguradorGeralDePedidoVendaRecomposicao);
        }

        /// <summary>
        /// Returns every row of the configurator, with no further condition and no limit.
        /// </summary>
        public List<ConfiguradorGeralDePedidoVendaRecomposicao> GetListByIDConfiguradorGeralDePedidoGeral(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO C
                               WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralDePedidoVendaRecomposicao>();
            }
        }

        public async Task<List<ConfiguradorGeralDePedidoVendaRecomposicao>> GetListByIDConfiguradorGeralDePedidoGeralAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO C
                               WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoVendaRecomposicao>(false);
            }
        }

        /// <summary>
        /// The SQL filters only by IDCONFIGURADORGERALDEPEDIDO, so it returns the same rows as
        /// GetListByIDConfiguradorGeralDePedidoGeral.
        /// </summary>
        public List<ConfiguradorGeralDePedidoVendaRecomposicao> GetListByIDConfiguradorGeralDePedidoClasseDeProduto(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                              FROM CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO C
                              WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return oSQL.Open<ConfiguradorGeralDePedidoVendaRecomposicao>();
            }
        }        

        /// <summary>
        /// Awaited form of the query above, also filtering only by configurator ID.
        /// </summary>
        public async Task<List<ConfiguradorGeralDePedidoVendaRecomposicao>> GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO C
                               WHERE C.IDCONFIGURADORGERALDEPEDIDO = @ID";
                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido;

                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoVendaRecomposicao>(false);
            }
        }

        /// <summary>
        /// The helper selects the constant 1 for matching rows. The result is true only when the
        /// first value read is 1.
        /// </summary>
        public bool GetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedido(List<long> IDsClasseDeProduto, long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedido(IDsClasseDeProduto, IDConfiguradorGeralDePedido, oSQL);

                // With no matching row, the nullable int is null, and null == 1 is false, so the
                // method returns false.
                return oSQL.OpenFirstOrDefault<int?>() == 1 ? true : false;
            }
        }

        public async Task<bool> GetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedidoAsync(List<long> IDsClasseDeProduto, long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedido(IDsClasseDeProduto, IDConfiguradorGeralDePedido, oSQL);

                // Same comparison as the synchronous version, applied after awaiting the first
                // value.
                return await oSQL.OpenFirstOrDefaultAsync<int?>(false) == 1 ? true : false;
            }
        }

        /// <summary>
        /// Fills the caller's query object only. The class IDs go into the text as a
        /// comma-separated list, while the configurator ID is a bound parameter.
        /// </summary>
        private static void PreparaSQLGetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedido(List<long> IDsClasseDeProduto, long IDConfiguradorGeralDePedido, ISQLQuery oSQL)
        {
            // For IDs [4, 9] the condition reads "IDCLASSEDEPRODUTO IN(4,9)". An empty list yields
            // "IN()" with no values.
            oSQL.SQL =
                $@"SELECT 1
                               FROM CONFIGURADORGERALDEPEDIDOVENDARECOMPOSICAO C
                               WHERE C.IDCONFIGURADORGERALDEPEDIDO = @IDCONFIGURADORGERALDEPEDIDO
                               AND C.IDCLASSEDEPRODUTO IN({String.Join(",", IDsClasseDeProduto)})";

            oSQL.ParamByName["IDCONFIGURADORGERALDEPEDIDO"] = IDConfiguradorGeralDePedido;
        }
    }
}
