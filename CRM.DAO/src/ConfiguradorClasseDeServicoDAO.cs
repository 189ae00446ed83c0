/*
 * Reads the service-class configuration of a business group. Both readers pick the group's row
 * with the highest IDCONFIGURADORCLASSEDESERVICO, so when a group has several rows, only the
 * highest-keyed one is returned.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorClasseDeServicoDAO : AbstractDAO<ConfiguradorClasseDeServico>
    {
        public ConfiguradorClasseDeServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// Obtem o config de classe de serviço por grupoempresarial.
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID do grupoempresarial</param>
        /// <returns>Um config de grupoempresarial</returns>
        public ConfiguradorClasseDeServico GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorClasseDeServico>();
            }
        }

		/// <summary>
		/// Runs the same query that PreparaSQLGet builds with campoWhere set to
		/// C.IDGRUPOEMPRESARIAL, written inline with a differently named parameter. A change to one
		/// query must be copied to the other to keep both methods returning the same row.
		/// </summary>
		public async Task<ConfiguradorClasseDeServico> GetByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORCLASSEDESERVICO C
                              WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                           ORDER BY IDCONFIGURADORCLASSEDESERVICO DESC LIMIT 1";
				oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
				return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorClasseDeServico>();
			}
		}

        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDConfiguradorClasseDeServico")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORCLASSEDESERVICO C
                              WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORCLASSEDESERVICO DESC LIMIT 1";
            oSQL.ParamByName["ID"] = ID;
        }
    }
}
