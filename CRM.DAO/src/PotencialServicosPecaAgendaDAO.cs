/*
 * Reads and saves POTENCIALSERVICOSPECASAGENDA rows, selecting either by the row's own ID or by
 * IDPOTENCIALSERVICOSPECAS. Both reads select every column with * and interpolate the ID into the
 * SQL, while saving goes through the base class's synchronous SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PotencialServicosPecaAgendaDAO : AbstractDAO<PotencialServicosPecasAgenda>
    {
        public PotencialServicosPecaAgendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// A null idpotencial drops the WHERE clause and returns every row of the table. A value
        /// filters on the row's own ID column.
        /// </summary>
        public List<PotencialServicosPecasAgenda> GetPotencialAgenda(long? idpotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                var conditionPoten = idpotencial != null ? $" WHERE IDPOTENCIALSERVICOSPECASAGENDA = {idpotencial}" : "";

                oSQL.SQL = @"SELECT * FROM POTENCIALSERVICOSPECASAGENDA " + conditionPoten;

                return oSQL.Open<PotencialServicosPecasAgenda>();
            }
        }
        /// <summary>
        /// Filters on IDPOTENCIALSERVICOSPECAS. idpotencial needs a value, because a null
        /// interpolates as empty text and leaves the comparison with nothing on its right side.
        /// </summary>
        public List<PotencialServicosPecasAgenda> GetPotencialAgendaParaPotencial(long? idpotencial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

              
                oSQL.SQL = $@"SELECT * FROM POTENCIALSERVICOSPECASAGENDA WHERE IDPOTENCIALSERVICOSPECAS = {idpotencial}";

                return oSQL.Open<PotencialServicosPecasAgenda>();
            }
        }

        public void SalvarPotencial(PotencialServicosPecasAgenda potencial)
        {
            this.SaveChanges(potencial);
        }

    }
}
