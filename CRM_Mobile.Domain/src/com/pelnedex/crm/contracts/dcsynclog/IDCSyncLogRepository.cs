/*
 * Declares a parameterless delete and insertRegistros, which takes SQL text with an object array
 * of values.
 */
using com.pelnedex.crm.domain.dcsynclog;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dcsynclog
{
    public interface IDCSyncLogRepository : IRepository<DCSyncLog>
    {
        int deleteDCSyncLog();
        int insertRegistros(string sql, object[] values);
    }
}
