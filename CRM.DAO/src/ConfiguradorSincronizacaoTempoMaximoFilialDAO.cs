/*
 * Reads every row of CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL through a blocking and an async
 * version of the same unfiltered query, and saves single rows through the base SaveChanges. The
 * column list comes from GetStringPersistableAttributes with no alias, which matches the unaliased
 * FROM clause.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorSincronizacaoTempoMaximoFilialDAO : AbstractDAO<ConfiguradorSincronizacaoTempoMaximoFilial>
    {
        public ConfiguradorSincronizacaoTempoMaximoFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public void Salvar(ConfiguradorSincronizacaoTempoMaximoFilial ConfiguradorSincronizacaoTempoMaximoFilial)
        {
            SaveChanges(ConfiguradorSincronizacaoTempoMaximoFilial);
        }

        /// <summary>
        /// There is no WHERE or ORDER BY, so the whole table is loaded in whatever order the
        /// database returns it.
        /// </summary>
        public List<ConfiguradorSincronizacaoTempoMaximoFilial> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL", GetStringPersistableAttributes());

                return oSQL.Open<ConfiguradorSincronizacaoTempoMaximoFilial>();
            }
        }

        /// <summary>
        /// Awaiting inside the using block keeps the query alive until OpenAsync finishes.
        /// Returning the task without await would dispose the query while the read might still be
        /// running.
        /// </summary>
        public async Task<List<ConfiguradorSincronizacaoTempoMaximoFilial>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL", GetStringPersistableAttributes());

                return await oSQL.OpenAsync<ConfiguradorSincronizacaoTempoMaximoFilial>(false);
            }
        }


    }
}
