/*
 * Loads and saves ConfiguradorCampoDemonstrativo rows, with one lookup by primary key and one for
 * the row with the lowest key, the latter also in an async form. Every lookup opens a new query
 * through Contexto.Util with the DAO's TransactionDB, lets a private Prepara method set the SQL
 * and parameters, and maps the first row returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoDAO : AbstractDAO<ConfiguradorCampoDemonstrativo>
    {

        /// <summary>
        /// Both arguments are optional and are passed as given to AbstractDAO, whose TransactionDB
        /// every query here is created with.
        /// </summary>
        public ConfiguradorCampoDemonstrativoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorCampoDemonstrativo ConfiguradorCampoDemonstrativo)
        {
            SaveChanges(ConfiguradorCampoDemonstrativo);
        }

        public ConfiguradorCampoDemonstrativo Get(long IDConfiguradorCampoDemonstrativo)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativo, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativo>();
            }
        }

        public ConfiguradorCampoDemonstrativo GetFirst()
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativo>();
            }
        }

        /// <summary>
        /// The await stays inside the using block, so the query object is disposed only once
        /// OpenFirstOrDefaultAsync has completed.
        /// </summary>
        public async Task<ConfiguradorCampoDemonstrativo> GetFirstAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativo>();
            }
        }

        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            // Names six columns instead of using GetStringPersistableAttributes, so Get reads only
            // these, while GetFirst reads whatever that method yields; a new column must be added
            // here for Get to load it.
            oSQL.SQL = $@"SELECT C.IDCONFIGURADORCAMPODEMONSTRATIVO,
                                 C.GERAPEDIDO,
                                 C.IDREGRAAPROVACAOCAMPODEMONSTRATIVO,
                                 C.IDREGRAAPROVACAOAVALIACAORESULTADOS,
                                 C.IDCONDICAOPAGAMENTOPADRAO,
                                 C.IDTABELADEPRECOPADRAO
                               FROM CONFIGURADORCAMPODEMONSTRATIVO C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
            // The key is bound as @IDCONFIGURADORCAMPODEMONSTRATIVO, so the ParamByName key has to
            // match the name in the WHERE clause.
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Rows come back in key order and LIMIT 1 keeps the first, so the result is the
            // configurator with the smallest IDCONFIGURADORCAMPODEMONSTRATIVO.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM CONFIGURADORCAMPODEMONSTRATIVO 
                              ORDER BY IDCONFIGURADORCAMPODEMONSTRATIVO LIMIT 1";
        }
    }
}
