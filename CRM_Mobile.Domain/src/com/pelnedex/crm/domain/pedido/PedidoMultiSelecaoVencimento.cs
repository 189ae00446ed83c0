/*
 * Holds one installment of a multi-selection order as a SQLite row: term, amount, seller amount,
 * total, payment-condition ids, delivery location and due dates, plus a second term and due date
 * in the _PCP columns. The flags novo, alterado and excluido and the parcela number carry no
 * Column attribute.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
   public class PedidoMultiSelecaoVencimento
   {
      [Column("IDPEDIDOMULTISELECAOVENCIMENTO")] public long idPedidoMultiSelecaoVencimento { get; set; }
      [Column("IDPEDIDOMULTISELECAO")]           public long idPedidoMultiSelecao  { get; set; }
      [Column("PRAZO")] public decimal? prazo { get; set; }
      /// <summary>
      /// Typed decimal, not DateTime, unlike the data field in PedidoAtendidoVencimento and the
      /// date fields of this class.
      /// </summary>
      [Column("DATA")] public decimal data { get; set; }
      [Column("VALOR")] public decimal? valor { get; set; }
      [Column("VALORVENDEDOR")] public decimal? valorVendedor { get; set; }
      [Column("VALORTOTAL")] public decimal? valorTotal { get; set; }
      [Column("IDPRAZOCONDICAODEPAGAMENTO")]     public long? idPrazoCondicaoDePagamento { get; set; }
      [Column("IDCONDICAODEPAGAMENTO")]          public long? idCondicaoDePagamento { get; set; }
      /// <summary>
      /// The only id here that is non-nullable, so it reads 0 when unset.
      /// </summary>
      [Column("IDLOCALENTREGA")]                 public long idLocalEntrega { get; set; }
      [Column("DATAVENCIMENTO")]                 public DateTime? dataVencimento { get; set; }
      [Column("DATACADASTRO")]                   public DateTime? dataCadastro { get; set; }
      /// <summary>
      /// The property name says prazo while the column says DIASDEVENCIMENTO, so searches by either
      /// name find only one of them.
      /// </summary>
      [Column("DIASDEVENCIMENTO_PCP")] public decimal? prazoPCP { get; set; }
      [Column("DATAVENCIMENTO_PCP")] public DateTime? dataVencimentoPCP { get; set; }

      public bool novo { get; set; }
      public bool alterado { get; set; }
      public bool excluido { get; set; }
      public int parcela { get; set; }

      public PedidoMultiSelecaoVencimento()
      {
      }
   }
}
