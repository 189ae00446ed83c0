/*
 * Maps one installment row of a PedidoVenda: prazo and maximum prazo, value and total, two
 * due-date and prazo pairs, registration date and payment condition. It also adds three public
 * bool fields, novo, alterado and excluido, which nothing in this class sets.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    #region Propriedades

    public class PedidoVendaVencimento
    {
        /// <summary>
        /// These are plain fields rather than properties, and they carry no Column attribute.
        /// </summary>
        public bool novo;
        public bool alterado;
        public bool excluido;
        [Column("IDPEDIDOVENDAVENCIMENTO")]
        public long idPedidoVendaVencimento { get; set; } = -1;

        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long? idPrazoCondicaoDePagamento { get; set; }

        [Column("IDPEDIDOVENDA")]
        public long idPedidoVenda { get; set; }

        [Column("PRAZO")]
        public decimal? prazo { get; set; }

        [Column("PRAZOMAXIMO")]
        public decimal? prazoMaximo { get; set; }

        [Column("VALOR")]
        public decimal valor { get; set; }

        [Column("VALORTOTAL")]
        public decimal valorTotal { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? dataVencimento { get; set; }

        /// <summary>
        /// The _PCP date and prazo sit beside dataVencimento and prazo, and the class does not keep
        /// the two pairs in step.
        /// </summary>
        [Column("DATAVENCIMENTO_PCP")]
        public DateTime? dataVencimentoPCP { get; set; }

        [Column("DIASDEVENCIMENTO_PCP")]
        public decimal? prazoPCP { get; set; }

        /// <summary>
        /// Has no Column attribute, so sqlite-net binds it by its own name, parcela. It is an int,
        /// while prazo and valor are decimal.
        /// </summary>
        public int parcela { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? idCondicaoDePagamento { get; set; }
    }
    #endregion
}
