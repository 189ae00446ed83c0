/*
 * Declares access to DCDataBaseLog records: a delete keyed by a decimal syncId that returns an
 * int, and a lookup filtered by lastClientC and syncid.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.dcdatabaselog;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dcdatabaselog
{
    public interface IDCDataBaseLogRepository : IRepository<DCDataBaseLog>
    {
        int deleteDCDataBaseLog(decimal syncId);
        List<DCDataBaseLog> findDCDataBaseLog(decimal lastClientC, decimal syncid);
    }
}
