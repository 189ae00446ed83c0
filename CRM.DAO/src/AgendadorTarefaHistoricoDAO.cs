/*
 * Reads and writes the execution history of scheduled tasks kept in AGENDADORTAREFAHISTORICO, with
 * each read offered in sync and async form. Two private builders set the SQL and parameters on a
 * query object created per call from the DAO's TransactionDB and disposed at the end of its using
 * block. One lists history rows, optionally for a single task, and the other picks a task's latest
 * execution.
 */
namespace CRM.DAO.dao
{
    using CRM.Entidades.entidades;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class AgendadorTarefaHistoricoDAO : AbstractDAO<AgendadorTarefaHistorico>
    {
        public AgendadorTarefaHistoricoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// WHERE 1 = 1 lets the optional task filter be appended with a plain AND. Without an ID,
        /// every history row is returned, and the query sets no order.
        /// </summary>
        private void PreparaSQLGet(interfaces.ISQLQuery oSQL, long? IDAgendadorTarefa = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM AGENDADORTAREFAHISTORICO
                           WHERE 1 = 1 ";

            if (IDAgendadorTarefa.HasValue)
            {
                oSQL.SQL += " AND IDAGENDADORTAREFA = @IDAGENDADORTAREFA ";
                oSQL.ParamByName["IDAGENDADORTAREFA"] = IDAgendadorTarefa;
            }
        }

        public List<AgendadorTarefaHistorico> GetList()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<AgendadorTarefaHistorico>();
            }
        }

        public async Task<List<AgendadorTarefaHistorico>> GetListAsync()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                // Awaiting inside the using block keeps the query object alive until the rows have
                // been read.
                return await oSQL.OpenAsync<AgendadorTarefaHistorico>(false);
            }
        }

        public List<AgendadorTarefaHistorico> GetListPorAgendadorTarefa(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDAgendadorTarefa);

                return oSQL.Open<AgendadorTarefaHistorico>();
            }
        }

        public async Task<List<AgendadorTarefaHistorico>> GetListPorAgendadorTarefaAsync(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDAgendadorTarefa);

                return await oSQL.OpenAsync<AgendadorTarefaHistorico>(false);
            }
        }

        /// <summary>
        /// Both save methods delegate to the base class's SaveChanges, one blocking and one
        /// awaited.
        /// </summary>
        public void Salvar(AgendadorTarefaHistorico AgendadorTarefaHistorico)
        {
            SaveChanges(AgendadorTarefaHistorico);
        }

        public async Task SalvarAsync(AgendadorTarefaHistorico AgendadorTarefaHistorico)
        {
            await SaveChangesAsync(AgendadorTarefaHistorico);
        }

        public AgendadorTarefaHistorico GetHistoricoUltimaExecucao(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetHistoricoUltimaExecucao(oSQL, IDAgendadorTarefa);

                return oSQL.OpenFirstOrDefault<AgendadorTarefaHistorico>();
            }
        }


        public async Task<AgendadorTarefaHistorico> GetHistoricoUltimaExecucaoAsync(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetHistoricoUltimaExecucao(oSQL, IDAgendadorTarefa);

                return await oSQL.OpenFirstOrDefaultAsync<AgendadorTarefaHistorico>(false);
            }
        }

        /// <summary>
        /// Sorting by DATAHORAEXECUCAO descending with LIMIT 1 keeps only the most recent
        /// execution. If two rows share the newest time, the query does not fix which one is
        /// returned. The parameter is nullable, but both callers pass a task ID.
        /// </summary>
        private void PreparaSQLGetHistoricoUltimaExecucao(interfaces.ISQLQuery oSQL, long? IDAgendadorTarefa = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM AGENDADORTAREFAHISTORICO
                           WHERE IDAGENDADORTAREFA = @IDAGENDADORTAREFA 
                           ORDER BY DATAHORAEXECUCAO DESC
                           LIMIT 1";

            oSQL.ParamByName["IDAGENDADORTAREFA"] = IDAgendadorTarefa;
        }
    }

}
