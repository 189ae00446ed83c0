/*
 * Keeps the rows that link forecast configurators to users. SalvarAsync gives an entity whose ID
 * is -1 the ID of an existing row for the same configurator and user, found by
 * GetByConfiguradorAndUsuario, or else a new ID from the controller. It then passes the entity to
 * SaveChangesAsync. GetList and GetListAsync build their query through PreparaSQLGet and return
 * all user links of one configurator. ForecastDAO.GetList reads this same table to decide which
 * forecasts a user may see.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ForecastConfiguradorUsuarioDAO : AbstractDAO<ForecastConfigurador_Usuario>
    {
        public ForecastConfiguradorUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task SalvarAsync(ForecastConfigurador_Usuario ForecastConfigurador_Usuario)
        {
            // The duplicate lookup runs only for -1, so an entity that already carries an ID is
            // saved as it is.
            if (ForecastConfigurador_Usuario.IDForecastConfigurador_Usuario == -1)
            {
                var forecastConfiguradorUsuario = await GetByConfiguradorAndUsuario(ForecastConfigurador_Usuario);
                if (forecastConfiguradorUsuario != null)
                {
                    ForecastConfigurador_Usuario.IDForecastConfigurador_Usuario = forecastConfiguradorUsuario.IDForecastConfigurador_Usuario;
                }
                else
                {
                    // The new ID is requested under this table's name within the same
                    // TransactionDB as the save that follows.
                    ForecastConfigurador_Usuario.IDForecastConfigurador_Usuario = Controller.GetNextID("FORECASTCONFIGURADOR_USUARIO", "", null, TransactionDB);
                }
            }
            await SaveChangesAsync(ForecastConfigurador_Usuario);
        }

        public async Task<ForecastConfigurador_Usuario> GetByConfiguradorAndUsuario(ForecastConfigurador_Usuario ForecastConfigurador_Usuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The configurator ID and user ID are written into the SQL text, and only the
                // first matching row is returned.
                oSQL.SQL = $@"SELECT * FROM FORECASTCONFIGURADOR_USUARIO FCU 
                            WHERE IDFORECASTCONFIGURADOR = {ForecastConfigurador_Usuario.IDForecastConfigurador}
                            AND IDUSUARIO = {ForecastConfigurador_Usuario.IDUsuario}";
                return await oSQL.OpenFirstOrDefaultAsync<ForecastConfigurador_Usuario>();
            }
        }

        public List<ForecastConfigurador_Usuario> GetList(long IDForecastConfigurador_Usuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDForecastConfigurador_Usuario);
                return oSQL.Open<ForecastConfigurador_Usuario>();
            }
        }

        public async Task<List<ForecastConfigurador_Usuario>> GetListAsync(long IDForecastConfigurador_Usuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDForecastConfigurador_Usuario);
                // Awaiting inside the using block keeps the query object alive until the list has
                // been read.
                return await oSQL.OpenAsync<ForecastConfigurador_Usuario>();
            }
        }

        /// <summary>
        /// The value passed in is compared with the IDFORECASTCONFIGURADOR column, so GetList and
        /// GetListAsync return the user rows of that configurator.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long IDForecastConfigurador_Usuario)
        {
            oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                               FROM FORECASTCONFIGURADOR_USUARIO
                            WHERE IDFORECASTCONFIGURADOR = @IDFORECASTCONFIGURADOR";
            oSQL.ParamByName["IDFORECASTCONFIGURADOR"] = IDForecastConfigurador_Usuario;
        }
    }
}
