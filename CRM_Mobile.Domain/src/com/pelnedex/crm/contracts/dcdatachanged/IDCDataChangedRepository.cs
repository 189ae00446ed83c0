/*
 * Declares access to DCDataChanged records: a delete keyed by a decimal syncId that returns an
 * int, and a lookup filtered by lastClientC and syncid.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dcdatachanged
{
    public interface IDCDataChangedRepository : IRepository<DCDataChanged>
    {
        int deleteDCDataChanged(decimal syncId);
        List<DCDataChanged> findDCDataChanged(decimal lastClientC, decimal syncid);
    }
}
