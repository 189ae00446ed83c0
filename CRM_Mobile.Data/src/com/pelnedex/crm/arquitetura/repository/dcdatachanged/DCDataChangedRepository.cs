/*
 * Reads and rewrites rows of the DCDATACHANGED table, keyed by SYNCID, by handing SQL to the
 * Select and Execute methods it inherits from Repository. A single instance is created on first
 * access and shared. Callers can read rows between two sync ids, clear rows up to one, move rows
 * from one sync id to another, or read each row with its matching DCDATABASELOG entry. MigraToTemp
 * copies the table into DCDATACHANGED_TMP, and DropTemp removes that copy.
 */
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.dcdatachanged;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.dcdatachanged
{
    public partial class DCDataChangedRepository : Repository<DCDataChanged>, IDCDataChangedRepository
    {
        private static DCDataChangedRepository _Instance;
        /// <summary>
        /// Created on the first read of this property, then the same instance is returned each time
        /// after that.
        /// </summary>
        public static DCDataChangedRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCDataChangedRepository();

                return _Instance;
            }
        }

        public int deleteDCDataChanged(decimal syncId)
        {
            // Removes every row whose SYNCID is at or below the given value. For example, syncId
            // 50 deletes rows 1 to 50 and keeps row 51.
            return Execute("DELETE FROM DCDATACHANGED WHERE SYNCID <= ?", new object[] { syncId }, false);
        }

        public int deleteAll()
        {
            return Execute("DELETE FROM DCDATACHANGED", new object[] { }, false);
        }

        public List<DCDataChanged> findDCDataChanged(decimal lastClientC, decimal syncid)
        {
            object[] parametros = new object[] { lastClientC, syncid };
            // Both bounds are exclusive. lastClientC 10 with syncid 15 returns rows 11 to 14, and
            // equal bounds return no rows.
            string sql = "SELECT XML, syncid, id, tablename, command, dbid FROM DCDATACHANGED WHERE SYNCID > ? AND SYNCID < ? ";

            return Select<DCDataChanged>(sql, parametros, null);
        }

        public List<DCDataChanged> findOrderId()
        {
            object[] parametros = new object[] { };
            // Rows are grouped by COMMAND in ascending order, and within each command the highest
            // ID comes first.
            string sql = "SELECT SYNCID, ID, TABLENAME, COMMAND, DBID, XML FROM DCDATACHANGED ORDER BY COMMAND ASC, ID DESC";

            return Select<DCDataChanged>(sql, parametros, null);
        }

        public void updateSyncid(decimal syncid, decimal syncidnovo)
        {
            // The new value comes first because the SET placeholder comes before the WHERE
            // placeholder. Every row carrying the old SYNCID is moved to the new one.
            object[] parametros = new object[] { syncidnovo, syncid };
            string sql = "UPDATE DCDATACHANGED SET SYNCID = ? WHERE SYNCID = ?";

            Execute(sql, parametros, false);
        }

        public List<DCDataChanged> DCDataChanged()
        {
            // The inner join keeps only changed rows that have a log row with the same SYNCID, and
            // it repeats a row when several log rows share that SYNCID. The log text is aliased
            // XML so that it fills the XML field.
            const string SQL = @"
               select dc.syncid, dc.id, dc.tablename, dc.command, dl.log AS XML
                 from dcdatachanged dc
                inner join dcdatabaselog dl on dl.syncid = dc.syncid";

            return Select<DCDataChanged>(SQL, (object[])null, null);
        }

        public void MigraToTemp()
        {
            object[] parametros = new object[] { };
            // CREATE TABLE fails when DCDATACHANGED_TMP already exists, so DropTemp must run
            // before this is called again.
            string sql = "CREATE TABLE DCDATACHANGED_TMP AS SELECT SYNCID, ID, TABLENAME, COMMAND, DBID, XML FROM DCDATACHANGED";

            Execute(sql, parametros, false);
        }

        public void DropTemp()
        {
            object[] parametros = new object[] { };
            string sql = "DROP TABLE DCDATACHANGED_TMP";

            Execute(sql, parametros, false);
        }
    }
}
