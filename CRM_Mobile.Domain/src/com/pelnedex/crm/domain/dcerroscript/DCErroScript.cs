/*
 * Maps a stored script with the error text recorded for it, keyed by IDDCERROSCRIPT.
 */
using SQLite;

namespace com.pelnedex.crm.domain.dcerroscript
{
    public class DCErroScript
    {
        [Column("IDDCERROSCRIPT")]
        public long idDCErroScript { get; set; }

        [Column("SCRIPT")]
        public string script { get; set; }

        [Column("ERRO")]
        public string erro { get; set; }
    }
}
