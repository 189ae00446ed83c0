/*
 * Maps one installment of an order, linked by idPedido. It holds the amount, total, term and due
 * date, plus a second days count and due date under the _PCP columns beside the payment-condition
 * ids.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
    public class PedidoVencimento
    {
        /// <summary>
        /// A new instance holds -1 here until assigned or loaded from IDPEDIDOVENCIMENTO.
        /// </summary>
        [Column("IDPEDIDOVENCIMENTO")]
        public long idPedidoVencimento { get; set; } = -1;
        [Column("IDPEDIDO")]        
        public long idPedido { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }
        [Column("VALOR")]
        public decimal? valor { get; set; }
        [Column("VALORTOTAL")]
        public decimal? valorTotal { get; set; }
        [Column("PRAZO")]
        public decimal? prazo { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? dataVencimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? idCondicaoDePagamento { get; set; }
        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long? idPrazoCondicaoDePagamento { get; set; }
        /// <summary>
        /// PRAZO and DIASDEVENCIMENTO_PCP are stored separately, as are DATAVENCIMENTO and
        /// DATAVENCIMENTO_PCP.
        /// </summary>
        [Column("DIASDEVENCIMENTO_PCP")]
        public decimal? prazoPCP { get; set; }
        [Column("DATAVENCIMENTO_PCP")]
        public DateTime? dataVencimentoPCP { get; set; }
        /// <summary>
        /// parcela and the three state flags have no Column attribute. novo starts false here,
        /// unlike Pedido.novo.
        /// </summary>
        public int parcela { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
