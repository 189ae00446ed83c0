/*
 * Looks up a user's report logo configuration, with sync and async entry points sharing one query
 * builder. The SQL resolves one business group for the user, then reads that group's logo row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguracoesLogoDAO : AbstractDAO<ConfiguracoesLogo>
    {
        public ConfiguracoesLogoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<ConfiguracoesLogo> GetLogoPorUsuarioAsync(long IdUsuario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSqlConfiguracoes(IdUsuario, oSQL);
                // The SQL already ends in LIMIT 1, so FirstOrDefault only turns a zero- or one-row
                // list into a single value, or the default when empty.
                return (await oSQL.OpenAsync<ConfiguracoesLogo>()).FirstOrDefault();
            }
        }

        public ConfiguracoesLogo GetLogoPorUsuario(long IdUsuario)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSqlConfiguracoes(IdUsuario, oSQL);
                return (oSQL.Open<ConfiguracoesLogo>()).FirstOrDefault();
            }
        }

        private void PrepareSqlConfiguracoes(long IdUsuario, ISQLQuery oSQL)
        {
            // The CTE walks from USUARIOEMPRESA to EMPRESA by IDPARCEIRO and on to
            // GRUPOEMPRESARIAL, keeping only the group with the lowest DESCRICAO. For example, a
            // user in groups Alfa and Beta is matched only against Alfa, so if Alfa lacks a
            // PARAM_LOGOMARCA_RELATORIO row, nothing comes back even when Beta has one. Only the
            // ID, NOME and LOGO columns are selected.
            oSQL.SQL = @"WITH GRUPOUSUARIO AS(SELECT DISTINCT GE.IDGRUPOEMPRESARIAL,
												 GE.DESCRICAO
                                                 FROM GRUPOEMPRESARIAL GE
                                                INNER JOIN EMPRESA E USING(IDGRUPOEMPRESARIAL)
                                                INNER JOIN USUARIOEMPRESA UE USING(IDPARCEIRO)
                                                WHERE UE.IDUSUARIO = @IDUSUARIO
                                                ORDER BY GE.DESCRICAO ASC LIMIT 1)
                                                
                                                
                                                SELECT IDCONFIGURACOES_LOGO,
                                        			NOME,
                                        			LOGO
                           					  	FROM CONFIGURACOES_LOGO
                             WHERE IDGRUPOEMPRESARIAL IN (SELECT IDGRUPOEMPRESARIAL FROM GRUPOUSUARIO) AND NOME = 'PARAM_LOGOMARCA_RELATORIO' LIMIT 1";
            oSQL.ParamByName["IDUSUARIO"] = IdUsuario;
        }
    }
}
