/*
 * Lists the local notifications still waiting to be delivered: the rows of NOTIFICALOCAL whose
 * NOTIFICADO flag is 0. The column list comes from GetStringPersistableAttributes of the
 * AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class NotificaLocalDAO : AbstractDAO<NotificaLocal>
    {
        public NotificaLocalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<List<NotificaLocal>> GetNotificacoesPendentesAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                              FROM NOTIFICALOCAL
                              WHERE NOTIFICADO = 0 ";
                // Rows with any NOTIFICADO value other than 0 are left out.
                return await oSQL.OpenAsync<NotificaLocal>();
            }
        }
    }
}
