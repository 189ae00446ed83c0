using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes the approval steps of an approval rule. Single-row reads, saves and
    /// removals go through the AbstractDAO base.
    /// </summary>
    public class ForecastEtapaAprovacaoDAO : AbstractDAO<ForecastEtapaAprovacao>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto ForecastEtapaAprovacao por ID
        /// </summary>
        /// <param name="IDForecastEtapaAprovacao"></param>
        /// <returns></returns>
        public ForecastEtapaAprovacao Get(long IDForecastEtapaAprovacao)
        {
            return GetGeneric(IDForecastEtapaAprovacao);
        }

        /// <summary>
        /// Retorna o objeto ForecastEtapaAprovacao por ID
        /// </summary>
        /// <param name="IDForecastEtapaAprovacao"></param>
        /// <returns></returns>
        public async Task<ForecastEtapaAprovacao> GetAsync(long IDForecastEtapaAprovacao)
        {
            return await GetGenericAsync(IDForecastEtapaAprovacao);
        }

        /// <summary>
        /// Retorna a lista de objetos ForecastEtapaAprovacao pelo ID regra de aprovação
        /// </summary>
        /// <param name="IDForecastRegraAprovacao"></param>
        /// <returns></returns>
        public List<ForecastEtapaAprovacao> GetListByIDForecastRegraAprovacao(long IDForecastRegraAprovacao)
        {
            // Each call creates its own query object from the current TransactionDB and disposes
            // of it once the rows have been read.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastRegraAprovacao(oSQL, IDForecastRegraAprovacao);

                return oSQL.Open<ForecastEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Retorna a list de objetos ForecastEtapaAprovacao por ID regra de aprovação
        /// </summary>
        /// <param name="IDForecastRegraAprovacao"></param>
        /// <returns></returns>
        public async Task<List<ForecastEtapaAprovacao>> GetListByIDForecastRegraAprovacaoAsync(long IDForecastRegraAprovacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastRegraAprovacao(oSQL, IDForecastRegraAprovacao);

                return await oSQL.OpenAsync<ForecastEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Retorna do SQL a lista de lista de objetos ForecastEtapaAprovacao por ID forecast regra de aprovação
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDForecastRegraAprovacao"></param>
        private void SQLListByIDForecastRegraAprovacao(ISQLQuery oSQL, long IDForecastRegraAprovacao)
        {
            // The ORDER BY ORDEM makes the list follow each step's ORDEM value. Without it the row
            // order would be left to the database. This helper is shared by the sync and async
            // list methods, so both return the same rows in the same order.
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTETAPAAPROVACAO
                               WHERE IDFORECASTREGRAAPROVACAO = @IDFORECASTREGRAAPROVACAO
                               ORDER BY ORDEM";

            // The rule ID is bound as a parameter, not written into the SQL text.
            oSQL.ParamByName["IDFORECASTREGRAAPROVACAO"] = IDForecastRegraAprovacao;
        }

        /// <summary>
        /// Inseri ou atualiza um objeto ForecastEtapaAprovacao
        /// </summary>
        /// <param name="ForecastEtapaAprovacao"></param>
        public void Salvar(ForecastEtapaAprovacao ForecastEtapaAprovacao)
        {
            // One call covers both insert and update, as the summary above says.
            this.SaveChanges(ForecastEtapaAprovacao);
        }

        public async Task SalvarAsync(ForecastEtapaAprovacao ForecastEtapaAprovacao)
        {
            await this.SaveChangesAsync(ForecastEtapaAprovacao);
        }

        /// <summary>
        /// Remove o objeto ForecastEtapaAprovacao por ID
        /// </summary>
        /// <param name="IDForecastEtapaAprovacao"></param>
        public void Remover(long IDForecastEtapaAprovacao)
        {
            // Takes only the step's own ID.
            this.Remove(IDForecastEtapaAprovacao);
        }
    }
}
