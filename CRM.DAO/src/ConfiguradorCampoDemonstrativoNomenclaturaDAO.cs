/*
 * Reads and writes ConfiguradorCampoDemonstrativoNomenclatura rows: by primary key, every row of
 * one configurator, every row in the table, or the row for one CampoDemonstrativoNomenclatura enum
 * value. The list and enum lookups come in synchronous and async pairs that share one private
 * Prepara method each, so the SQL for both forms stays identical. Each public lookup builds a new
 * query with the DAO's TransactionDB, lets the Prepara method fill in SQL and parameters, then
 * opens it inside a using block. Saving and removal are handed to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class ConfiguradorCampoDemonstrativoNomenclaturaDAO : AbstractDAO<ConfiguradorCampoDemonstrativoNomenclatura>
    {

        /// <summary>
        /// Optional transaction and controller go unchanged to AbstractDAO; each query below is
        /// then created with that TransactionDB.
        /// </summary>
        public ConfiguradorCampoDemonstrativoNomenclaturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorCampoDemonstrativoNomenclatura ConfiguradorCampoDemonstrativoNomenclatura)
        {
            SaveChanges(ConfiguradorCampoDemonstrativoNomenclatura);
        }

        /// <summary>
        /// Returns all rows whose IDCONFIGURADORCAMPODEMONSTRATIVO matches, mapped through Open.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoNomenclatura> GetListporConfigurador(long IDConfiguradorCampoDemonstrativo)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, SQLQuery);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        /// <summary>
        /// Awaiting inside the using block keeps the query undisposed until OpenAsync completes.
        /// </summary>
        public async Task<List<ConfiguradorCampoDemonstrativoNomenclatura>> GetListporConfiguradorAsync(long IDConfiguradorCampoDemonstrativo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorConfigurador(IDConfiguradorCampoDemonstrativo, oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        public ConfiguradorCampoDemonstrativoNomenclatura Get(long IDConfiguradorCampoDemonstrativoNomenclatura)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorCampoDemonstrativoNomenclatura, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        /// <summary>
        /// No filter is applied, so this maps every row of the table.
        /// </summary>
        public List<ConfiguradorCampoDemonstrativoNomenclatura> GetList()
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(SQLQuery);
                return SQLQuery.Open<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        public async Task<List<ConfiguradorCampoDemonstrativoNomenclatura>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(oSQL);
                return await oSQL.OpenAsync<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        private void PreparaSQLGet(long IDConfiguradorCampoDemonstrativoNomenclatura, ISQLQuery oSQL)
        {
            // The parameter name here is in mixed case; the ParamByName key below is written the
            // same way to match it.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM ConfiguradorCampoDemonstrativoNomenclatura C	
                              WHERE C.IDConfiguradorCampoDemonstrativoNomenclatura = @IDConfiguradorCampoDemonstrativoNomenclatura";
            oSQL.ParamByName["IDConfiguradorCampoDemonstrativoNomenclatura"] = IDConfiguradorCampoDemonstrativoNomenclatura;
        }

        private void PreparaSQLGetListPorConfigurador(long IDConfiguradorCampoDemonstrativo, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoNomenclatura C	
                              WHERE C.IDCONFIGURADORCAMPODEMONSTRATIVO = @IDCONFIGURADORCAMPODEMONSTRATIVO";
            oSQL.ParamByName["IDCONFIGURADORCAMPODEMONSTRATIVO"] = IDConfiguradorCampoDemonstrativo;
        }

        private void PreparaSQLGetList(ISQLQuery oSQL)
        {
            // Has no WHERE clause and no parameters, so this assignment alone prepares the query.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM ConfiguradorCampoDemonstrativoNomenclatura C";
        }

        /// <summary>
        /// Despite the List in its name this returns one entity, the first row whose NOMENCLATURA
        /// matches; the SQL has no ORDER BY, so which row is first when several match is up to the
        /// database.
        /// </summary>
        public ConfiguradorCampoDemonstrativoNomenclatura GetListPorNomenclatura(CampoDemonstrativoNomenclatura Nomenclatura)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorNomenclatura(Nomenclatura, SQLQuery);
                return SQLQuery.OpenFirstOrDefault<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }
        /// <summary>
        /// Shares PreparaSQLGetListPorNomenclatura with the synchronous form, and the await keeps
        /// the query alive inside the using until the read finishes.
        /// </summary>
        public async Task<ConfiguradorCampoDemonstrativoNomenclatura> GetListPorNomenclaturaAsync(CampoDemonstrativoNomenclatura Nomenclatura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorNomenclatura(Nomenclatura, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorCampoDemonstrativoNomenclatura>();
            }
        }

        /// <summary>
        /// Removal by key is passed straight to the base Remove.
        /// </summary>
        public void Remover(long ID)
        {
            Remove(ID);
        }

        private void PreparaSQLGetListPorNomenclatura(CampoDemonstrativoNomenclatura Nomenclatura, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM ConfiguradorCampoDemonstrativoNomenclatura C	
                              WHERE C.NOMENCLATURA = @NOMENCLATURA";
            // Convert.ToInt64 turns the enum into its underlying numeric value, so the column is
            // compared with a number rather than a member name; a member declared with value 2,
            // for example, is bound as 2.
            oSQL.ParamByName["NOMENCLATURA"] = Convert.ToInt64(Nomenclatura);
        }
    }
}
