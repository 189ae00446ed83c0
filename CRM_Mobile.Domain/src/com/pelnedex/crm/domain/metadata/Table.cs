/*
 * Holds one row of SQLite's sqlite_master schema table: the object's type, its name, its owning
 * table, its root page and the SQL statement that created it.
 */
namespace com.pelnedex.crm.domain.metadata
{
    public class Table
    {
        [SQLite.Column("type")]
        public string type { get; set; }

        [SQLite.Column("name")]
        public string name { get; set; }

        [SQLite.Column("tbl_name")]
        public string tblname { get; set; }

        [SQLite.Column("rootpage")]
        public decimal rootpage { get; set; }

        [SQLite.Column("sql")]
        public string sql { get; set; }
    }
}
