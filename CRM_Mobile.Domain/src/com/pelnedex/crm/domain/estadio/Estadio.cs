/*
 * Maps a stage lookup whose id comes from the IDESTAGIO column; ToString joins sigla and
 * descricao, so "A" and "B" give "A - B".
 */
using SQLite;

namespace com.pelnedex.crm.domain.estadio
{
    public class Estadio
    {
        [Column("IDESTAGIO")]
        public long idEstadio { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("SIGLA")]
        public string sigla { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - {1}", sigla, descricao);
        }
    }
}
