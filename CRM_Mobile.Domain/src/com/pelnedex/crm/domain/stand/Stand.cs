/*
 * Maps the IDSTAND and DESCRICAO columns to a lookup object whose ToString returns the description
 * alone.
 */
using SQLite;

namespace com.pelnedex.crm.domain.stand
{
    public class Stand
    {
        [Column("IDSTAND")]
        public long idStand { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
