/*
 * Maps a technology level row with an id, an integer code, a description and an active flag stored
 * as a decimal. ToString returns the description, so a list that displays it shows that text.
 */
namespace com.pelnedex.crm.domain.niveltecnologico
{
    public class NivelTecnologico
    {
        [SQLite.Column("IDNIVELTECNOLOGICO")]
        public long idNivelTecnologico { get; set; }

        [SQLite.Column("CODIGO")]
        public int codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("ATIVO")]
        public decimal ativo { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
