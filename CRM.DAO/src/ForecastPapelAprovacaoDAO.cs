using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes the roles attached to an approval step.
    /// </summary>
    public class ForecastPapelAprovacaoDAO : AbstractDAO<ForecastPapelAprovacao>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastPapelAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto ForecastPapelAprovacao por ID
        /// </summary>
        /// <param name="IDForecastPapelAprovacao"></param>
        /// <returns></returns>
        public ForecastPapelAprovacao Get(long IDForecastPapelAprovacao)
        {
            return GetGeneric(IDForecastPapelAprovacao);
        }

        /// <summary>
        /// Retorna o objeto ForecastPapelAprovacao por ID
        /// </summary>
        /// <param name="IDForecastPapelAprovacao"></param>
        /// <returns></returns>
        public async Task<ForecastPapelAprovacao> GetAsync(long IDForecastPapelAprovacao)
        {
            return await GetGenericAsync(IDForecastPapelAprovacao);
        }

        /// <summary>
        /// Retorna a lista de objetos ForecastPapelAprovacao pelo ID etapa de aprovação
        /// </summary>
        /// <param name="IDForecastEtapaAprovacao"></param>
        /// <returns></returns>
        public List<ForecastPapelAprovacao> GetListByIDForecastEtapaAprovacao(long IDForecastEtapaAprovacao)
        {
            // Each call creates its own query object from the current TransactionDB and disposes
            // of it after reading.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastEtapaAprovacao(oSQL, IDForecastEtapaAprovacao);

                return oSQL.Open<ForecastPapelAprovacao>();
            }
        }

        /// <summary>
        /// Retorna a list de objetos ForecastPapelAprovacao por ID etapa de aprovação
        /// </summary>
        /// <param name="IDForecastEtapaAprovacao"></param>
        /// <returns></returns>
        public async Task<List<ForecastPapelAprovacao>> GetListByIDForecastEtapaAprovacaoAsync(long IDForecastEtapaAprovacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastEtapaAprovacao(oSQL, IDForecastEtapaAprovacao);

                return await oSQL.OpenAsync<ForecastPapelAprovacao>();
            }
        }

        /// <summary>
        /// Retorna do SQL a lista de lista de objetos ForecastPapelAprovacao por ID forecast etapa de aprovação
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDForecastEtapaAprovacao"></param>
        private void SQLListByIDForecastEtapaAprovacao(ISQLQuery oSQL, long IDForecastEtapaAprovacao)
        {
            // Unlike the steps query, this has no ORDER BY, so the order of the roles is not
            // fixed. There is no business-group filter; the step ID alone limits the rows. This
            // helper is shared by the sync and async methods.
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTPAPELAPROVACAO
                               WHERE IDFORECASTETAPAAPROVACAO = @IDFORECASTETAPAAPROVACAO";

            // The step ID is bound as a parameter, not written into the SQL text.
            oSQL.ParamByName["IDFORECASTETAPAAPROVACAO"] = IDForecastEtapaAprovacao;
        }

        /// <summary>
        /// Inseri ou atualiza um objeto ForecastPapelAprovacao
        /// </summary>
        /// <param name="ForecastPapelAprovacao"></param>
        public void Salvar(ForecastPapelAprovacao ForecastPapelAprovacao)
        {
            // One call covers both insert and update.
            this.SaveChanges(ForecastPapelAprovacao);
        }

        public async Task SalvarAsync(ForecastPapelAprovacao ForecastPapelAprovacao)
        {
            await this.SaveChangesAsync(ForecastPapelAprovacao);
        }

        /// <summary>
        /// Remove o objeto ForecastPapelAprovacao por ID
        /// </summary>
        /// <param name="IDForecastPapelAprovacao"></param>
        public void Remover(long IDForecastPapelAprovacao)
        {
            // Takes only the role's own ID.
            this.Remove(IDForecastPapelAprovacao);
        }
    }
}
