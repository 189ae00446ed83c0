/*
 * Saves the e-mail sending statuses attached to a general order configurator and lists them by
 * that parent's key. The synchronous and asynchronous list methods build the same query on alias
 * C, with the column list from GetStringPersistableAttributes. Both bind the parent key as @ID, so
 * a change to one query should be repeated in the other.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGeralDePedidoEmailStatusEnvioDAO : AbstractDAO<ConfiguradorGeralDePedidoEmailStatusEnvio>
    {
        public ConfiguradorGeralDePedidoEmailStatusEnvioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public void Salvar(ConfiguradorGeralDePedidoEmailStatusEnvio ConfiguradorGeralDePedidoEmailStatusEnvio)
        {
            SaveChanges(ConfiguradorGeralDePedidoEmailStatusEnvio);
        }
        /// <summary>
        /// Returns all status rows of one parent configurator, in no set order, since the query has
        /// no ORDER BY.
        /// </summary>
        public List<ConfiguradorGeralDePedidoEmailStatusEnvio> GetListByIDConfiguradorGeralDePedido(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorGeralDePedidoEmailStatusEnvio C
                              WHERE C.IDConfiguradorGeralDePedido = @ID";

                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido; //NOTE: o ID fica sendo o id do pai
                return oSQL.Open<ConfiguradorGeralDePedidoEmailStatusEnvio>();
            }
        }

        public async Task<List<ConfiguradorGeralDePedidoEmailStatusEnvio>> GetListByIDConfiguradorGeralDePedidoAsync(long IDConfiguradorGeralDePedido)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorGeralDePedidoEmailStatusEnvio C
                              WHERE C.IDConfiguradorGeralDePedido = @ID";

                oSQL.ParamByName["ID"] = IDConfiguradorGeralDePedido; //NOTE: o ID fica sendo o id do pai
                // The query object is disposed only after the awaited read has finished, because
                // the await sits inside the using block.
                return await oSQL.OpenAsync<ConfiguradorGeralDePedidoEmailStatusEnvio>(false);
            }
        }
    }
}
