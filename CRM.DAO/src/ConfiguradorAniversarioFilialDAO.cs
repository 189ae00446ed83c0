/*
 * Loads the branch rows attached to one birthday configurator, selected by that configurator's ID.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAniversarioFilialDAO : AbstractDAO<ConfiguradorAniversarioFilial>
    {
        public ConfiguradorAniversarioFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<List<ConfiguradorAniversarioFilial>> GetListPorConfiguradorAniversarioAsync(long IDConfiguradorAniversario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // SELECT * hands every table column to the mapper for
                // ConfiguradorAniversarioFilial, and the configurator ID is bound as a named
                // parameter instead of being spliced into the SQL text.
                oSQL.SQL = "SELECT * FROM CONFIGURADORANIVERSARIOFILIAL WHERE IDCONFIGURADORANIVERSARIO = @IDCONFIGURADORANIVERSARIO";
                oSQL.ParamByName["IDCONFIGURADORANIVERSARIO"] = IDConfiguradorAniversario;
                return await oSQL.OpenAsync<ConfiguradorAniversarioFilial>();
            }
        }
    }
}
