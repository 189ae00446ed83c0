/*
 * Maps the IDUNIFORMIDADE and DESCRICAO columns to a lookup object whose ToString returns only the
 * description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.uniformidade
{
    public class Uniformidade
    {
        [Column("IDUNIFORMIDADE")]
        public long idUniformidade { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
