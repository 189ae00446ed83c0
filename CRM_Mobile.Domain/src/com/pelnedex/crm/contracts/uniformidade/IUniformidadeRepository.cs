/*
 * Declares one read that returns the Uniformidade records for a given business-group id.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.uniformidade;

namespace com.pelnedex.crm.contracts.uniformidade
{
    public interface IUniformidadeRepository
    {
        List<Uniformidade> findUniformidades(long idGrupoEmpresarial);
    }
}
