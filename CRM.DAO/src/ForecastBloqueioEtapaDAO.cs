/*
 * Loads and saves ForecastBloqueioEtapa rows, either by primary key through the base GetGeneric
 * methods or as the list that belongs to one ForecastBloqueio. Salvar and SalvarAsync hand
 * persistence to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ForecastBloqueioEtapaDAO : AbstractDAO<ForecastBloqueioEtapa>
    {
        public ForecastBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Looks up by primary key through the base GetGeneric. The async form below does the same
        /// through GetGenericAsync.
        /// </summary>
        public ForecastBloqueioEtapa Get(long IDForecastBloqueioEtapa)
        {
            return GetGeneric(IDForecastBloqueioEtapa);
        }

        public async Task<ForecastBloqueioEtapa> GetAsync(long IDForecastBloqueioEtapa)
        {
            return await GetGenericAsync(IDForecastBloqueioEtapa);
        }

        public void Salvar(ForecastBloqueioEtapa ForecastBloqueioEtapa)
        {
            this.SaveChanges(ForecastBloqueioEtapa);
        }

        public async Task SalvarAsync(ForecastBloqueioEtapa ForecastBloqueioEtapa)
        {
            await this.SaveChangesAsync(ForecastBloqueioEtapa);
        }

        public List<ForecastBloqueioEtapa> GetListByIDForecastBloqueio(long IDForecastBloqueio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The ID is bound through ParamByName rather than formatted into the SQL text. No
                // ORDER BY is set, so rows come back in whatever order the database returns them.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM FORECASTBLOQUEIOETAPA
                                WHERE IDFORECASTBLOQUEIO = @IDFORECASTBLOQUEIO";

                oSQL.ParamByName["IDFORECASTBLOQUEIO"] = IDForecastBloqueio;

                return oSQL.Open<ForecastBloqueioEtapa>();
            }
        }
    }
}
