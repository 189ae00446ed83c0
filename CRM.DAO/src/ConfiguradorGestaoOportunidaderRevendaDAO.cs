/*
 * Reads ConfiguradorGestaoOportunidaderRevenda rows from the table
 * CONFIGURADORGESTAOOPORTUNIDADESREVENDA and saves them via the inherited SaveChanges. Each read
 * builds SQL on a new query object bound to TransactionDB and maps at most the first returned row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidaderRevendaDAO : AbstractDAO<ConfiguradorGestaoOportunidaderRevenda>
    {
        public ConfiguradorGestaoOportunidaderRevendaDAO(ITransactionDB transactionDB = null, DralaTraController controller = null) : base(transactionDB, controller) { }

        /// <summary>
        /// Filters by the key column, and ORDER BY DESC with LIMIT 1 caps the result at one row.
        /// When no row has that ID, the value is whatever OpenFirstOrDefault yields for no row.
        /// </summary>
        public ConfiguradorGestaoOportunidaderRevenda Get(long idConfiguradorGestaoOportunidaderRevenda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESREVENDA C
                              WHERE IDCONFIGURADORGESTAOOPORTUNIDADESREVENDA = @ID ORDER BY IDCONFIGURADORGESTAOOPORTUNIDADESREVENDA DESC LIMIT 1";
                oSQL.ParamByName["ID"] = idConfiguradorGestaoOportunidaderRevenda;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidaderRevenda>();
            }
        }


        /// <summary>
        /// There is no WHERE clause, so the first row the database returns is used. With several
        /// rows, no ORDER BY fixes which one that is.
        /// </summary>
        public ConfiguradorGestaoOportunidaderRevenda GetConfiguradorGestaoOportunidaderRevenda()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESREVENDA C ";

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidaderRevenda>();
            }
        }

        /// <summary>
        /// The SQL has no WHERE clause or ORDER BY, so the result is the first row of the table,
        /// chosen as in GetConfiguradorGestaoOportunidaderRevenda.
        /// </summary>
        public ConfiguradorGestaoOportunidaderRevenda GetConfiguradorGestaoOportunidaderRevendaPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("CGOR")}
                               FROM CONFIGURADORGESTAOOPORTUNIDADESREVENDA CGOR 
                               ";

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidaderRevenda>();
            }
        }

        public void Salvar(ConfiguradorGestaoOportunidaderRevenda configuradorGestaoOportunidaderRevenda)
        {
            SaveChanges(configuradorGestaoOportunidaderRevenda);
        }
    }
}
