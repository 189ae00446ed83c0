/*
 * Loads every CampoDemonstrativoLog row tied to one CampoDemonstrativo id, using the query helpers
 * from the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoLogDAO : AbstractDAO<CampoDemonstrativoLog>
    {
        public CampoDemonstrativoLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        public async Task<System.Collections.Generic.List<CampoDemonstrativoLog>> GetLogsPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The alias "C" passed for the column list must match the table alias in the FROM
                // clause.
                oSQL.SQL = "SELECT  " + GetStringPersistableAttributes("C") + " FROM CAMPODEMONSTRATIVOLOG C WHERE C.IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                // Awaiting inside the using block keeps the query open until the results are read.
                return await oSQL.OpenAsync<CampoDemonstrativoLog>(false);
            }

        }
    }
}
