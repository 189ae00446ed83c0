/*
 * Extends IRepository for LocalTipoRestricao with a synchronous list keyed by IDLocal. It also
 * adds a parameterless async fetch that returns TipoRestricaoLocalParceiro records, which is a
 * different entity type from the repository's own.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tiporestricaolocalparceiro;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.localtiporestricao
{
    public interface ILocalTipoRestricaoRepository : IRepository<LocalTipoRestricao>
    {
        Task<List<TipoRestricaoLocalParceiro>> FindListaTipoRestricaoLocalParceiroAsync();
        List<LocalTipoRestricao> GetLocalTipoRestricao(long IDLocal);
    }
}
