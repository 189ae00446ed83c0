/*
 * Saves email-activity entries and lists those that belong to one technical-assistance
 * configuration, mapping rows of CONFIGURADORRTRASSISTENCIATECNICAATIVIDADESEMAIL. Reads run on a
 * query opened on the DAO's TransactionDB, and saving goes through the base class's SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmailDAO : AbstractDAO<ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail>
    {
        public ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail)
        {
            this.SaveChanges(ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail);
        }
        /// <summary>
        /// Filters on the parent key IDCONFIGURADORRTRASSISTENCIATECNICA and returns every matching
        /// row, unordered. It selects no business-group column, so results depend only on the
        /// parent ID.
        /// </summary>
        public List<ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail> GetAtividadesPorIDConfiguradorSOLMERA(long IDConfiguradorSOLMERAAssistenciaTecnica)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORRTRASSISTENCIATECNICAATIVIDADESEMAIL C	
                              WHERE C.IDCONFIGURADORRTRASSISTENCIATECNICA = @IDCONFIGURADORRTRASSISTENCIATECNICA";
                oSQL.ParamByName["IDCONFIGURADORRTRASSISTENCIATECNICA"] = IDConfiguradorSOLMERAAssistenciaTecnica;
                return oSQL.Open<ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail>();
            }
        }
    }
}
