/*
 * Loads and saves vacation rows of a work-schedule configurator. It can read either all rows for
 * one configurator or only those of one user within it. Both reads are async and run against the
 * TransactionDB given to the constructor, and saving goes straight to the base SaveChangesAsync.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorJornadaTrabalhoFeriasDAO : AbstractDAO<ConfiguradorJornadaTrabalhoFerias>
    {
        public ConfiguradorJornadaTrabalhoFeriasDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Filters on the configurator ID alone, so vacation rows for every user come back.
        /// </summary>
        public async Task<List<ConfiguradorJornadaTrabalhoFerias>> GetPorConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOFERIAS F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO";
                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoFerias>(false);
            }
        }

        /// <summary>
        /// Same filter as the previous query, plus IDUSUARIO; a row is returned only when both IDs
        /// match.
        /// </summary>
        public async Task<List<ConfiguradorJornadaTrabalhoFerias>> GetPorUsuarioEConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho, long iDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOFERIAS F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                oSQL.ParamByName["IDUSUARIO"] = iDUsuario;
                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoFerias>(false);
            }
        }

        /// <summary>
        /// Persists through the base SaveChangesAsync; nothing is checked or changed here first.
        /// </summary>
        public async Task SalvarAsync(ConfiguradorJornadaTrabalhoFerias configuradorJornadaTrabalhoUsuario)
        {
            await SaveChangesAsync(configuradorJornadaTrabalhoUsuario);
        }
    }
}
