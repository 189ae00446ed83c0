/*
 * Maps one named parameter row; its value is kept as text, with the type held beside it as a
 * decimal code.
 */
using SQLite;

namespace com.pelnedex.crm.domain.parametro
{
    public class Parametro
    {
        [Column("ID")]
        public long id { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("VALOR")]
        public string valor { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("TIPO")]
        public decimal tipo { get; set; }
    }
}
