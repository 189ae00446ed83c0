/*
 * Saves the per-culture email activity entries of a configuration and lists those of one parent,
 * mapping rows of CONFIGURADORRTRATIVIDADECULTURAEMAIL. The listing runs on a query opened on the
 * DAO's TransactionDB, and saving goes through SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAAtividadeCulturaEmailDAO : AbstractDAO<ConfiguradorSOLMERAAtividadeCulturaEmail>
    {
        public ConfiguradorSOLMERAAtividadeCulturaEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorSOLMERAAtividadeCulturaEmail ConfiguradorSOLMERAAtividadeCulturaEmail)
        {
            this.SaveChanges(ConfiguradorSOLMERAAtividadeCulturaEmail);
        }
        public List<ConfiguradorSOLMERAAtividadeCulturaEmail> GetListPorIDConfiguradorSOLMERA(long IDConfiguradorSOLMERA)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORRTRATIVIDADECULTURAEMAIL C	
                              WHERE C.IDCONFIGURADORRTR = @IDCONFIGURADORRTR";
                oSQL.ParamByName["IDCONFIGURADORRTR"] = IDConfiguradorSOLMERA;
                return oSQL.Open<ConfiguradorSOLMERAAtividadeCulturaEmail>();
            }
        }
    }
}
