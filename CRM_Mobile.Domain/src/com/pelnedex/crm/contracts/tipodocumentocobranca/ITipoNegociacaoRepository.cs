/*
 * Extends IRepository<TipoNegociacao> with one unfiltered list read. It lives in the
 * tipodocumentocobranca namespace, so callers import that namespace.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.tiponegociacao;

namespace com.pelnedex.crm.contracts.tipodocumentocobranca
{
    public interface ITipoNegociacaoRepository : IRepository<TipoNegociacao>
    {
        List<TipoNegociacao> findTipoNegociacao();
    }
}
