/*
 * Extends IRepository<Socio> with one asynchronous lookup that returns the Socio list for a given
 * idSocio.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.socio;

namespace com.pelnedex.crm.contracts.socio
{
    public interface ISocioRepository : IRepository<Socio>
    {
        Task<List<Socio>> findParceiroSocioAsync(long idSocio);
    }
}
