/*
 * Reads and writes rows of the CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS table for the
 * entity of the same name. Each public lookup creates a new query object from Contexto.Util with
 * the DAO's TransactionDB. It hands that object to a private Prepara method that sets the SQL text
 * and named parameters, then opens it and maps rows to the entity before the using block disposes
 * it. Lookups exist by primary key, by IDCAMPOOBRIGATORIO, by IDCONFIGURADORCAMPODEMONSTRATIVO and
 * for the lowest key, while saving and removing go straight to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO : AbstractDAO<ConfiguradorCampoDemonstrativoCamposObrigatorios>
    {

        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; the TransactionDB held
        /// there is the one every query below is created with.
        /// </summary>
        public ConfiguradorCampoDemonstrativoCamposObrigatoriosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorCampoDemonstrativoCamposObrigatorios ConfiguradorCampoDemonstrativoCamposObrigatorios)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoCamposObrigatorios);
        }

        /// <summary>
        /// Filters on the primary key and maps the row through OpenFirstOrDefault.
        /// </summary>
        public ConfiguradorCampoDemonstrativoCamposObrigatorios Get(long IDConfiguradorCampoDemonstrativoCamposObrigatorios)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoCamposObrigatorios, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        /// <summary>
        /// Returns a single entity even when several rows share the same IDCAMPOOBRIGATORIO,
        /// because only OpenFirstOrDefault is used; the SQL has no ORDER BY, so which of them comes
        /// first is up to the database.
        /// </summary>
        public ConfiguradorCampoDemonstrativoCamposObrigatorios GetByIDCampoObrigatorio(long IDCampoObrigatorio)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDCampoObrigatorio(IDCampoObrigatorio, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        /// <summary>
        /// Returns every row linked to the given configurator through Open, in whatever order the
        /// database yields them.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoCamposObrigatorios> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, SQLQuery);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        /// <summary>
        /// Uses the same SQL as the synchronous list method; the await sits inside the using block,
        /// so the query is disposed only after OpenAsync has finished.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoCamposObrigatorios>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        public ConfiguradorCampoDemonstrativoCamposObrigatorios GetFirst()
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        /// <summary>
        /// Same query as GetFirst; awaiting inside the using keeps the query object alive until the
        /// read completes.
        /// </summary>
        public async Task<ConfiguradorCampoDemonstrativoCamposObrigatorios> GetFirstAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoCamposObrigatorios>();
            }
        }

        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoCamposObrigatorios, ISQLQuery oSQL)
        {
            // The key reaches the database as the named parameter
            // @IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS and is not spliced into the
            // text; the ParamByName key set below must match that name.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS = @IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS";
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS"] = IDConfiguradorCampoDemonstrativoCamposObrigatorios;
        }

        private void PreparaSQLGetByIDCampoObrigatorio(long IDCampoObrigatorio, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS C	
                              WHERE C.IDCAMPOOBRIGATORIO = @IDCAMPOOBRIGATORIO";
            oSQL.ParamByName["IDCAMPOOBRIGATORIO"] = IDCampoObrigatorio;
        }

        private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            // Calls GetStringPersistableAttributes with "C", the same alias the FROM clause gives
            // the table, while the lookups by key call it with no argument.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                              FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // ORDER BY the key with LIMIT 1 yields the row with the smallest
            // IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS; no parameter is set, so this
            // assignment alone prepares the query.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS 
                              ORDER BY IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS LIMIT 1";
        }

        /// <summary>
        /// Deletion by key is left wholly to the base Remove, with no lookup done here first.
        /// </summary>
        public void Remover(long IDConfiguradorCampoDemonstrativoCamposObrigatorios)
        {
            Remove(IDConfiguradorCampoDemonstrativoCamposObrigatorios);
        }
    }
}
