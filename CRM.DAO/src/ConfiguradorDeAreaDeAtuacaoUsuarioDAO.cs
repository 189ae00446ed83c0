/*
 * Reads the user area-of-activity configuration of a business group through one private query
 * builder.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorDeAreaDeAtuacaoUsuarioDAO : AbstractDAO<ConfiguradorDeAreaDeAtuacaoUsuario>
    {
        public ConfiguradorDeAreaDeAtuacaoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtem o config área de atuação por grupoempresarial.
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID do grupoempresarial</param>
        /// <returns>Um config de grupoempresarial</returns>
        public ConfiguradorDeAreaDeAtuacaoUsuario GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            // Replaces the default key column with C.IDGRUPOEMPRESARIAL, so @ID carries the group
            // ID rather than a configuration ID.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorDeAreaDeAtuacaoUsuario>();
            }
        }
        /// <summary>
        /// DESC with LIMIT 1 returns only the row with the highest
        /// IDCONFIGURADORDEAREADEATUACAOUSUARIO among the matches. campoWhere is raw SQL text, so
        /// only fixed column names belong there.
        /// </summary>
        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere= "C.IDCONFIGURADORDEAREADEATUACAOUSUARIO")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                          FROM CONFIGURADORDEAREADEATUACAOUSUARIO C
                          WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORDEAREADEATUACAOUSUARIO DESC LIMIT 1";
            oSQL.ParamByName["ID"] = ID;
        }
    }
}
