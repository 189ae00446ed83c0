/*
 * Reads a nullable decimal from DralaTra and writes inicioProx and finalProx together as a pair.
 */
using com.pelnedex.crm.domain.dralatra;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dralatra
{
    public interface IDralaTraRepository : IRepository<DralaTra>
    {
        decimal? findInicioProxSequence();
        void updateDralaTra(decimal inicioProx, decimal finalProx);
    }
}
