using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes the entries of a forecast template.
    /// </summary>
    public class ForecastModeloRegistroDAO : AbstractDAO<ForecastModeloRegistro>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ForecastModeloRegistroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto ForecastModeloRegistro por ID
        /// </summary>
        /// <param name="IDForecastModeloRegistro"></param>
        /// <returns></returns>
        public ForecastModeloRegistro Get(long IDForecastModeloRegistro)
        {
            return GetGeneric(IDForecastModeloRegistro);
        }

        /// <summary>
        /// Retorna o objeto ForecastModeloRegistro por ID
        /// </summary>
        /// <param name="IDForecastModeloRegistro"></param>
        /// <returns></returns>
        public async Task<ForecastModeloRegistro> GetAsync(long IDForecastModeloRegistro)
        {
            return await GetGenericAsync(IDForecastModeloRegistro);
        }

        /// <summary>
        /// Retorna a lista de objetos ForecastModeloRegistro pelo ID forecast modelo
        /// </summary>
        /// <param name="IDForecastModelo"></param>
        /// <returns></returns>
        public List<ForecastModeloRegistro> GetListByIDForecastModelo(long IDForecastModelo)
        {
            // Each call creates its own query object from the current TransactionDB and disposes
            // of it after reading.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                this.SQLListByIDForecastModelo(oSQL, IDForecastModelo);

                return oSQL.Open<ForecastModeloRegistro>();
            }
        }

        /// <summary>
        /// Retorna the list de objetos ForecastModeloRegistro por ID forecast modelo
        /// </summary>
        /// <param name="IDForecastModelo"></param>
        /// <returns></returns>
        public async Task<List<ForecastModeloRegistro>> GetListByIDForecastModeloAsync(long IDForecastModelo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                this.SQLListByIDForecastModelo(oSQL, IDForecastModelo);

                return await oSQL.OpenAsync<ForecastModeloRegistro>();
            }
        }

        /// <summary>
        /// Retorna do SQL a lista de lista de objetos ForecastModeloRegistro por ID forecast modelo
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDForecastModelo"></param>
        private void SQLListByIDForecastModelo(ISQLQuery oSQL, long IDForecastModelo)
        {
            // There is no ORDER BY, so the order of the entries is not fixed and callers cannot
            // rely on it. There is also no business-group filter; the template ID alone limits the
            // rows. This helper is shared by the sync and async methods, so changing it changes
            // both.
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM FORECASTMODELOREGISTRO
                               WHERE IDFORECASTMODELO = @IDFORECASTMODELO";

            // The template ID is bound as a parameter, not written into the SQL text.
            oSQL.ParamByName["IDFORECASTMODELO"] = IDForecastModelo;
        }

        /// <summary>
        /// Inseri ou atualiza um objeto ForecastModeloRegistro
        /// </summary>
        /// <param name="ForecastModeloRegistro"></param>
        public void Salvar(ForecastModeloRegistro ForecastModeloRegistro)
        {
            // One call covers both insert and update.
            this.SaveChanges(ForecastModeloRegistro);
        }

        public async Task SalvarAsync(ForecastModeloRegistro ForecastModeloRegistro)
        {
            await this.SaveChangesAsync(ForecastModeloRegistro);
        }

        /// <summary>
        /// Remove o objeto ForecastModeloRegistro por ID
        /// </summary>
        /// <param name="IDForecastModeloRegistro"></param>
        public void Remover(long IDForecastModeloRegistro)
        {
            // Takes only the entry's own ID.
            this.Remove(IDForecastModeloRegistro);
        }       
    }
}
