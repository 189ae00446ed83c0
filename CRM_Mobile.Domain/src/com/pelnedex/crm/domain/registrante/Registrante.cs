/*
 * Maps a registrant row, ID and description, from SQLite; ToString shows the description, or null
 * if unset.
 */
using SQLite;

namespace com.pelnedex.crm.domain.registrante
{
    public class Registrante
    {
        [Column("IDREGISTRANTE")]
        public long idRegistrante { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }

    }
}
