/*
 * Saves producer-app notifications, filling in key and timestamp on first save. Both variants ask
 * the base whether the record already exists. If it does not, they take a new
 * IDNotificacaoAppProdutor from Controller.GetNextID and stamp DataHora with the context's current
 * time before SaveChanges runs. A record that already exists keeps its id and original DataHora.
 */
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class NotificacaoAppProdutorDAO : AbstractDAO<NotificacaoAppProdutor>
    {
        public NotificacaoAppProdutorDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        public void Salvar(NotificacaoAppProdutor NotificacaoAppProdutor)
        {
            // The id must be assigned before SaveChanges so the new row is written under the
            // generated key.
            if (!GetGenericExists(NotificacaoAppProdutor))
            {
                NotificacaoAppProdutor.IDNotificacaoAppProdutor = Controller.GetNextID("NOTIFICACAOAPPPRODUTOR", "IDNOTIFICACAOAPPPRODUTOR");
                NotificacaoAppProdutor.DataHora = Contexto.Instance.DataHoraAtual;
            }

            base.SaveChanges(NotificacaoAppProdutor);
        }

        public async Task SalvarAsync(NotificacaoAppProdutor NotificacaoAppProdutor)
        {
            if (!await GetGenericExistsAsync(NotificacaoAppProdutor))
            {
                // GetNextID is called synchronously even in the async path.
                NotificacaoAppProdutor.IDNotificacaoAppProdutor = Controller.GetNextID("NOTIFICACAOAPPPRODUTOR", "IDNOTIFICACAOAPPPRODUTOR");
                NotificacaoAppProdutor.DataHora = Contexto.Instance.DataHoraAtual;
            }

            await base.SaveChangesAsync(NotificacaoAppProdutor);
        }
    }
}
