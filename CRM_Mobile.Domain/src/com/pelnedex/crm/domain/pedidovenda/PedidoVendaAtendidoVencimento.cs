/*
 * Maps one due row: its key, a decimal prazo, a date, a value, and troca and dolar flags. It has
 * no IDPEDIDOVENDA column, and its key property name differs from its column name.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    #region Propriedades

    public class PedidoVendaAtendidoVencimento
    {
        [Column("IDPEDIDOVENDAATENDIDOVENCIMENTO")]
        public long idPedidoVendaAtendimentoVencimento { get; set; }

        [Column("PRAZO")]
        public decimal prazo { get; set; }

        [Column("DATA")]
        public DateTime data { get; set; }

        [Column("VALOR")]
        public decimal valor { get; set; }

        [Column("TROCA")]
        public bool troca { get; set; }

        [Column("DOLAR")]
        public bool dolar { get; set; }

    }
    #endregion
}
