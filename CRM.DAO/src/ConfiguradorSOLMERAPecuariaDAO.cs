/*
 * Loads and saves ConfiguradorSOLMERAPecuaria rows from CONFIGURADORRTRPECUARIA.
 * GetByIDGrupoEmpresarial reuses a private query builder that takes the filter column as text, and
 * it returns the newest match by ID, or null.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorSOLMERAPecuariaDAO : AbstractDAO<ConfiguradorSOLMERAPecuaria>
    {
        public ConfiguradorSOLMERAPecuariaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        public void Salvar(ConfiguradorSOLMERAPecuaria ConfiguradorSOLMERAPecuaria)
        {
            SaveChanges(ConfiguradorSOLMERAPecuaria);
        }

        public ConfiguradorSOLMERAPecuaria GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column name is formatted into the SQL text, while the value is sent
                // separately as the @ID parameter.
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");
                return oSQL.OpenFirstOrDefault<ConfiguradorSOLMERAPecuaria>();

            }
        }

        /// <summary>
        /// When several rows match, ORDER BY IDCONFIGURADORRTRPECUARIA DESC LIMIT 1 keeps the one
        /// with the highest ID. By default the filter is on that same ID column.
        /// </summary>
        private void PreparaSQLGet(long ID, ISQLQuery oSQL, string campoWhere = "C.IDCONFIGURADORRTRPECUARIA")
        {
            oSQL.SQL = string.Format(@"SELECT {0}
                               FROM CONFIGURADORRTRPECUARIA C
                              WHERE {1} = @ID ORDER BY IDCONFIGURADORRTRPECUARIA DESC LIMIT 1", GetStringPersistableAttributes("C"), campoWhere);
            oSQL.ParamByName["ID"] = ID;
        }
    }
}
