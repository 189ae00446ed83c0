/*
 * Extends IRepository<Cultura> with a list of all Cultura records and a single lookup by a
 * nullable id.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.cultura
{
    public interface ICulturaRepository : IRepository<Cultura>
    {
        List<Cultura> findCulturas();
        Cultura findCultura(long? idCultura);
    }
}
