/*
 * Maps the IDDESENVOLVIMENTO and DESCRICAO columns to a lookup object whose ToString returns only
 * the description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.desenvolvimento
{
    public class Desenvolvimento
    {
        [Column("IDDESENVOLVIMENTO")]
        public long idDesenvolvimento { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
