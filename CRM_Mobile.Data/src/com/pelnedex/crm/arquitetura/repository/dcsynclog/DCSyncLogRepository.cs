/*
 * Empties the DCSYNCLOG table or inserts into it with SQL supplied by the caller. One shared
 * instance is created on first access.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.dcsynclog;
using com.pelnedex.crm.domain.dcsynclog;

namespace com.pelnedex.crm.arquitetura.repository.dcsynclog
{
    public partial class DCSyncLogRepository : Repository<DCSyncLog>, IDCSyncLogRepository
    {
        private static DCSyncLogRepository _Instance;
        public static DCSyncLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCSyncLogRepository();

                return _Instance;
            }
        }

        public int deleteDCSyncLog()
        {
            return Execute("DELETE FROM DCSYNCLOG", new object[] { }, false);
        }

        public int insertRegistros(string sql, object[] values)
        {
            // The statement and its values are passed to Insert unchanged, so the caller must
            // supply one value for each placeholder.
            return Insert(sql, values, true, true);
        }
    }
}
