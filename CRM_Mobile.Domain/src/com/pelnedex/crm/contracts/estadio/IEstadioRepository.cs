/*
 * Lists Estadio records filtered by both idGrupoEmpresarial and idSafra.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.estadio;

namespace com.pelnedex.crm.contracts.estadio
{
    public interface IEstadioRepository
    {
        List<Estadio> findEstadios(long idGrupoEmpresarial, long idSafra);
    }
}
