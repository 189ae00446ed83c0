/*
 * Maps a commitment level row: id, description and short code. ToString returns the description,
 * so code that prints or lists the object shows that text.
 */
namespace com.pelnedex.crm.domain.niveldecomprometimento
{
    public class NivelDeComprometimento
    {
        [SQLite.Column("IDNIVELDECOMPROMETIMENTO")]
        public long idNivelDeComprometimento { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("SIGLA")]
        public string sigla { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
