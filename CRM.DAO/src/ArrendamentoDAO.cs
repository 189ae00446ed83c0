/*
 * Loads one lease (Arrendamento) by ID with an explicit parameterized query rather than the base
 * class's generic loader.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ArrendamentoDAO : AbstractDAO<Arrendamento>
    {
        public ArrendamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
         : base(TransactionDB, Controller)
        {
        }

        public Arrendamento Get(long IDArrendamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ARRENDAMENTO
                           WHERE IDARRENDAMENTO = @IDARRENDAMENTO";
                oSQL.ParamByName["IDARRENDAMENTO"] = IDArrendamento;

                // Returns the first row matching IDARRENDAMENTO, or the default of
                // OpenFirstOrDefault when no lease has that ID.
                return oSQL.OpenFirstOrDefault<Arrendamento>();
            }
        }
    }
}
