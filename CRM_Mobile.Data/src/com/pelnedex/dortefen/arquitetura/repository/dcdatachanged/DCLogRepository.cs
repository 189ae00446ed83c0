/*
 * Reads and deletes DCLOG rows by sync id through the inherited Execute and Select helpers, using
 * one lazily created shared instance.
 */
using com.pelnedex.crm.domain.DCLOG;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository;

namespace com.pelnedex.dortefen.arquitetura.repository.dcdatachanged
{
    public class DCLogRepository : Repository
    {
        //Singleton
        private static DCLogRepository _Instance;
        public static DCLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DCLogRepository();
                }
                return _Instance;
            }
        }

        public int deleteDCLog(decimal syncId)
        {
      
            // Deletes rows up to and including syncId.
            return Execute("DELETE FROM DCLOG WHERE SYNCID <= ?",
                 new object[] { syncId }, false);
        }

        public List<DCLog> findDCDataChanged(decimal lastClientC, decimal syncid)
        {
            object[] arg = { lastClientC , syncid };
            // Both bounds are exclusive: with 5 and 9, rows with sync ids 6 to 8 come back;
            // adjacent bounds yield none.
            return Select<DCLog>("SELECT LOG, syncid, id, tablename, command, dbid FROM DCLOG WHERE SYNCID > ? AND SYNCID < ? ", arg, null);
        }
    }
}
