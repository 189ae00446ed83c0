/*
 * Reads and deletes CONFIGURADORMARKETINGTABELAPRECO rows, which hang off a marketing
 * configurator. Queries select all rows, rows by one or many configurator IDs, or rows by
 * IDFILIAL. Single rows come from the inherited GetGeneric and GetGenericAsync.
 * RemoveByIDConfigurador deletes every row of one configurator through ExecSQL. No method here
 * filters by business group.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorMarketingTabelaPrecoDAO : AbstractDAO<ConfiguradorMarketingTabelaPreco>
    {
        public ConfiguradorMarketingTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns every row in the table, without any filter.
        /// </summary>
        public List<ConfiguradorMarketingTabelaPreco> GetMarketingTabelaPrecoAdicionais()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM CONFIGURADORMARKETINGTABELAPRECO";

                return oSQL.Open<ConfiguradorMarketingTabelaPreco>();
            }
        }

        public List<ConfiguradorMarketingTabelaPreco> GetListByIDConfiguradorMarketing(long IDConfiguradorMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The table alias C is used for the column list, while the WHERE clause names the
                // column without it.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORMARKETINGTABELAPRECO C
                              WHERE IDCONFIGURADORMARKETING = @ID ";

                oSQL.ParamByName["ID"] = IDConfiguradorMarketing;

                return oSQL.Open<ConfiguradorMarketingTabelaPreco>();
            }
        }

        public ConfiguradorMarketingTabelaPreco GetConfiguradorMarketingTabelaPreco(long IDConfiguradorMarketingTabelaPreco)
        {
            return GetGeneric(IDConfiguradorMarketingTabelaPreco);
        }

        public async Task<ConfiguradorMarketingTabelaPreco> GetConfiguradorMarketingTabelaPrecoAsync(long IDConfiguradorMarketingTabelaPreco)
        {
            return await GetGenericAsync(IDConfiguradorMarketingTabelaPreco);
        }

        /// <summary>
        /// The IDFILIAL value is placed into the SQL text with string.Format instead of being bound
        /// through ParamByName.
        /// </summary>
        public List<ConfiguradorMarketingTabelaPreco> GetListConfiguradorMarketingTabelaPrecosByIDFilial(long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT
	                        {0}
                             FROM CONFIGURADORMARKETINGTABELAPRECO WHERE IDFILIAL = {1}", GetStringPersistableAttributes(), IDFilial);

                return oSQL.Open<ConfiguradorMarketingTabelaPreco>();
            }
        }

        public List<ConfiguradorMarketingTabelaPreco> GetListByIDConfiguradorMarketingByAno(long IDConfiguradorMarketing)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORMARKETINGTABELAPRECO C
                              WHERE IDCONFIGURADORMARKETING = @ID ";

                oSQL.ParamByName["ID"] = IDConfiguradorMarketing;

                return oSQL.Open<ConfiguradorMarketingTabelaPreco>();
            }
        }

        /// <summary>
        /// Deletes all price-table rows of one marketing configurator in a single statement. If no
        /// row matches, the statement simply affects none.
        /// </summary>
        public void RemoveByIDConfigurador(long iDConfiguradorMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"DELETE FROM CONFIGURADORMARKETINGTABELAPRECO 
                                WHERE IDCONFIGURADORMARKETING = @IDCONFIGURADORMARKETING;";

                oSQL.ParamByName["IDCONFIGURADORMARKETING"] = iDConfiguradorMarketing;

                // ExecSQL runs the statement without reading back any rows. It uses the
                // TransactionDB this DAO was built with.
                oSQL.ExecSQL();
            }
        }

        public List<ConfiguradorMarketingTabelaPreco> GetListByListIDConfiguradorMarketing(IEnumerable<long> listIds)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // String.Join enumerates listIds once and writes the IDs into the IN list. An
                // input of 4 and 9 gives IN (4,9), and an empty sequence leaves the parentheses
                // empty.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CONFIGURADORMARKETINGTABELAPRECO C
                              WHERE IDCONFIGURADORMARKETING IN (" + String.Join(",", listIds) + @")"; 

                return oSQL.Open<ConfiguradorMarketingTabelaPreco>();
            }
        }
    }
}
