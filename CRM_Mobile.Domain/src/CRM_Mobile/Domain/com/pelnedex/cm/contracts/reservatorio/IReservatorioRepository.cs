/*
 * Extends IRepository for Reservatorio with the same parameterless list query offered twice: once
 * blocking, and once as a Task for async callers.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.reservatorio;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.reservatorio
{
    public interface IReservatorioRepository : IRepository<Reservatorio>
    {
        List<Reservatorio> getListaReservatoriosAtivos();
        Task<List<Reservatorio>> getListaReservatoriosAtivosAsync();
    }
}
