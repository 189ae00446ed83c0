/*
 * Reads device and location-permission records from USUARIOPONTO. The two
 * GetListPermissaoDeLocalizacao variants limit results to users returned by SP_USUARIOHIERARQUIA
 * for Contexto.Instance.IDUsuario. For each such user they keep only the record with the latest
 * DATAHORA, optionally narrowed to given users and to active or inactive users.
 * GetListPorUsuarioEDataAsync returns one user's records inside a date range, newest first.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioPontoDAO : AbstractDAO<Usuarioponto>
    {
        public UsuarioPontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// A null or empty listUsuarios adds no user filter, so every user in the hierarchy is
        /// returned. Any situacaoUsuario other than ativo or inativo leaves U.ATIVO unfiltered.
        /// </summary>
        public List<Usuarioponto> GetListPermissaoDeLocalizacao(List<Usuario> listUsuarios, SituacaoUsuarioEnum situacaoUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var sWhereUsuarios = string.Empty;
                var sQueryHierarquia = string.Empty;

                if(listUsuarios != null && listUsuarios.Count > 0)
                {
                    var filtroIDUsuarios = listUsuarios.Select(u => u.IDUsuario);

                    // The numeric IDs are joined into a literal list; for example, users 5 and 9
                    // give AND UP.IDUSUARIO IN(5,9).
                    sWhereUsuarios = $"AND UP.IDUSUARIO IN({string.Join(",", filtroIDUsuarios)})";
                }
                

                if(situacaoUsuario == SituacaoUsuarioEnum.ativo)
                {
                    // Appended with += so it follows the user filter when both apply, and stands
                    // alone when listUsuarios is empty.
                    sWhereUsuarios += @" AND U.ATIVO  = 1 ";
                }
                else if(situacaoUsuario == SituacaoUsuarioEnum.inativo)
                {
                    sWhereUsuarios += @" AND U.ATIVO  = 0 ";
                }

                // The grouped subquery finds each user's maximum DATAHORA, and the join keeps the
                // row with that timestamp. If a user has two rows sharing the maximum timestamp,
                // both are returned. The hierarchy join drops any listed user who is outside the
                // logged-in user's hierarchy.
                oSQL.SQL = @"
                                SELECT 
	                                U.NOME AS NOMEUSUARIO,
	                                U.IDUSUARIO,
	                                UP.IDUSUARIOPONTO,
	                                UP.MODELO,
	                                UP.PLATAFORMA,
	                                UP.VERSAOSO,
	                                UP.VERSAO,
	                                UP.PERMITIRLOCALIZACAOOTEMPOTODO,
	                                UP.DATAHORA,
	                                UP.STATUSGPS
                                FROM
	                                USUARIOPONTO UP
	                                INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
									INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
	                                INNER JOIN (
		                                SELECT
			                                IDUSUARIO,
			                                MAX(DATAHORA) AS MAX_DATAHORA
		                                FROM
			                                USUARIOPONTO
		                                GROUP BY
			                                IDUSUARIO
	                                ) ULTIMO_USUARIO ON UP.IDUSUARIO = ULTIMO_USUARIO.IDUSUARIO AND UP.DATAHORA = ULTIMO_USUARIO.MAX_DATAHORA
									WHERE 1 = 1 " + sWhereUsuarios + " " + sQueryHierarquia + @"
                                ORDER BY
	                                U.NOME;
                                ";

                // The hierarchy procedure always takes the logged-in user, never a user from
                // listUsuarios.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<Usuarioponto>();
            }
        }

        /// <summary>
        /// Filters like GetListPermissaoDeLocalizacao, returning the latest record per user within the
        /// hierarchy of the logged-in user. PERMITIRLOCALIZACAOOTEMPOTODO comes back as text: 0 gives 'NÃO', and any other
        /// value, including null, gives 'SIM'.
        /// </summary>
        public async Task<List<Usuarioponto>> GetListPermissaoDeLocalizacaoAsync(List<Usuario> listUsuarios, SituacaoUsuarioEnum situacaoUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var sWhereUsuarios = string.Empty;

                // Builds the same user and ATIVO filters as the synchronous variant, with the same
                // empty-list and other-situation behavior.
                if(listUsuarios != null && listUsuarios.Count > 0)
                {
                    sWhereUsuarios = $"AND UP.IDUSUARIO IN({string.Join(",", listUsuarios.Select(u => u.IDUsuario))})";
                }

                if(situacaoUsuario == SituacaoUsuarioEnum.ativo)
                {
                    sWhereUsuarios += @" AND U.ATIVO  = 1 ";
                }
                else if(situacaoUsuario == SituacaoUsuarioEnum.inativo)
                {
                    sWhereUsuarios += @" AND U.ATIVO  = 0 ";
                }

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                oSQL.SQL = @"SELECT 
	                                U.NOME AS NOMEUSUARIO,
	                                U.IDUSUARIO,
	                                UP.IDUSUARIOPONTO,
	                                UP.MODELO,
	                                UP.PLATAFORMA,
	                                UP.VERSAOSO,
	                                UP.VERSAO,
	                                CASE WHEN UP.PERMITIRLOCALIZACAOOTEMPOTODO = 0 THEN 'NÃO' ELSE 'SIM' END AS PERMITIRLOCALIZACAOOTEMPOTODO,
	                                UP.DATAHORA,
	                                UP.STATUSGPS
                                FROM
	                                USUARIOPONTO UP
	                                INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
	                                INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
	                                INNER JOIN (
		                                SELECT
			                                IDUSUARIO,
			                                MAX(DATAHORA) AS MAX_DATAHORA
		                                FROM
			                                USUARIOPONTO
		                                GROUP BY
			                                IDUSUARIO
	                                ) ULTIMO_USUARIO ON UP.IDUSUARIO = ULTIMO_USUARIO.IDUSUARIO AND UP.DATAHORA = ULTIMO_USUARIO.MAX_DATAHORA
                                WHERE 1 = 1 " + sWhereUsuarios + @"
                                ORDER BY
	                                U.NOME;";


                return await oSQL.OpenAsync<Usuarioponto>();
            }
        }

        /// <summary>
        /// BETWEEN makes both dataInicio and dataFim inclusive bounds, and the rows come back
        /// sorted by DATAHORA newest first.
        /// </summary>
        public async Task<List<Usuarioponto>> GetListPorUsuarioEDataAsync(long iDUsuario, System.DateTime dataInicio, System.DateTime dataFim)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPONTO UP
                              WHERE UP.IDUSUARIO = @IDUSUARIO
                              AND UP.DATAHORA BETWEEN @DATAINICIO AND @DATAFIM
                              ORDER BY DATAHORA DESC";

                oSQL.ParamByName["IDUSUARIO"] = iDUsuario;
				oSQL.ParamByName["DATAINICIO"] = dataInicio;
				oSQL.ParamByName["DATAFIM"] = dataFim;

				return await oSQL.OpenAsync<Usuarioponto>();
            }
        }
    }
}
