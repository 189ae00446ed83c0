/*
 * Loads a user's saved forecast layout from FORECASTLAYOUT. The synchronous lookup takes the user
 * from the shared context (Contexto.Instance, imported statically), while the async one takes the
 * user ID as an argument. Both open their own ISQLQuery on the DAO's TransactionDB and dispose it
 * after reading.
 */
using static CRM.DAO.Contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ForecastLayoutDAO : AbstractDAO<ForecastLayout>
    {
        public ForecastLayoutDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Retorna o objeto forecastLayout do usuário atual
        /// </summary>
        /// <returns></returns>
        public ForecastLayout GetForecastLayoutByUsuario()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"  SELECT
                                    " + this.GetStringPersistableAttributes() + @"
                                FROM 
                                  FORECASTLAYOUT 
                                WHERE 
                                  IDUSUARIO = @IDUSUARIO
                                ";

                // The user comes from Contexto.Instance.IDUsuario, so the result depends on
                // whichever user the shared context holds at call time.
                oSQL.ParamByName["IDUSUARIO"] = Instance.IDUsuario;

                // Yields at most one layout: the first row, or the default when the user has none.
                // With several rows and no ORDER BY, which row comes first is not fixed.
                return oSQL.OpenFirstOrDefault<ForecastLayout>();
            }
        }

        public async Task<List<ForecastLayout>> GetForecastLayoutByUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"  SELECT
                                    " + this.GetStringPersistableAttributes() + @"
                                FROM 
                                  FORECASTLAYOUT 
                                WHERE 
                                  IDUSUARIO = @IDUSUARIO
                                ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                // Unlike the synchronous lookup, this returns every matching row as a list, empty
                // when the user has no layout.
                return await oSQL.OpenAsync<ForecastLayout>();
            }
        }
    }
}
