
/*
 * Returns the stored COTACAOPTAX VALOR for a given day, or the latest value dated before that day
 * when the day has no row.
 */
using System;

namespace com.pelnedex.crm.arquitetura.repository.cotacaoptax
{
    public class CotacaoPtaxRepository : Repository
    {
        #region Singleton
        private static CotacaoPtaxRepository _Instance;

        public static CotacaoPtaxRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CotacaoPtaxRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Pesquisa a cotação do dia, se não pesquisa a cotação anterior.
        /// </summary>
        public decimal GetCotacaoPorData(DateTime data)
        {
            // The first branch takes rows dated on the day and the second takes rows dated
            // earlier. Sorting by DATACOTACAO descending with LIMIT 1 then picks the day's own row
            // if one exists. Example: asking for day 10 with rows only on days 8 and 9 returns day
            // 9's VALOR.
            string cmd = @"SELECT VALOR
                                 FROM (SELECT IDCOTACAOPTAX,
                                              DATACOTACAO,
                                              VALOR
                                         FROM COTACAOPTAX
                                       WHERE DATE(DATACOTACAO) = ? 
                                         UNION
                                       SELECT IDCOTACAOPTAX,
                                              MAX(DATACOTACAO) AS DATACOTACAO,
                                              VALOR
                                         FROM COTACAOPTAX
                                       WHERE DATE(DATACOTACAO) < ?
                                         GROUP BY IDCOTACAOPTAX
                                 ) AS VALORCOTACAO
                               ORDER BY DATACOTACAO DESC
                             LIMIT 1";
            // Both placeholders get the date with its time cut off, because each side of the query
            // compares DATE(DATACOTACAO).
            object[] parms = new object[]
                                 {
                                     data.Date,
                                     data.Date
                                 };
            return ExecuteScalar<decimal>(cmd, parms);
        }
    }
}
