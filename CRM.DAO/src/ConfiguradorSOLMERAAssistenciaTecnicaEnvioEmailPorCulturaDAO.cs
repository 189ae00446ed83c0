/*
 * Saves, deletes and lists the per-culture email entries of one technical-assistance
 * configuration, kept in CONFIGURADORRTRASSISTENCIATECNICAENVIOEMAILPORCULTURA. Save and delete go
 * through the base class's SaveChanges and Remove. The listing opens a query on the DAO's
 * TransactionDB and maps all rows with the given parent key.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCulturaDAO : AbstractDAO<ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura>
    {
        public ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura)
        {
            this.SaveChanges(ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura);
        }
        /// <summary>
        /// Deletes by the entry's own key through the base class's Remove, not by the parent key
        /// that the listing uses.
        /// </summary>
        public void Excluir(long ID)
        {
            this.Remove(ID);
        }
        /// <summary>
        /// Returns every entry whose IDCONFIGURADORRTRASSISTENCIATECNICA equals the argument, in
        /// database order. No business-group filter is applied.
        /// </summary>
        public List<ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura> GetListaPorIDConfiguradorSOLMERA(long IDConfiguradorSOLMERAAssistenciaTecnica)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes("C") + $@"
                               FROM CONFIGURADORRTRASSISTENCIATECNICAENVIOEMAILPORCULTURA C	
                              WHERE C.IDCONFIGURADORRTRASSISTENCIATECNICA = @IDCONFIGURADORRTRASSISTENCIATECNICA";
                oSQL.ParamByName["IDCONFIGURADORRTRASSISTENCIATECNICA"] = IDConfiguradorSOLMERAAssistenciaTecnica;
                return oSQL.Open<ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura>();
            }
        }
    }
}
