/*
 * Loads the approval records of a forecast block stage, either one by key or as a list for one
 * stage, and saves them. Single-record reads and saves go to the AbstractDAO base in matching
 * synchronous and asynchronous pairs. The list query opens its own ISQLQuery on the instance's
 * TransactionDB and releases it when the using block ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and saves the approval records of a forecast block stage.
    /// </summary>
    public class ForecastBloqueioEtapaAprovacaoDAO : AbstractDAO<ForecastBloqueioEtapaAprovacao>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor.
        /// </summary>
        public ForecastBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public ForecastBloqueioEtapaAprovacao Get(long IDForecastBloqueioEtapaAprovacao)
        {
            return GetGeneric(IDForecastBloqueioEtapaAprovacao);
        }

        public async Task<ForecastBloqueioEtapaAprovacao> GetAsync(long IDForecastBloqueioEtapaAprovacao)
        {
            return await GetGenericAsync(IDForecastBloqueioEtapaAprovacao);
        }

        public void Salvar(ForecastBloqueioEtapaAprovacao ForecastBloqueioEtapaAprovacao)
        {
            this.SaveChanges(ForecastBloqueioEtapaAprovacao);
        }

        public async Task SalvarAsync(ForecastBloqueioEtapaAprovacao ForecastBloqueioEtapaAprovacao)
        {
            await this.SaveChangesAsync(ForecastBloqueioEtapaAprovacao);
        }

        /// <summary>
        /// Returns every approval of one block stage, bound as a parameter. The list is unsorted
        /// and empty when none exist.
        /// </summary>
        public List<ForecastBloqueioEtapaAprovacao> GetListByIDForecastBloqueioEtapa(long IDForecastBloqueioEtapa)
        {
            // The query is created in a using block, so it is disposed even when Open throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM FORECASTBLOQUEIOETAPAAPROVACAO
                                WHERE IDFORECASTBLOQUEIOETAPA = @IDFORECASTBLOQUEIOETAPA";

                // The key must match the @IDFORECASTBLOQUEIOETAPA placeholder in the SQL text, so
                // the id is bound rather than formatted into the string.
                oSQL.ParamByName["IDFORECASTBLOQUEIOETAPA"] = IDForecastBloqueioEtapa;

                return oSQL.Open<ForecastBloqueioEtapaAprovacao>();
            }
        }

    }
}
