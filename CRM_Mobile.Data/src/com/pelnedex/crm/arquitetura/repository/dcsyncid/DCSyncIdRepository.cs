/*
 * Reads and overwrites the sync id stored in DCSYNCID. A single repository instance is created on
 * first access and shared.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.dcsyncid;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.dcsyncid;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.dcsyncid
{
    public partial class DCSyncIdRepository : Repository<DCSyncId>, IDCSyncIdRepository
    {
        private static DCSyncIdRepository _Instance;
        public static DCSyncIdRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCSyncIdRepository();

                return _Instance;
            }
        }

        public decimal findSyncid()
        {
            // Every row is read but only the first is used. An empty or null result returns 0, so
            // 0 also stands for "no sync id stored".
            List<DCSyncId> itens = this.Select<DCSyncId>("SELECT SYNCID FROM DCSYNCID", new object[] { }, null);
            if (itens != null && itens.Count > 0)
            {
                var first = itens.FirstOrDefault();
                return first.syncId;
            }
            return 0;
        }

        public void updateSyncID(decimal syncid)
        {
            object[] parametros = new object[] { syncid };
            // There is no WHERE clause, so every row in DCSYNCID receives the new value.
            Execute("UPDATE DCSYNCID SET SYNCID = ?", parametros, false);
        }
    }
}
