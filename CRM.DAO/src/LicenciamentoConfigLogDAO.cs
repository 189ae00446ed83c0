/*
 * Returns, as LicenciamentoConfigLog objects, the LICENCIAMENTOCONFIGLOG rows whose DECRIPTADO
 * column is 0, with no other filter and no ordering.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class LicenciamentoConfigLogDAO : AbstractDAO<LicenciamentoConfigLog>
    {
        public LicenciamentoConfigLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<LicenciamentoConfigLog> GetListParaDecriptar()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The filter value is a literal in the SQL, so no parameters are set.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM LICENCIAMENTOCONFIGLOG WHERE DECRIPTADO = 0";

                return oSQL.Open<LicenciamentoConfigLog>();
            }
        }
    }
}
