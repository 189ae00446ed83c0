/*
 * Maps a degenerative occurrence row by id and description, plus a check flag with no column of
 * its own. ToString returns the description.
 */
namespace com.pelnedex.crm.domain.ocorrenciadegenerativa
{
    public class OcorrenciaDegenerativa
    {
        [SQLite.Column("IDOCORRENCIADEGENERATIVA")]
        public long idOcorrenciaDegenerativa { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }
        public bool check { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
