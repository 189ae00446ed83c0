/*
 * Reads and saves workday configuration history records, with transaction handling and persistence
 * inherited from the generic base DAO. The lookup builds its column list from the entity's
 * persistable attributes and filters by configurator and by the context's business group, while
 * saving passes the entity straight to the base class.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for workday configuration history.
    /// </summary>
    public class ConfiguradorJornadaTrabalhoHistoricoDAO : AbstractDAO<ConfiguradorJornadaTrabalhoHistorico>
    {
        public ConfiguradorJornadaTrabalhoHistoricoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Results are limited to the business group of the current context, taken from
        /// Contexto.Instance; an empty list is returned when nothing matches.
        /// </summary>
        public async Task<List<ConfiguradorJornadaTrabalhoHistorico>> GetPorConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho)
        {
            // Awaiting inside the using block keeps the query object alive until the rows are
            // read, and it is disposed afterwards.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias passed to GetStringPersistableAttributes must match the table alias F,
                // or the generated column references will not resolve.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOHISTORICO F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                // Both filter values are bound as named parameters instead of being concatenated
                // into the SQL text.
                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoHistorico>(false);
            }
        }

        public async Task SalvarAsync(ConfiguradorJornadaTrabalhoHistorico configuradorJornadaTrabalhoHistorico)
        {
            await SaveChangesAsync(configuradorJornadaTrabalhoHistorico);
        }
    }
}
