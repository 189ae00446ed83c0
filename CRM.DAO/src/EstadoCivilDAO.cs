/*
 * Reads marital-status records, either one by id through the generic AbstractDAO lookup or as a
 * list searched and sorted by description.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class EstadoCivilDAO : AbstractDAO<Estadocivil>
    {
        public EstadoCivilDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async System.Threading.Tasks.Task<Estadocivil> GetAsync(long IDEstadoCivil)
        {
            return await GetGenericAsync(IDEstadoCivil);
        }

        public List<Estadocivil> GetListEstadosCivil(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string filtro = string.Empty;
                // A null or empty q adds no WHERE clause, so every marital status is returned in
                // description order.
                if (!string.IsNullOrEmpty(q))
                {
                    filtro = " WHERE UPPER(EC.DESCRICAO) LIKE @DESCRICAO";
                }
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("EC") + @"
                                           FROM ESTADOCIVIL EC
                                           " + filtro + @"
                                           ORDER BY EC.DESCRICAO";
                if (!string.IsNullOrEmpty(q))
                {
                    // Both sides are upper-cased and q is wrapped in wildcards. For example, q =
                    // "cas" becomes %CAS% and matches any description containing those letters,
                    // whatever their case.
                    oSQL.ParamByName["DESCRICAO"] = "%" + q.ToUpper() + "%";
                }
                return oSQL.Open<Estadocivil>();
            }
        }

    }
}
