/*
 * Maps a report row to two flags, Troca and Dolar, kept as int rather than bool.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using SQLite;

    public class RelatorioPedidoVendaIdentificacao
    {
       

        [Column("TROCA")]
        public int Troca { get; set; }

        [Column("DOLAR")]
        public int Dolar { get; set; }
    }
}
