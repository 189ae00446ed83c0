using SQLite;
namespace com.pelnedex.crm.domain.pragmatableinfo
{
    public class PragmaTableInfo
    {
        [Column("cid")]
        public int cid { get; set; }

        [Column("name")]
        public string name { get; set; }

        [Column("type")]
        public string type { get; set; }

        /// <summary>
        /// 1 when the column is declared NOT NULL, otherwise 0.
        /// </summary>
        [Column("notnull")]
        public int notnull { get; set; }

        [Column("dflt_value")]
        public string dflt_value { get; set; }

        /// <summary>
        /// 0 when the column is not in the primary key, otherwise its 1-based position within the
        /// key.
        /// </summary>
        [Column("pk")]
        public int pk { get; set; }
    }
}
