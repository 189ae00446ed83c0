/*
 * Reads and saves the forecast configurator of the current business group, which is taken from
 * Contexto.Instance.IDGrupoEmpresarial. Get, GetAsync and the lookup in SalvarAsync all build
 * their query with PreparaSQLGet. As a result, a configurator whose ID is -1 takes the ID of the
 * group's existing row when there is one, or a new controller ID otherwise, before
 * SaveChangesAsync runs.
 */
using System;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ForecastConfiguradorDAO : AbstractDAO<ForecastConfigurador>
    {
        public ForecastConfiguradorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task SalvarAsync(ForecastConfigurador ForecastConfigurador)
        {
            // The lookup filters only on the group, so a second new configurator for the same
            // group carries the first one's ID instead of getting another.
            if (ForecastConfigurador.IDForecastConfigurador == -1)
            {
                var forecastConfigurador = await GetAsync();
                if (forecastConfigurador != null)
                {
                    ForecastConfigurador.IDForecastConfigurador = forecastConfigurador.IDForecastConfigurador;
                }
                else
                {
                    ForecastConfigurador.IDForecastConfigurador = Controller.GetNextID("FORECASTCONFIGURADOR", "", null, TransactionDB); ;
                }
            }
            await SaveChangesAsync(ForecastConfigurador);
        }

        public ForecastConfigurador Get()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.OpenFirstOrDefault<ForecastConfigurador>();
            }
        }

        public async Task<ForecastConfigurador> GetAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ForecastConfigurador>();
            }
        }

        private void PreparaSQLGet(ISQLQuery oSQL)
        {
            // No parameter is bound here: the group ID is written into the SQL text, and callers
            // take the first row returned.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM FORECASTCONFIGURADOR 
                            WHERE IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";
        }
    }
}
