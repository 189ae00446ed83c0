/*
 * Reads and writes ForecastModelo rows. Single-row load, save and remove delegate to the
 * AbstractDAO generic helpers. Each hand-written query opens its own ISQLQuery on the DAO's
 * TransactionDB, sets its SQL and parameters, maps the rows and disposes the query. All four of
 * those queries filter by the business group held in Contexto.Instance. Some bind named
 * parameters, while others inline values through string.Format.
 */
using static CRM.DAO.Contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ForecastModeloDAO : AbstractDAO<ForecastModelo>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public ForecastModeloDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto forecastModelo pelo ID
        /// </summary>
        /// <param name="IDforecastModelo"></param>
        /// <returns></returns>
        public ForecastModelo Get(long IDForecastModelo)
        {
            return GetGeneric(IDForecastModelo);
        }

        /// <summary>
        /// Retorna o objeto forecastModelo pelo ID
        /// </summary>
        /// <param name="IDforecastModelo"></param>
        /// <returns></returns>
        public async Task<ForecastModelo> GetAsync(long IDForecastModelo)
        {
            return await GetGenericAsync(IDForecastModelo);
        }

        /// <summary>
        /// Retorna o objeto forecastModelo pela descricao
        /// </summary>
        /// <param name="forecastModelo"></param>
        /// <returns></returns>
        public ForecastModelo GetByDescricaoAsync(ForecastModelo ForecastModelo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Looks for another model in the same group with a matching description. ILIKE
                // compares case-insensitively in PostgreSQL, and NOT IN drops the model's own row.
                // For example, checking model 7 "Anual" finds model 3 "ANUAL" but never model 7
                // itself. An ID of 0 excludes no stored row unless one has ID 0.
                oSQL.SQL = string.Format(
                            @"SELECT {0}
                                FROM FORECASTMODELO 
                            WHERE IDGRUPOEMPRESARIAL = {1} 
                                AND DESCRICAO ILIKE @DESCRICAO
                                AND IDFORECASTMODELO NOT IN ({2})", this.GetStringPersistableAttributes(), Instance.IDGrupoEmpresarial, ForecastModelo.IDForecastModelo);

                // A null description is bound as an empty string, which matches only rows whose
                // description is empty.
                oSQL.ParamByName["DESCRICAO"] = ForecastModelo.Descricao ?? string.Empty;

                // Runs synchronously and returns the first conflicting model, or the default when
                // none exists. Any non-default result means the description is already used in the
                // group.
                return oSQL.OpenFirstOrDefault<ForecastModelo>();
            }
        }

        /// <summary>
        /// Inseri ou atualiza um objeto forecastModelo na tabela forecastModelo
        /// </summary>
        /// <param name="forecastModelo"></param>
        public void Salvar(ForecastModelo ForecastModelo)
        {
            this.SaveChanges(ForecastModelo);
        }

        public async Task SalvarAsync(ForecastModelo ForecastModelo)
        {
            await this.SaveChangesAsync(ForecastModelo);
        }

        /// <summary>
        /// Remove um objeto forecastModelo pelo ID
        /// </summary>
        /// <param name="IDforecastModelo"></param>
        public void Remover(long IDForecastModelo)
        {
            this.Remove(IDForecastModelo);
        }

        /// <summary>
        /// Retorna a lista de objetos forecastModelo do grupo empresarial
        /// </summary>
        /// <returns></returns>
        public List<ForecastModelo> GetList()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTMODELO
                                WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // Binds the group as a parameter and returns every model of the group, active or
                // not, with no ordering.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ForecastModelo>();
            }
        }

        /// <summary>
        /// Retorna a lista de modelos vigentes
        /// </summary>
        /// <returns></returns>
        public List<ForecastModelo> GetListVigentes()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // BETWEEN includes both bounds, and DATE() drops the time of day. A model whose
                // start or end timestamp falls at any hour today still counts as current. Rows
                // with a null start or end date, or with ATIVO other than 1, are left out.
                oSQL.SQL = string.Format(
                            @"SELECT {0}
                                FROM FORECASTMODELO
                                WHERE CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND DATE(DATAFIMVIGENCIA) AND ATIVO = 1 
                                AND IDGRUPOEMPRESARIAL = {1}", this.GetStringPersistableAttributes(), Instance.IDGrupoEmpresarial);

                return oSQL.Open<ForecastModelo>();
            }
        }

        public List<ForecastModelo> GetByList(long[] IDs)
        {
            // An empty array returns a new empty list without querying, since an empty IN () list
            // would not form a valid statement.
            if (IDs.Length == 0)
                return new List<ForecastModelo>();

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined into the IN list, so {4, 9} becomes IN (4, 9). IDs belonging
                // to another group, or not found, are dropped. Repeated IDs yield one row each.
                // The result can be shorter than the array and is unordered.
                oSQL.SQL = String.Format(
                            @"SELECT {0}
                                FROM FORECASTMODELO
                                WHERE IDFORECASTMODELO IN ({1}) 
                                AND IDGRUPOEMPRESARIAL = {2}", this.GetStringPersistableAttributes(), String.Join(", ", IDs), Instance.IDGrupoEmpresarial);

                return oSQL.Open<ForecastModelo>();
            }
        }
    }
}
