/*
 * Fetches the birthday configurator record by reading a single row from its table asynchronously.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAniversarioDAO : AbstractDAO<ConfiguradorAniversario>
    {
        public ConfiguradorAniversarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<ConfiguradorAniversario> GetFirstAsync()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // LIMIT 1 comes with no ORDER BY, so if the table held several rows, the SQL
                // leaves open which one is returned.
                oSQL.SQL = "SELECT * FROM CONFIGURADORANIVERSARIO LIMIT 1";
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAniversario>();
            }
        }
    }
}
