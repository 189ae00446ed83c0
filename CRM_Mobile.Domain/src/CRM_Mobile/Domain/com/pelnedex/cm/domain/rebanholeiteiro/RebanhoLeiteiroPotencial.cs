/*
 * Maps a RebanhoLeiteiroPotencial row to SQLite. It holds the herd id, a technology-level id, unit
 * and total potential, and an insemination flag.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro
{
    public class RebanhoLeiteiroPotencial
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("idrebanholeiteiropotencial")]
        public long idrebanholeiteiropotencial { get; set; } = -1;

        [SQLite.Column("idrebanholeiteiro")]
        public long idrebanholeiteiro { get; set; }

        [SQLite.Column("idniveltecnologico")]
        public long idniveltecnologico { get; set; }

        [SQLite.Column("potencial")]
        public decimal potencial { get; set; }

        [SQLite.Column("potencialtotal")]
        public decimal potencialtotal { get; set; }

        /// <summary>
        /// Kept as long here, while RebanhoPotencial stores a column of the same name as decimal.
        /// </summary>
        [SQLite.Column("utilizainseminacaoartificial")]
        public long utilizainseminacaoartificial { get; set; }
    }
}
