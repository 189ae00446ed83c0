/*
 * Maps a report row for one PedidoVenda and its client. It holds the order code, client code and
 * name, document, billing place, address fields, safra, payment condition, dates, note, commodity
 * value, troca link, consultant and signature.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    public class RelatorioPedidoVendaCliente
    {
       [Column("IDPEDIDOVENDA")]
        public long IDPedidoVenda { get; set; }

        [Column("CODIGOPV")]
        public string CodigoPV { get; set; }

        /// <summary>
        /// A decimal, so a client code loses any leading zeros, while the string CPFCNPJ keeps
        /// them.
        /// </summary>
        [Column("CODCLIENTE")]
        public decimal CodCliente { get; set; }

        [Column("CLIENTE")]
        public string Cliente { get; set; }

        [Column("CPFCNPJ")]
        public string CPFCNPJ { get; set; }

        [Column("LOCALFATURAMENTO")]
        public string LocalFaturamento { get; set; }

        [Column("CIDADE_ESTADO")]
        public string Cidade_Estado { get; set; }

        [Column("INSCRICAOESTADUAL")]
        public string InscricaoEstadual { get; set; }

        [Column("CEP")]
        public string CEP { get; set; }

        [Column("LOCAL")]
        public string Local { get; set; }

        [Column("SAFRA")]
        public string Safra { get; set; }

        [Column("CONDICAODEPAGAMENTO")]
        public string CondicaoDePagamento { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("VALORCOMMODITY")]
        public decimal? ValorCommodity { get; set; }

        /// <summary>
        /// Null when the row has no troca link; otherwise it holds the key shared with
        /// PedidoVendaNegociacaoTroca and ImpostoTrocaDoPedido.
        /// </summary>
        [Column("IDPEDIDOVENDANEGOCIACAOTROCA")]
        public long? IDPedidoVendaNegociacaoTroca { get; set; }

        [Column("CONSULTORVENDAS")]
        public string ConsultorVendas { get; set; }

        /// <summary>
        /// Raw BLOB bytes, read the same way as PedidoVenda.assinatura.
        /// </summary>
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }

        /// <summary>
        /// An int rather than a bool, so the column's integer reaches the report unchanged.
        /// </summary>
        [Column("SIMULACAOVENDA")]
        public int SimulacaoVenda { get; set; }
       
    }
}
