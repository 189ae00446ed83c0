/*
 * Saves and loads the technical-assistance configuration stored in
 * CONFIGURADORRTRASSISTENCIATECNICA. Get loads one row by key and GetFirst loads the row with the
 * lowest key. Both use private builders that set the SQL on a query opened on the DAO's
 * TransactionDB, then take the first mapped row. Its key IDCONFIGURADORRTRASSISTENCIATECNICA is
 * the parent that the email-activity and per-culture email lists in this document filter on.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAAssistenciaTecnicaDAO : AbstractDAO<ConfiguradorSOLMERAAssistenciaTecnica>
    {
        public ConfiguradorSOLMERAAssistenciaTecnicaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public void Salvar(ConfiguradorSOLMERAAssistenciaTecnica ConfiguradorSOLMERAAssistenciaTecnica)
        {
            this.SaveChanges(ConfiguradorSOLMERAAssistenciaTecnica);
        }
        public ConfiguradorSOLMERAAssistenciaTecnica Get(long IDConfiguradorSOLMERAAssistenciaTecnica)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(IDConfiguradorSOLMERAAssistenciaTecnica, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERAAssistenciaTecnica>();
            }
        }
        public ConfiguradorSOLMERAAssistenciaTecnica GetFirst()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetFirst(oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERAAssistenciaTecnica>();
            }
        }
        private void PreparaSQLGet(long IDConfiguradorSOLMERAAssistenciaTecnica, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORRTRASSISTENCIATECNICA C	
                              WHERE C.IDCONFIGURADORRTRASSISTENCIATECNICA = @IDCONFIGURADORRTRASSISTENCIATECNICA";
            oSQL.ParamByName["IDCONFIGURADORRTRASSISTENCIATECNICA"] = IDConfiguradorSOLMERAAssistenciaTecnica;
        }
        /// <summary>
        /// Ascending order with LIMIT 1 picks the lowest key. With rows 2 and 9, GetFirst returns
        /// row 2.
        /// </summary>
        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORRTRASSISTENCIATECNICA C	
                              ORDER BY C.IDCONFIGURADORRTRASSISTENCIATECNICA LIMIT 1";
        }
    }
}
