/*
 * Adds a reader of one decimal value to IRepository<DCSyncId>.
 */
using com.pelnedex.crm.domain.dcsyncid;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dcsyncid
{
    public interface IDCSyncIdRepository : IRepository<DCSyncId>
    {
        decimal findSyncid();
    }
}
