/*
 * Reads and saves the CONFIGURADORJORNADATRABALHOMOVEL rows linked to one work-schedule
 * configurator. Both reads build a SELECT over that table, bind the configurator ID and the
 * business group taken from Contexto.Instance, and map the rows with OpenAsync. The second read
 * also filters on IDPERFILACESSOMOVEL. Writes go through the inherited SaveChangesAsync.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorJornadaTrabalhoMovelDAO : AbstractDAO<ConfiguradorJornadaTrabalhoMovel>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO. Every query in this
        /// class is opened with this TransactionDB through SQLQueryNewInstance.
        /// </summary>
        public ConfiguradorJornadaTrabalhoMovelDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ConfiguradorJornadaTrabalhoMovel>> GetPorConfiguradorJornadaTrabalhoAsync(long iDConfiguradorJornadaTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // GetStringPersistableAttributes("F") builds the column list with the same alias F
                // that the FROM clause uses. The group condition stops a matching configurator ID
                // from returning rows that belong to another business group.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOMOVEL F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";


                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                // The group comes from the shared Contexto.Instance rather than from a parameter,
                // so that context must be set before this method is called.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoMovel>();
            }
        }

        public async Task<List<ConfiguradorJornadaTrabalhoMovel>> GetPorConfiguradorJornadaTrabalhoEPerfilAcessoAsync(long iDConfiguradorJornadaTrabalho, long idPerfilAcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("F") + @"
                                FROM CONFIGURADORJORNADATRABALHOMOVEL F
                                WHERE F.IDCONFIGURADORJORNADATRABALHO = @IDCONFIGURADORJORNADATRABALHO
                                AND F.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND F.IDPERFILACESSOMOVEL = @IDPERFILACESSO
";

                oSQL.ParamByName["IDCONFIGURADORJORNADATRABALHO"] = iDConfiguradorJornadaTrabalho;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDPERFILACESSO"] = idPerfilAcesso;

                return await oSQL.OpenAsync<ConfiguradorJornadaTrabalhoMovel>();
            }
        }

        /// <summary>
        /// Passes the entity straight to the inherited SaveChangesAsync, with no checks or field
        /// changes here.
        /// </summary>
        public async Task SalvarAsync(ConfiguradorJornadaTrabalhoMovel configuradorJornadaTrabalhoMovel)
        {
            await SaveChangesAsync(configuradorJornadaTrabalhoMovel);
        }
    }
}
