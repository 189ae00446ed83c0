/*
 * Loads and saves ForecastBloqueio rows. Single rows by primary key come from the base GetGeneric
 * methods. The per-forecast queries reach a forecast through its versions: FORECASTBLOQUEIO rows
 * carry IDFORECASTVERSAO, and the join to FORECASTVERSAO supplies IDFORECAST. That ID is bound as
 * a named parameter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ForecastBloqueioDAO : AbstractDAO<ForecastBloqueio>
    {
        public ForecastBloqueioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public ForecastBloqueio Get(long IDForecastBloqueio)
        {
            return GetGeneric(IDForecastBloqueio);
        }

        public ForecastBloqueio GetPendenteByIDForecast(long IDForecast)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // The FB alias passed for the column list matches the table alias in FROM. Only
                // rows with SITUACAO equal to 1 qualify, taken across every version of the
                // forecast.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("FB") + @"
                                FROM FORECASTBLOQUEIO FB
                                INNER JOIN FORECASTVERSAO FV ON FB.IDFORECASTVERSAO = FV.IDFORECASTVERSAO
                                WHERE FV.IDFORECAST = @IDFORECAST AND FB.SITUACAO = 1";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;

                // There is no ORDER BY, so if several versions hold such a row, which one comes
                // back is not fixed.
                return oSQL.OpenFirstOrDefault<ForecastBloqueio>();
            }
        }

        public List<ForecastBloqueio> GetListByIDForecast(long IDForecast)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same join without the SITUACAO test, so every row from every version of the
                // forecast is listed.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("FB") + @"
                                FROM FORECASTBLOQUEIO FB
                                INNER JOIN FORECASTVERSAO FV ON FB.IDFORECASTVERSAO = FV.IDFORECASTVERSAO
                                WHERE FV.IDFORECAST = @IDFORECAST";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;

                return oSQL.Open<ForecastBloqueio>();
            }
        }

        public async Task<ForecastBloqueio> GetAsync(long IDForecastBloqueio)
        {
            return await GetGenericAsync(IDForecastBloqueio);
        }

        public void Salvar(ForecastBloqueio ForecastBloqueio)
        {
            this.SaveChanges(ForecastBloqueio);
        }

        public async Task SalvarAsync(ForecastBloqueio ForecastBloqueio)
        {
            await this.SaveChangesAsync(ForecastBloqueio);
        }
    }
}
