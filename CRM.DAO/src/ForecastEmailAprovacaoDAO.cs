/*
 * Reads and writes FORECASTEMAILAPROVACAO records, either one by ID or as lists per approval step.
 * Single records come from the base class's GetGeneric and GetGenericAsync. The sync and async
 * list methods both build their query with SQLListByIDForecastEtapaAprovacao, so they return the
 * same rows. Salvar, SalvarAsync and Remover forward straight to the base class, with no lookup or
 * ID assignment in this DAO.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ForecastEmailAprovacaoDAO : AbstractDAO<ForecastEmailAprovacao>
    {
        public ForecastEmailAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ForecastEmailAprovacao Get(long IDForecastEmailAprovacao)
        {
            return GetGeneric(IDForecastEmailAprovacao);
        }

        public async Task<ForecastEmailAprovacao> GetAsync(long IDForecastEmailAprovacao)
        {
            return await GetGenericAsync(IDForecastEmailAprovacao);
        }

        public List<ForecastEmailAprovacao> GetListByIDForecastEtapaAprovacao(long IDForecastEtapaAprovacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastEtapaAprovacao(oSQL, IDForecastEtapaAprovacao);
                return oSQL.Open<ForecastEmailAprovacao>();
            }
        }

        /// <summary>
        /// The query is awaited inside the using block, so the ISQLQuery is disposed only after the
        /// rows have been read.
        /// </summary>
        public async Task<List<ForecastEmailAprovacao>> GetListByIDForecastEtapaAprovacaoAsync(long IDForecastEtapaAprovacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLListByIDForecastEtapaAprovacao(oSQL, IDForecastEtapaAprovacao);
                return await oSQL.OpenAsync<ForecastEmailAprovacao>();
            }
        }

        /// <summary>
        /// Builds the select from the persistable column list and binds the step ID as a parameter
        /// rather than writing it into the text.
        /// </summary>
        private void SQLListByIDForecastEtapaAprovacao(ISQLQuery oSQL, long IDForecastEtapaAprovacao)
        {
            oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                                FROM FORECASTEMAILAPROVACAO
                               WHERE IDFORECASTETAPAAPROVACAO = @IDFORECASTETAPAAPROVACAO";

            oSQL.ParamByName["IDFORECASTETAPAAPROVACAO"] = IDForecastEtapaAprovacao;
        }

        /// <summary>
        /// Unlike the configurator DAOs, this does no lookup for an existing row before saving, so
        /// whatever ID the entity carries is passed to SaveChanges.
        /// </summary>
        public void Salvar(ForecastEmailAprovacao ForecastEmailAprovacao)
        {
            SaveChanges(ForecastEmailAprovacao);
        }

        public async Task SalvarAsync(ForecastEmailAprovacao ForecastEmailAprovacao)
        {
            await SaveChangesAsync(ForecastEmailAprovacao);
        }

        public void Remover(long IDForecastEmailAprovacao)
        {
            Remove(IDForecastEmailAprovacao);
        }
    }
}
