/*
 * Reads CONFIGURADORLEADADICIONAIS rows, either as a list for one lead configurator or one at a
 * time by ID. The list query is built here, while the single-row reads delegate to the inherited
 * GetGeneric and GetGenericAsync. None of these reads filters by business group.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorLeadAdicionaisDAO : AbstractDAO<ConfiguradorLeadAdicionais>
    {
        public ConfiguradorLeadAdicionaisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller){}

        public List<ConfiguradorLeadAdicionais> GetListByIDConfiguradorLead(long IDConfiguradorLead, bool ApenasVisiveis = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // When ApenasVisiveis is true, " AND EXIBIR = 1" is appended after the @ID
                // condition. For example, with true the WHERE clause becomes "IDCONFIGURADORLEAD =
                // @ID AND EXIBIR = 1"; with false only the ID filter remains.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORLEADADICIONAIS C
                              WHERE IDCONFIGURADORLEAD = @ID " + (ApenasVisiveis ? " AND EXIBIR = 1" : string.Empty);

                oSQL.ParamByName["ID"] = IDConfiguradorLead;

                // This is a synchronous read, unlike the async methods of the sibling DAOs.
                return oSQL.Open<ConfiguradorLeadAdicionais>();
            }
        }

        /// <summary>
        /// Sync and async single-row lookups both delegate to the base class generic read by
        /// primary key.
        /// </summary>
        public ConfiguradorLeadAdicionais GetConfiguradorLeadAdicional(long IDConfiguradorLeadAdicional)
        {
            return GetGeneric(IDConfiguradorLeadAdicional);
        }

        public async Task<ConfiguradorLeadAdicionais> GetConfiguradorLeadAdicionalAsync(long IDConfiguradorLeadAdicional)
        {
            return await GetGenericAsync(IDConfiguradorLeadAdicional);
        }
    }
}
