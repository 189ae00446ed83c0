/*
 * Extends IRepository<TipoDocumentoCobranca> with a list read. Its id filter defaults to -1 when
 * the caller omits it.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.tipodocumentocobranca;

namespace com.pelnedex.crm.contracts.tipodocumentocobranca
{
    public interface ITipoDocumentoCobrancaRepository : IRepository<TipoDocumentoCobranca>
    {
        List<TipoDocumentoCobranca> findTipoDocumentoCobranca(long idTipoDocumentoCobranca = -1);
    }
}
