using SQLite;

namespace com.pelnedex.crm.domain.DCLOG
{
    /// <summary>
    /// One row of the client change log (DCLOG) waiting to be sent by the sync.
    /// </summary>
    [Table("DCLOG")]
    public class DCLog
    {
        [Column("SYNCID")]
        public decimal syncid { get; set; }
        [Column("ID")]
        public decimal? id { get; set; }
        [Column("TABLENAME")]
        public string tablename { get; set; }
        [Column("COMMAND")]
        public string command { get; set; }
        [Column("LOG")]
        public string log { get; set; }
        [Column("DBID")]
        public decimal? dbid { get; set; }
    }
}
