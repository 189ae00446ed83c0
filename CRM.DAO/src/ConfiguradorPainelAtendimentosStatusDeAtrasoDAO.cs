/*
 * Reads CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO rows: one by its own ID, the whole table, or
 * all rows of one panel configurator given by IDCONFIGURADORPAINELATENDIMENTOS. Each lookup has a
 * sync and an async form that share a private PreparaSQLGet method, so the SQL is written once.
 * Only the way the query is opened differs.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPainelAtendimentosStatusDeAtrasoDAO : AbstractDAO<ConfiguradorPainelAtendimentosStatusDeAtraso>
    {
        public ConfiguradorPainelAtendimentosStatusDeAtrasoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Get and GetAsync both use PreparaSQLGet and return a single row through
        /// OpenFirstOrDefault or OpenFirstOrDefaultAsync.
        /// </summary>
        public ConfiguradorPainelAtendimentosStatusDeAtraso Get(long IDConfiguradorPainelAtendimentosStatusDeAtraso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentosStatusDeAtraso, oSQL);

                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentosStatusDeAtraso>();
            }
        }

        public async Task<ConfiguradorPainelAtendimentosStatusDeAtraso> GetAsync(long IDConfiguradorPainelAtendimentosStatusDeAtraso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentosStatusDeAtraso, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentosStatusDeAtraso>();
            }
        }

        /// <summary>
        /// The ID is formatted straight into the SQL text and nothing is bound through ParamByName.
        /// </summary>
        private void PreparaSQLGet(long IDConfiguradorPainelAtendimentosStatusDeAtraso, ISQLQuery oSQL)
        {
            oSQL.SQL = String.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentosStatusDeAtraso);
        }

        /// <summary>
        /// Returns every row of the table, with no filter and no ordering.
        /// </summary>
        public List<ConfiguradorPainelAtendimentosStatusDeAtraso> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO";

                return oSQL.Open<ConfiguradorPainelAtendimentosStatusDeAtraso>();
            }
        }

        /// <summary>
        /// Returns all rows belonging to one panel configurator as a list. The sync version below
        /// runs the same SQL through Open.
        /// </summary>
        public async Task<List<ConfiguradorPainelAtendimentosStatusDeAtraso>> GetPorIDConfiguradorPainelAtendimentosAsync(long IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDConfiguradorPainelAtendimentos(IDConfiguradorPainelAtendimentos, oSQL);

                return await oSQL.OpenAsync<ConfiguradorPainelAtendimentosStatusDeAtraso>();
            }
        }

        public List<ConfiguradorPainelAtendimentosStatusDeAtraso> GetPorIDConfiguradorPainelAtendimentos(long IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDConfiguradorPainelAtendimentos(IDConfiguradorPainelAtendimentos, oSQL);

                return oSQL.Open<ConfiguradorPainelAtendimentosStatusDeAtraso>();
            }
        }

        /// <summary>
        /// Filters on the owning configurator's ID rather than on the row's own key. The value is
        /// written into the SQL text with String.Format.
        /// </summary>
        private void PreparaSQLGetPorIDConfiguradorPainelAtendimentos(long IDConfiguradorPainelAtendimentos, ISQLQuery oSQL)
        {
            oSQL.SQL = String.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOS = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentos);
        }
    }
}
