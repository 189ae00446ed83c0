/*
 * Persists and lists ForecastRegraAprovacao rows. Single-row load, save and remove go through the
 * AbstractDAO helpers. Each list query opens its own ISQLQuery on TransactionDB and disposes it
 * after mapping. Only RegraUtilizada consults the current business group, through
 * Contexto.Instance. GetList and GetListAtivasAsync read the whole table with no group filter.
 */
using static CRM.DAO.Contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ForecastRegraAprovacaoDAO : AbstractDAO<ForecastRegraAprovacao>
    {
        public ForecastRegraAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto ForecastRegraAprovacao por ID
        /// </summary>
        /// <param name="IDForecastRegraAprovacao"></param>
        /// <returns></returns>
        public ForecastRegraAprovacao Get(long IDForecastRegraAprovacao)
        {
            return GetGeneric(IDForecastRegraAprovacao);
        }

        /// <summary>
        /// Retorna o objeto ForecastRegraAprovacao por ID
        /// </summary>
        /// <param name="IDForecastRegraAprovacao"></param>
        /// <returns></returns>
        public async Task<ForecastRegraAprovacao> GetAsync(long IDForecastRegraAprovacao)
        {
            return await GetGenericAsync(IDForecastRegraAprovacao);
        }

        /// <summary>
        /// Inseri ou atualiza um objeto ForecastRegraAprovacao
        /// </summary>
        /// <param name="ForecastRegraAprovacao"></param>
        public void Salvar(ForecastRegraAprovacao ForecastRegraAprovacao)
        {
            this.SaveChanges(ForecastRegraAprovacao);
        }

        public async Task SalvarAsync(ForecastRegraAprovacao ForecastRegraAprovacao)
        {
            await this.SaveChangesAsync(ForecastRegraAprovacao);
        }

        /// <summary>
        /// Remove o objeto ForecastRegraAprovacao por ID
        /// </summary>
        /// <param name="IDForecastRegraAprovacao"></param>
        public void Remover(long IDForecastRegraAprovacao)
        {
            this.Remove(IDForecastRegraAprovacao);
        }

        /// <summary>
        /// Returns every rule in the table, active or not, with no ordering and no group filter.
        /// </summary>
        public List<ForecastRegraAprovacao> GetList()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTREGRAAPROVACAO";

                return oSQL.Open<ForecastRegraAprovacao>();
            }
        }

        /// <summary>
        /// Same table read as GetList, narrowed to rows with ATIVO = 1.
        /// </summary>
        public async Task<List<ForecastRegraAprovacao>> GetListAtivasAsync()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTREGRAAPROVACAO
                                WHERE ATIVO = 1";

                return await oSQL.OpenAsync<ForecastRegraAprovacao>();
            }
        }

        public async Task<bool> RegraUtilizada(long IDForecastRegraAprovacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Joins the rule to the models that reference it, limited to the current group,
                // with both IDs inlined by string.Format. Columns are requested for the FRA alias
                // because both tables have an IDFORECASTREGRAAPROVACAO column. For example, rule 5
                // referenced by two models of the group gives two rows, while rule 5 used only in
                // other groups gives none.
                oSQL.SQL = string.Format(@"SELECT {0} FROM FORECASTREGRAAPROVACAO FRA
	                            INNER JOIN FORECASTMODELO FM ON FRA.IDFORECASTREGRAAPROVACAO = FM.IDFORECASTREGRAAPROVACAO
                            WHERE FM.IDGRUPOEMPRESARIAL = {1}
                            AND FRA.IDFORECASTREGRAAPROVACAO = {2}", GetStringPersistableAttributes("FRA"), Instance.IDGrupoEmpresarial, IDForecastRegraAprovacao);

                // True when at least one joined row exists, meaning some model of the current
                // group points to the rule. In the example, a count of 2 gives true and a count of
                // 0 gives false.
                return (await oSQL.OpenAsync<ForecastRegraAprovacao>()).Count > 0;
            }
        }
    }
}
