/*
 * Loads and saves general-settings rows of a work-schedule configurator, limited on reading to the
 * business group of the current context.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorJornadaTrabalhoGeralDAO : AbstractDAO<ConfiguradorJornadaTrabalhoGeral>
    {
        public ConfiguradorJornadaTrabalhoGeralDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Besides the configurator ID, rows must belong to Contexto.Instance.IDGrupoEmpresarial,
        /// read when the query is built. The same call can therefore return different rows when run
        /// under another context.
        /// </summary>
        public async Task<List<ConfiguradorJornadaTrabalhoGeral>> GetPorConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOGERAL F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoGeral>(false);
            }
        }

        /// <summary>
        /// Saving goes to the base SaveChangesAsync; this method does not set the business group on
        /// the entity.
        /// </summary>
        public async Task SalvarAsync(ConfiguradorJornadaTrabalhoGeral configuradorJornadaTrabalhoGeral)
        {
            await SaveChangesAsync(configuradorJornadaTrabalhoGeral);
        }
    }
}
