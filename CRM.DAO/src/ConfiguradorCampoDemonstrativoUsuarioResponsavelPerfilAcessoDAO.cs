/*
 * Loads the rows that link a ConfiguradorCampoDemonstrativo to responsible-user access profiles,
 * optionally narrowed to one IDPerfilAcessoWeb. The sync and async readers share one private
 * builder, so both always run the same SQL and differ only in how rows are fetched.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcessoDAO : AbstractDAO<ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso>
    {
        public ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) 
            : base(TransactionDB, Controller)
        {
        }

        public List<ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo, long? IDPerfilAcessoWeb = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, oSQL, IDPerfilAcessoWeb);
                return oSQL.Open<ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso>();
            }
        }

		public async Task<List<ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo, long? IDPerfilAcessoWeb = null)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, oSQL, IDPerfilAcessoWeb);
				return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso>();
			}
		}

		/// <summary>
		/// Builds the WHERE text in two parts: the configurador filter is always present, and the
		/// profile filter is appended only when a value is passed.
		/// </summary>
		private void PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL, long? IDPerfilAcessoWeb = null)
		{
            string where = string.Empty;
            // With IDPerfilAcessoWeb = 5, the clause gains AND C.IDPERFILACESSOWEB =
            // @IDPERFILACESSOWEB bound to 5. With null, where stays empty and every profile for
            // the configurador is returned. Only fixed text enters the string; the value always
            // goes through a parameter.
            if (IDPerfilAcessoWeb.HasValue)
            {
                where = " AND C.IDPERFILACESSOWEB = @IDPERFILACESSOWEB";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWeb;
            }
			oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("C")}
                             FROM
                                 CONFIGURADORCAMPODEMONSTRATIVOUSUARIORESPONSAVELPERFILACESSO C
                             WHERE
                                 C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO
                                 {where}";
			oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
		}
	}
}
