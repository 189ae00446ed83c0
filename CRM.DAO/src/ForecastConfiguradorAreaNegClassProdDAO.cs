/*
 * Stores and reads the rows that link a forecast configurator to a business area and a product
 * class. SalvarAsync gives an entity whose ID is -1 the ID of an existing row with the same
 * configurator, area and class, found through GetByConfiguradorAndAreaDeNegocioAndClasse. When no
 * such row exists it takes a new ID from the controller, and then it hands the entity to
 * SaveChangesAsync. GetList and GetListAsync share PreparaSQLGet, so both return the same link
 * rows of one configurator. All queries run on the DAO's TransactionDB.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ForecastConfiguradorAreaNegClassProdDAO : AbstractDAO<ForecastConfigurador_AreaNeg_ClassProd>
    {
        public ForecastConfiguradorAreaNegClassProdDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task SalvarAsync(ForecastConfigurador_AreaNeg_ClassProd ForecastConfigurador_AreaNeg_ClassProd)
        {
            // Only an ID of -1 starts the lookup, and any other ID reaches SaveChangesAsync
            // unchanged. Reusing a matching row's ID means that saving the same configurator, area
            // and class twice carries one ID into the save, not two.
            if (ForecastConfigurador_AreaNeg_ClassProd.IDForecastConfigurador_AreaNeg_ClassProd == -1)
            {
                var forecastConfiguradorAreaNegClassProd = await GetByConfiguradorAndAreaDeNegocioAndClasse(ForecastConfigurador_AreaNeg_ClassProd);
                if (forecastConfiguradorAreaNegClassProd != null)
                {
                    ForecastConfigurador_AreaNeg_ClassProd.IDForecastConfigurador_AreaNeg_ClassProd = forecastConfiguradorAreaNegClassProd.IDForecastConfigurador_AreaNeg_ClassProd;
                }
                else
                {
                    // The new ID is requested under this table's name, on the same TransactionDB
                    // that the save below uses.
                    ForecastConfigurador_AreaNeg_ClassProd.IDForecastConfigurador_AreaNeg_ClassProd = Controller.GetNextID("FORECASTCONFIGURADOR_AREANEG_CLASSPROD", "", null, TransactionDB);
                }
            }
            await SaveChangesAsync(ForecastConfigurador_AreaNeg_ClassProd);
        }

        public async Task<ForecastConfigurador_AreaNeg_ClassProd> GetByConfiguradorAndAreaDeNegocioAndClasse(ForecastConfigurador_AreaNeg_ClassProd ForecastConfigurador_AreaNeg_ClassProd)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The three key values are written straight into the SQL text. Only the first
                // matching row is returned.
                oSQL.SQL = $@"SELECT * FROM FORECASTCONFIGURADOR_AREANEG_CLASSPROD FCAC
                            WHERE IDFORECASTCONFIGURADOR = {ForecastConfigurador_AreaNeg_ClassProd.IDForecastConfigurador}
                            AND IDAREADENEGOCIO = {ForecastConfigurador_AreaNeg_ClassProd.IDAreaDeNegocio}
                            AND IDCLASSEDEPRODUTO = {ForecastConfigurador_AreaNeg_ClassProd.IDClasseDeProduto}";
                return await oSQL.OpenFirstOrDefaultAsync<ForecastConfigurador_AreaNeg_ClassProd>();
            }
        }

        public List<ForecastConfigurador_AreaNeg_ClassProd> GetList(long IDForecastConfigurador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDForecastConfigurador);
                return oSQL.Open<ForecastConfigurador_AreaNeg_ClassProd>();
            }
        }

        public async Task<List<ForecastConfigurador_AreaNeg_ClassProd>> GetListAsync(long IDForecastConfigurador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDForecastConfigurador);
                // The query is awaited inside the using block, so the ISQLQuery is disposed only
                // after the rows have been read.
                return await oSQL.OpenAsync<ForecastConfigurador_AreaNeg_ClassProd>();
            }
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long IDForecastConfigurador)
        {
            // GetStringPersistableAttributes supplies the column list, and the configurator ID is
            // bound as a parameter rather than written into the text.
            oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                               FROM FORECASTCONFIGURADOR_AREANEG_CLASSPROD
                            WHERE IDFORECASTCONFIGURADOR = @IDFORECASTCONFIGURADOR";
            oSQL.ParamByName["IDFORECASTCONFIGURADOR"] = IDForecastConfigurador;
        }
    }
}
