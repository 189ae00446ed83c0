/*
 * Reads and saves the CONFIGURADORJORNADATRABALHOUSUARIO rows that tie users to a work-schedule
 * configurator. Every read filters on the configurator ID and on the business group held in
 * Contexto.Instance. One read returns all rows for the configurator; the other narrows them to a
 * single IDUSUARIO. Saving goes through the inherited SaveChangesAsync.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorJornadaTrabalhoUsuarioDAO : AbstractDAO<ConfiguradorJornadaTrabalhoUsuario>
    {
        /// <summary>
        /// Optional TransactionDB and Controller are passed unchanged to AbstractDAO. Later queries
        /// open their SQL with that TransactionDB.
        /// </summary>
        public ConfiguradorJornadaTrabalhoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ConfiguradorJornadaTrabalhoUsuario>> GetPorConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Columns are listed with alias F to match the FROM clause. Only rows whose
                // configurator and business group both match are returned.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOUSUARIO F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";


                // Parameters are bound by name, so binding the group before the configurator ID
                // gives the same query as the reverse order used elsewhere.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;

                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoUsuario>();
            }
        }

        /// <summary>
        /// Adds IDUSUARIO to the two filters above. The result is still a list, so a user who has
        /// several rows for the same configurator gets all of them back.
        /// </summary>
        public async Task<List<ConfiguradorJornadaTrabalhoUsuario>> GetPorUsuarioEConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho, long iDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOUSUARIO F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND F.IDUSUARIO = @IDUSUARIO";


                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDUSUARIO"] = iDUsuario;

                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoUsuario>();
            }
        }

        /// <summary>
        /// Hands the entity to the inherited SaveChangesAsync and adds nothing of its own.
        /// </summary>
        public async Task SalvarAsync(ConfiguradorJornadaTrabalhoUsuario configuradorJornadaTrabalhoUsuario)
        {
            await SaveChangesAsync(configuradorJornadaTrabalhoUsuario);
        }
    }
}
