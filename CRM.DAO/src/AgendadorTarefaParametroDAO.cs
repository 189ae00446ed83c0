/*
 * Reads and saves scheduled-task parameter rows in AGENDADORTAREFAPARAMETRO. Every read gets a new
 * query object from Util.SQLQueryNewInstance on the DAO's TransactionDB, fills it through
 * PreparaSQLGet, then opens it synchronously or asynchronously. The list methods differ only in
 * whether they pass a task ID to that helper. Writes go straight to the base class's save methods.
 */
namespace CRM.DAO.dao
{
    using CRM.Entidades.entidades;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Parameters of scheduled tasks, queried the same way as AgendadorTarefaHistoricoDAO.
    /// </summary>
    public class AgendadorTarefaParametroDAO : AbstractDAO<AgendadorTarefaParametro>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base class.
        /// </summary>
        public AgendadorTarefaParametroDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(interfaces.ISQLQuery oSQL, long? IDAgendadorTarefa = null)
        {
            // WHERE 1 = 1 lets the optional task filter be appended with AND. Rows come back
            // unordered.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM AGENDADORTAREFAPARAMETRO
                           WHERE 1 = 1 ";

            // Without an ID, the parameters of every task are returned.
            if (IDAgendadorTarefa.HasValue)
            {
                oSQL.SQL += " AND IDAGENDADORTAREFA = @IDAGENDADORTAREFA ";
                // The parameter is bound only when its clause is added, so the unfiltered query
                // binds no task parameter.
                oSQL.ParamByName["IDAGENDADORTAREFA"] = IDAgendadorTarefa;
            }
        }

        public List<AgendadorTarefaParametro> GetList()
        {
            // The using block disposes the query object when the method leaves, so each call works
            // on its own query.
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<AgendadorTarefaParametro>();
            }
        }

        public async Task<List<AgendadorTarefaParametro>> GetListAsync()
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<AgendadorTarefaParametro>(false);
            }
        }

        public List<AgendadorTarefaParametro> GetListPorAgendadorTarefa(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The long ID always has a value here, so the task filter is always added.
                PreparaSQLGet(oSQL, IDAgendadorTarefa);

                return oSQL.Open<AgendadorTarefaParametro>();
            }
        }

        public async Task<List<AgendadorTarefaParametro>> GetListPorAgendadorTarefaAsync(long IDAgendadorTarefa)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDAgendadorTarefa);

                return await oSQL.OpenAsync<AgendadorTarefaParametro>(false);
            }
        }

        public void Salvar(AgendadorTarefaParametro AgendadorTarefaParametro)
        {
            // The entity is handed to the base class as it is, and this class checks nothing
            // before saving.
            SaveChanges(AgendadorTarefaParametro);
        }

        public async Task SalvarAsync(AgendadorTarefaParametro AgendadorTarefaParametro)
        {
            await SaveChangesAsync(AgendadorTarefaParametro);
        }
    }
}
