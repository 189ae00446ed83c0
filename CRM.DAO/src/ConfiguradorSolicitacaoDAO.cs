/*
 * Loads all ConfiguradorSolicitacao rows from CONFIGURADORSOLICITACAO, either synchronously or
 * asynchronously, and saves a single one through the base SaveChanges. Both reads build the same
 * SQL and differ only in calling Open versus awaiting OpenAsync.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorSolicitacaoDAO : AbstractDAO<ConfiguradorSolicitacao>
    {
        public ConfiguradorSolicitacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns every row in the table, with no filter or ordering.
        /// </summary>
        public List<ConfiguradorSolicitacao> GetConfiguradorSolicitacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM CONFIGURADORSOLICITACAO"
                    , GetStringPersistableAttributes());

                return oSQL.Open<ConfiguradorSolicitacao>();

            }
        }

        /// <summary>
        /// The await stays inside the using block so the query is not disposed before its rows are
        /// read.
        /// </summary>
        public async Task<List<ConfiguradorSolicitacao>> GetConfiguradorSolicitacaoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM CONFIGURADORSOLICITACAO"
                    , GetStringPersistableAttributes());

                return await oSQL.OpenAsync<ConfiguradorSolicitacao>(false);

            }
        }

        public void Salvar(ConfiguradorSolicitacao ConfiguradorSolicitacao)
        {
            SaveChanges(ConfiguradorSolicitacao);
        }
    }
}
