/*
 * Reads and writes ConfiguradorCampoDemonstrativoPacoteInsumos rows: by primary key, by
 * configurator, by web access profile, the lowest key, or the whole table. Each public lookup
 * creates a new query with the DAO's TransactionDB, passes it to a private Prepara method that
 * sets SQL and named parameters, then opens it inside a using block. One list lookup takes an
 * optional IDPerfilAcessoWeb that narrows the configurator filter only when supplied. Saving and
 * removal go to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoPacoteInsumosDAO : AbstractDAO<ConfiguradorCampoDemonstrativoPacoteInsumos>
    {

        /// <summary>
        /// Both arguments are optional and go to AbstractDAO; the TransactionDB kept there is used
        /// for every query this class opens.
        /// </summary>
        public ConfiguradorCampoDemonstrativoPacoteInsumosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorCampoDemonstrativoPacoteInsumos ConfiguradorCampoDemonstrativoPacoteInsumos)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoPacoteInsumos);
        }

        /// <summary>
        /// Looks up one row by primary key and maps it through OpenFirstOrDefault.
        /// </summary>
        public ConfiguradorCampoDemonstrativoPacoteInsumos Get(long IDConfiguradorCampoDemonstrativoPacoteInsumos)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoPacoteInsumos, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// Filters on the configurator only, without the optional profile filter that
        /// GetListByIDConfiguradorCampoDemonstrativo offers.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoPacoteInsumos> GetListporConfigurador(long IDConfiguradorCampoDemonstrativo)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, SQLQuery);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// LIMIT 1 over the key order gives the row with the smallest
        /// IDConfiguradorCampoDemonstrativoPacoteInsumos.
        /// </summary>
        public ConfiguradorCampoDemonstrativoPacoteInsumos GetFirst()
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        public async Task<ConfiguradorCampoDemonstrativoPacoteInsumos> GetFirstAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetFirst(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// Has no filter, so every row of the table is mapped.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoPacoteInsumos> GetList()
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(SQLQuery);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        public async Task<List<ConfiguradorCampoDemonstrativoPacoteInsumos>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// Passing null for IDPerfilAcessoWeb gives the same rows as filtering by configurator
        /// alone; awaiting inside the using keeps the query object alive until OpenAsync finishes.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoPacoteInsumos>> GetListByIDConfiguradorCampoDemonstrativoAsync(long IDConfiguradorCampoDemonstrativo, long? IDPerfilAcessoWeb = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, oSQL, IDPerfilAcessoWeb);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// Synchronous twin of the async method above, built by the same Prepare method so both
        /// forms run the same SQL.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoPacoteInsumos> GetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo, long? IDPerfilAcessoWeb = null)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(IDConfiguradorCampoDemonstrativo, SQLQuery, IDPerfilAcessoWeb);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        /// <summary>
        /// Builds the WHERE clause in two parts: the configurator filter is always present, and the
        /// profile filter is added only when a value is given. For example, (5, null) filters on
        /// configurator 5 alone, while (5, 3) also requires IDPERFILACESSOWEB to equal 3.
        /// </summary>
        private void PrepareSQLGetListByIDConfiguradorCampoDemonstrativo(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL, long? IDPerfilAcessoWeb = null)
        {
            // The empty default means the interpolation below adds nothing when no profile is
            // given.
            string whereClausePerfilAcessoWeb = string.Empty;
            // Both the extra clause and its parameter are set only in this branch, so
            // @IDPERFILACESSOWEB never appears in the SQL without a value bound to it.
            if (IDPerfilAcessoWeb.HasValue)
            {
                whereClausePerfilAcessoWeb = " AND C.IDPERFILACESSOWEB = @IDPERFILACESSOWEB";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWeb;
            }
            // Only the fixed clause text is interpolated here; the IDs themselves travel as named
            // parameters.
            oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("C")}
                             FROM ConfiguradorCampoDemonstrativoPacoteInsumos C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO
                                {whereClausePerfilAcessoWeb}";
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoPacoteInsumos, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM ConfiguradorCampoDemonstrativoPacoteInsumos C	
                              WHERE C.IDConfiguradorCampoDemonstrativoPacoteInsumos = @IDConfiguradorCampoDemonstrativoPacoteInsumos";
            oSQL.ParamByName["IDConfiguradorCampoDemonstrativoPacoteInsumos"] = IDConfiguradorCampoDemonstrativoPacoteInsumos;
        }

        private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoPacoteInsumos C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM ConfiguradorCampoDemonstrativoPacoteInsumos 
                              ORDER BY IDConfiguradorCampoDemonstrativoPacoteInsumos LIMIT 1";
        }

        /// <summary>
        /// Removal by key is handed to the base Remove as is.
        /// </summary>
        public void Remover(long ID)
        {
            Remove(ID);
        }

        private void PreparaSQLGetList(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoPacoteInsumos C";
        }

        /// <summary>
        /// Despite the List in its name this returns one entity, the first row for the profile;
        /// with no ORDER BY, which row that is when several match is up to the database.
        /// </summary>
        public ConfiguradorCampoDemonstrativoPacoteInsumos GetListPorIDPerfilAcesso(long IDPerfilAcessoWEB)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorIDPerfilAcesso(IDPerfilAcessoWEB, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }
        /// <summary>
        /// Async form sharing PreparaSQLGetListPorIDPerfilAcesso, with the await kept inside the
        /// using block.
        /// </summary>
        public async Task<ConfiguradorCampoDemonstrativoPacoteInsumos> GetListPorIDPerfilAcessoAsync(long IDPerfilAcessoWEB)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorIDPerfilAcesso(IDPerfilAcessoWEB, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoPacoteInsumos>();
            }
        }

        private void PreparaSQLGetListPorIDPerfilAcesso(long IDPerfilAcessoWEB, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoPacoteInsumos C	
                              WHERE C.IDPERFILACESSOWEB = @IDPERFILACESSOWEB";
            // The argument is already a long, so Convert.ToInt64 returns it unchanged before it is
            // bound as @IDPERFILACESSOWEB.
            oSQL.ParamByName["IDPERFILACESSOWEB"] = Convert.ToInt64(IDPerfilAcessoWEB);
        }
    }
}
