/*
 * Adds to IRepository<GrauEscolaridade> one lookup by a long id.
 */
using com.pelnedex.crm.domain.graudeescolaridade;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.graudeescolaridade
{
    public interface IGrauEscolaridadeRepository : IRepository<GrauEscolaridade>
    {
        GrauEscolaridade GetPorId(long idGrauEscolaridade);
    }
}
