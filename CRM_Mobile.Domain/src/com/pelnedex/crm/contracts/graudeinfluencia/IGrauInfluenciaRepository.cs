/*
 * Adds to IRepository<GrauInfluencia> a list of all GrauInfluencia records and one lookup by a
 * long id.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.graudeinfluencia;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.graudeinfluencia
{
    public interface IGrauInfluenciaRepository : IRepository<GrauInfluencia>
    {
        List<GrauInfluencia> findGrausInfluencia();
        GrauInfluencia findGrauInfluencia(long idGrauInfluencia);
    }
}
