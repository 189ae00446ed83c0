/*
 * Holds a value for each pair of harvest and product class, with no primary key declared.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pedidovenda
{
    public class PotencialCustoPedidoVenda
    {
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
