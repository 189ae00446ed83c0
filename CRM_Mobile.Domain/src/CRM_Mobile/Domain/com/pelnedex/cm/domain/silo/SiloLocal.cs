/*
 * Maps a silo paired with one of its locals and holds both names. ToString shows the local name,
 * and idSilo starts at -1.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.silo
{
    public class SiloLocal
    {
        [SQLite.Column("IDSILO")]
        public long idSilo { get; set; } = -1;

        [SQLite.Column("IDLOCAL")]
        public long idLocal { get; set; }

        [SQLite.Column("SILO")]
        public string Silo { get; set; }

        [SQLite.Column("SILO_LOCAL")]
        public string Local { get; set; }

        public override string ToString()
        {
            return Local;
        }
    }
}
