using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes the totals rows of a forecast version.
    /// </summary>
    public class ForecastVersaoGeralDAO : AbstractDAO<ForecastVersaoGeral>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastVersaoGeralDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém um ForecastVersaoGeral pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersaoGeral"></param>
        /// <returns></returns>
        public ForecastVersaoGeral Get(long IDForecastVersaoGeral)
        {
            return this.GetGeneric(IDForecastVersaoGeral);
        }

        /// <summary>
        /// Obtém um ForecastVersaoGeral pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersaoGeral"></param>
        /// <returns></returns>
        public async Task<ForecastVersaoGeral> GetAsync(long IDForecastVersaoGeral)
        {
            return await this.GetGenericAsync(IDForecastVersaoGeral);
        }

        /// <summary>
        /// Insere ou altera uma versão forecast
        /// </summary>
        /// <param name="ForecastVersaoGeral"></param>
        public void Salvar(ForecastVersaoGeral ForecastVersaoGeral)
        {
            // One call covers both insert and update.
            this.SaveChanges(ForecastVersaoGeral);
        }

        public async Task SalvarAsync(ForecastVersaoGeral ForecastVersaoGeral)
        {
            await this.SaveChangesAsync(ForecastVersaoGeral);
        }

        /// <summary>
        /// Remove a versão forecast pelo ID
        /// </summary>
        /// <param name="IDForecastVersaoGeral"></param>
        public void Remover(long IDForecastVersaoGeral)
        {
            this.Remove(IDForecastVersaoGeral);
        }

        /// <summary>
        /// Retorna a lista de ForecastVersaoGeral
        /// </summary>
        /// <param name="IDForecastVersao"></param>
        /// <returns></returns>
        public List<ForecastVersaoGeral> GetListByVersao(long IDForecastVersao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // ALCANCEMETA is computed by the query, not read from a column: it is PREVISAO as
                // a percentage of META. For example, PREVISAO 80 with META 200 gives 40. When
                // either value is zero or negative the result is 0, which also keeps META = 0 from
                // causing a division by zero.
                oSQL.SQL = string.Format(
                            @"SELECT {0},
                                CASE WHEN META > 0 AND PREVISAO > 0 THEN ((PREVISAO * 100) / META) ELSE 0 END AS ALCANCEMETA
                                FROM FORECASTVERSAOGERAL
                            WHERE IDFORECASTVERSAO = {1}", this.GetStringPersistableAttributes(), IDForecastVersao);

                return oSQL.Open<ForecastVersaoGeral>();
            }
        }
    }
}
