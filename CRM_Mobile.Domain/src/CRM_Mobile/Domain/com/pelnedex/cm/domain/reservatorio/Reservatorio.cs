/*
 * Maps a Reservatorio row keyed by idReservatorio to SQLite. The ativo and regulamentado flags are
 * held as decimals rather than bools, and ToString shows descricao.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.reservatorio
{
    public class Reservatorio
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDRESERVATORIO")]
        public long idReservatorio { get; set; }

        [SQLite.Column("CODIGO")]
        public int codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("ATIVO")]
        public decimal ativo { get; set; }

        [SQLite.Column("REGULAMENTADO")]
        public decimal regulamentado { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
