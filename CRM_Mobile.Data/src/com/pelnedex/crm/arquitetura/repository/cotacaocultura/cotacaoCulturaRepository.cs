/*
 * Looks up a crop's quote value for a given day. It falls back to quotes from earlier days when
 * that day has none, through one scalar query on COTACAOCULTURA.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.cotacaocultura;
using System;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.cotacaocultura
{
    public class CotacaoCulturaRepository : Repository
    {
        static CotacaoCulturaRepository _Instance = null;
        public static CotacaoCulturaRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CotacaoCulturaRepository();

                return _Instance;
            }
        }


        /// <summary>
        /// Both placeholders receive data.Date, so the time of day is ignored. The inner second
        /// SELECT groups by the row id, so each earlier quote is its own group.
        /// </summary>
        public decimal GetCotacaoPorCulturaEData(long idCultura, DateTime data)
        {
            // ORDER BY DOLAR = 0 puts rows with a non-zero DOLAR first, then newer dates. For
            // example, a day-1 quote with DOLAR 1 beats a day-3 quote with DOLAR 0 when querying
            // day 5.
            var query = $@"SELECT VALOR
                                 FROM (SELECT IDCOTACAOCULTURA,
                                              DATACOTACAO,
                                              VALOR,
                                              DOLAR
                                         FROM COTACAOCULTURA
                                       WHERE IDCULTURA = {idCultura} AND DATE(DATACOTACAO) = ? 
                                         UNION
                                       SELECT IDCOTACAOCULTURA,
                                              MAX(DATACOTACAO) AS DATACOTACAO,
                                              VALOR,
                                              DOLAR
                                         FROM COTACAOCULTURA
                                       WHERE IDCULTURA = {idCultura} AND DATE(DATACOTACAO) < ?
                                         GROUP BY IDCOTACAOCULTURA
                                 ) AS VALORCOTACAO
                               ORDER BY DOLAR = 0, DATACOTACAO DESC
                             LIMIT 1";

            return ExecuteScalar<decimal>(query, new object[] { data.Date, data.Date });
        }
    }
}
