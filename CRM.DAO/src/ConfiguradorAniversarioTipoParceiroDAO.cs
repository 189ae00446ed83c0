/*
 * Loads the partner-type rows attached to one birthday configurator, following the same pattern as
 * the branch DAO but reading a different table.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAniversarioTipoParceiroDAO : AbstractDAO<ConfiguradorAniversarioTipoParceiro>
    {
        public ConfiguradorAniversarioTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<List<ConfiguradorAniversarioTipoParceiro>> GetListPorConfiguradorAniversarioAsync(long IDConfiguradorAniversario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // All columns are read with SELECT * and the configurator ID travels as the
                // IDCONFIGURADORANIVERSARIO parameter; the query object is disposed once the
                // awaited read completes.
                oSQL.SQL = "SELECT * FROM CONFIGURADORANIVERSARIOTIPOPARCEIRO WHERE IDCONFIGURADORANIVERSARIO = @IDCONFIGURADORANIVERSARIO";
                oSQL.ParamByName["IDCONFIGURADORANIVERSARIO"] = IDConfiguradorAniversario;
                return await oSQL.OpenAsync<ConfiguradorAniversarioTipoParceiro>();
            }
        }
    }
}
