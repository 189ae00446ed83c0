using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes the detail rows that belong to a ForecastVersaoGeral row.
    /// </summary>
    public class ForecastVersaoDetalheDAO : AbstractDAO<ForecastVersaoDetalhe>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastVersaoDetalheDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém um ForecastVersaoDetalhe pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersaoDetalhe"></param>
        /// <returns></returns>
        public ForecastVersaoDetalhe Get(long IDForecastVersaoDetalhe)
        {
            return this.GetGeneric(IDForecastVersaoDetalhe);
        }

        /// <summary>
        /// Obtém um ForecastVersaoDetalhe pelo ID específicado
        /// </summary>
        /// <param name="IDForecastVersaoDetalhe"></param>
        /// <returns></returns>
        public async Task<ForecastVersaoDetalhe> GetAsync(long IDForecastVersaoDetalhe)
        {
            return await this.GetGenericAsync(IDForecastVersaoDetalhe);
        }

        /// <summary>
        /// Insere ou altera um detalhe da versão forecast
        /// </summary>
        /// <param name="ForecastVersaoDetalhe"></param>
        public void Salvar(ForecastVersaoDetalhe ForecastVersaoDetalhe)
        {
            // One call covers both insert and update.
            this.SaveChanges(ForecastVersaoDetalhe);
        }

        public async Task SalvarAsync(ForecastVersaoDetalhe ForecastVersaoDetalhe)
        {
            await this.SaveChangesAsync(ForecastVersaoDetalhe);
        }

        /// <summary>
        /// Remove o detalhe da versão forecast pelo ID
        /// </summary>
        /// <param name="IDForecastVersaoDetalhe"></param>
        public void Remover(long IDForecastVersaoDetalhe)
        {
            this.Remove(IDForecastVersaoDetalhe);
        }

        /// <summary>
        /// Retorna a lista de ForecastVersaoDetalhe
        /// </summary>
        /// <param name="IDForecastVersaoGeral"></param>
        /// <returns></returns>
        public List<ForecastVersaoDetalhe> GetListByVersaoGeral(long IDForecastVersaoGeral)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns every detail of one ForecastVersaoGeral row, unordered, with no
                // business-group filter.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTVERSAODETALHE
                            WHERE IDFORECASTVERSAOGERAL = @IDFORECASTVERSAOGERAL";

                // The ID is bound as a parameter, not written into the SQL text.
                oSQL.ParamByName["IDFORECASTVERSAOGERAL"] = IDForecastVersaoGeral;

                return oSQL.Open<ForecastVersaoDetalhe>();
            }
        }
    }
}
