/*
 * Reads and writes ConfigCalculoRebanho rows through the AbstractDAO base, using the transaction
 * given at construction. The lookup by business group fills a parameterized query through
 * PreparaSQLGet, which keeps only the row with the highest IDCONFIGCALCULOREBANHO. The list query
 * takes its group from Contexto.Instance instead of a parameter. Get by ID, save and delete hand
 * off to the base class's generic methods.
 */
namespace CRM.DAO.dao
{
    public class ConfigCalculoRebanhoDAO : AbstractDAO<Entidades.entidades.ConfigCalculoRebanho>
    {
        public ConfigCalculoRebanhoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public Entidades.entidades.ConfigCalculoRebanho GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Passing the column name lets one query text serve lookups by group; without it,
                // PreparaSQLGet filters by the configuration's own ID.
                PreparaSQLGet(IDGrupoEmpresarial, oSQL, "C.IDGRUPOEMPRESARIAL");

                return oSQL.OpenFirstOrDefault<Entidades.entidades.ConfigCalculoRebanho>();
            }
        }

        /// <summary>
        /// campoWhere goes straight into the SQL text, so it must be a column name fixed in code;
        /// only ID is bound as a parameter.
        /// </summary>
        private void PreparaSQLGet(long ID, CRM.DAO.interfaces.ISQLQuery oSQL, string campoWhere = "C.IDCONFIGCALCULOREBANHO")
        {
            // When several configurations match, ORDER BY ... DESC LIMIT 1 keeps the newest ID:
            // with rows 3 and 7 for one group, only 7 comes back.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGCALCULOREBANHO C
                              WHERE {campoWhere} = @ID ORDER BY IDCONFIGCALCULOREBANHO DESC LIMIT 1";

            oSQL.ParamByName["ID"] = ID;
        }

        public System.Collections.Generic.List<Entidades.entidades.ConfigCalculoRebanho> GetListByGrupoEmpresarial()
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The null alias leaves columns unqualified, matching the FROM clause, which has
                // no alias.
                query.SQL = $@"SELECT
	                        {GetStringPersistableAttributes((string)null)}
                             FROM CONFIGCALCULOREBANHO WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                             ORDER BY IDCONFIGCALCULOREBANHO DESC";

                // The group comes from the shared context, so callers cannot ask for another
                // group's list.
                query.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return query.Open<Entidades.entidades.ConfigCalculoRebanho>();
            }
        }

        /// <summary>
        /// Retorna uma entidade do tipo ConfigCalculoRebanho, considerando o parâmetro informado.
        /// </summary>
        public Entidades.entidades.ConfigCalculoRebanho GetConfigCalculoRebanho(long IdConfigCalculoRebanho)
        {
            return GetGeneric(IdConfigCalculoRebanho);
        }

        /// <summary>
        /// Salva uma entidade do tipo ConfigCalculoRebanho.
        /// </summary>
        public void Salvar(Entidades.entidades.ConfigCalculoRebanho _ConfiguradorCalculoRebanho)
        {
            SaveChanges(_ConfiguradorCalculoRebanho);
        }

        /// <summary>
        /// Salva de forma assíncrona uma entidade do tipo ConfigCalculoRebanho.
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(Entidades.entidades.ConfigCalculoRebanho _ConfiguradorCalculoRebanho)
        {
            await SaveChangesAsync(_ConfiguradorCalculoRebanho);
        }

        /// <summary>
        /// Exclui uma Entidade do tipo ConfigCalculoRebanho, considerando o parâmetro informado.
        /// </summary>
        public void Excluir(long _IdConfiguradorCalculoRebanho)
        {
            Remove(_IdConfiguradorCalculoRebanho);
        }
    }
}
