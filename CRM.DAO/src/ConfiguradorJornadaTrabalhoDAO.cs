/*
 * Reads and saves the work-schedule configurator, which the read treats as a single record.
 */
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorJornadaTrabalhoDAO : AbstractDAO<ConfiguradorJornadaTrabalho>
    {
        public ConfiguradorJornadaTrabalhoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The query has no WHERE clause and takes the first row of CONFIGURADORJORNADATRABALHO, or
        /// the default when the table is empty. If several rows exist, which one is returned is
        /// left to the database.
        /// </summary>
        public async Task<ConfiguradorJornadaTrabalho> GetAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHO F";
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorJornadaTrabalho>(false);
            }
        }

        public async Task SalvarAsync(ConfiguradorJornadaTrabalho configuradorJornadaTrabalho)
        {
            await SaveChangesAsync(configuradorJornadaTrabalho);
        }
    }
}
