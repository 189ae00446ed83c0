/*
 * Reads the recommendation configuration of a business group, keeping only its highest-ID row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorDeRecomendacaoDAO : AbstractDAO<ConfiguradorDeRecomendacao>
    {
        public ConfiguradorDeRecomendacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtem o config de recomendação por grupoempresarial.
        /// </summary>
        /// <param name="IDGrupoEmpresarial">ID do grupoempresarial</param>
        /// <returns>Um config de grupoempresarial</returns>
        public ConfiguradorDeRecomendacao GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Passing C.IDGRUPOEMPRESARIAL replaces the default key column, so the group ID is
                // bound to @ID. For example, group 3 with rows 10 and 14 returns row 14.
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorDeRecomendacao>();
            }
        }
        /// <summary>
        /// campoWhere enters the SQL text unbound, so callers should supply only column expressions
        /// written in code.
        /// </summary>
        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere= "C.IDCONFIGURADORRECOMENDACAO")
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORRECOMENDACAO C
                              WHERE {campoWhere} = @ID ORDER BY IDCONFIGURADORRECOMENDACAO DESC LIMIT 1";
            oSQL.ParamByName["ID"] = ID;
        }
    }
}
