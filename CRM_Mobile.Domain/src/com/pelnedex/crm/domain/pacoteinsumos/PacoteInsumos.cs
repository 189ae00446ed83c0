/*
 * Two non-nullable money columns, a price and its dollar value; unset values read 0.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pacoteinsumos
{
    public class PacoteInsumos
    {
        [Column("PRECO")]
        public decimal preco { get; set; }

        [Column("VALOREMDOLAR")]
        public decimal valorEmDolar { get; set; }
    }
}
