using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes forecast versions.
    /// </summary>
    public class ForecastVersaoDAO : AbstractDAO<ForecastVersao>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastVersaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém um ForecastVersao pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersao"></param>
        /// <returns></returns>
        public ForecastVersao Get(long IDForecastVersao)
        {
            return GetGeneric(IDForecastVersao);
        }

        /// <summary>
        /// Obtém um ForecastVersao pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersao"></param>
        /// <returns></returns>
        public async Task<ForecastVersao> GetAsync(long IDForecastVersao)
        {
            return await GetGenericAsync(IDForecastVersao);
        }

        /// <summary>
        /// Insere ou altera uma versão forecast
        /// </summary>
        /// <param name="ForecastVersao"></param>
        public void Salvar(ForecastVersao ForecastVersao)
        {
            // One call covers both insert and update.
            this.SaveChanges(ForecastVersao);
        }

        public async Task SalvarAsync(ForecastVersao ForecastVersao)
        {
            await this.SaveChangesAsync(ForecastVersao);
        }

        /// <summary>
        /// Remove a versão forecast pelo ID
        /// </summary>
        /// <param name="IDForecast"></param>
        public void Remover(long IDForecast)
        {
            this.Remove(IDForecast);
        }

        /// <summary>
        /// Retorna a lista de ForecastVersao pelo ID forecast
        /// </summary>
        /// <param name="IDForecast"></param>
        /// <returns></returns>
        public List<ForecastVersao> GetListByIDForecast(long IDForecast)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns every version of the forecast. There is no ORDER BY, so version order is
                // not fixed.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTVERSAO
                                WHERE IDFORECAST = @IDFORECAST";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;

                return oSQL.Open<ForecastVersao>();
            }
        }

        /// <summary>
        /// Retorna a lista de ForecastVersao pelo ID forecast
        /// </summary>
        /// <param name="IDForecast"></param>
        /// <returns></returns>
        public async Task<List<ForecastVersao>> GetListByIDForecastAsync(long IDForecast)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // This repeats the SQL of the sync method instead of sharing a helper. A change to
                // one query has to be made in the other too.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTVERSAO
                                WHERE IDFORECAST = @IDFORECAST";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;

                return await oSQL.OpenAsync<ForecastVersao>();
            }
        }

        /// <summary>
		/// Retorna o ForecastVersao pelo ID forecast e pelo número da versão
		/// </summary>
		/// <param name="IDForecast"></param>
		/// <param name="NumeroUltimaVersao"></param>
		/// <returns></returns>
		public ForecastVersao GetByIDForecast(long IDForecast, int NumeroUltimaVersao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Matches NUMEROVERSAO against whatever number is passed, so any version can be
                // fetched, not only the last one.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTVERSAO
                                WHERE IDFORECAST = @IDFORECAST
                                    AND NUMEROVERSAO =  @NUMEROVERSAO";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;
                oSQL.ParamByName["NUMEROVERSAO"] = NumeroUltimaVersao;

                // Returns one row, or the default value when the forecast has no version with that
                // number. If several rows share the number, which one is returned is not fixed.
                return oSQL.OpenFirstOrDefault<ForecastVersao>();
            }
        }
    }
}
