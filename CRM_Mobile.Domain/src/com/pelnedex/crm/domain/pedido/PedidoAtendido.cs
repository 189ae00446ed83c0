/*
 * Holds an order as it was served, as a SQLite row, with billing, delivery and payment-condition
 * ids, total value, remarks and an ERP key. Its state is spread over five separate booleans and a
 * free-text status, and nothing in the class keeps these consistent with each other.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
   public class PedidoAtendido
   {
       [Column("IDPEDIDOATENDIDO")]  public long idPedidoAtendido { get; set; }
       [Column("IDPEDIDO")]          public long idPedido { get; set; }
       /// <summary>
       /// A non-nullable DateTime, unlike the delivery dates in ItemPedido, so an unset value reads
       /// as DateTime.MinValue rather than null.
       /// </summary>
       [Column("DATAENTREGA")]       public DateTime dataEntrega { get; set; }
       /// <summary>
       /// Each flag is stored on its own, so more than one may be true at once; no rule here stops,
       /// for example, both atendido and cancelado being set.
       /// </summary>
       [Column("BLOQUEADO")]         public bool bloqueado { get; set; }
       [Column("APROVADO")]          public bool aprovado { get; set; }
       [Column("PARCIALMENTEATENDIDO")] public bool parcialmenteAtendido { get; set; }
       [Column("ATENDIDO")]          public bool atendido { get; set; }
       [Column("CANCELADO")]         public bool cancelado { get; set; }
       /// <summary>
       /// Free text kept beside the flags above, with no link to them in this class.
       /// </summary>
       [Column("STATUS")]            public string status { get; set; }
       [Column("IDTIPODOCUMENTOCOBRANCA")]public long idTipoDocumentoCobranca { get; set; }
       [Column("DATACADASTRO")]      public DateTime dataCadastro { get; set; }
       [Column("NUMERONOTAFISCAL")]  public string numeroNotaFiscal { get; set; }
       [Column("IDLOCALFATURAMENTO")]public long idLocalFaturamento { get; set; }
       [Column("IDLOCALENTREGA")]    public long idLocalEntrega { get; set; }
       [Column("IDCONDICAODEPAGAMENTO")]public long idCondicaoDePagamento { get; set; }
       [Column("IDFILIALENTREGA")]   public long idFilialEntrega { get; set; }
       [Column("VALORTOTAL")]        public decimal valorTotal { get; set; }
       [Column("OBSERVACAO")]        public string observacao { get; set; }
       [Column("OBSERVACAOAPROVADOR")]public string observacaoAprovador { get; set; }
       [Column("VENCIMENTONOFATURAMENTO")]public bool vencimentoNoFaturamento { get; set; }
       [Column("FRETECIF")]          public bool freteCIF { get; set; }
       /// <summary>
       /// Held as text, not as a number like the other ids.
       /// </summary>
       [Column("CHAVEPEDIDOERP")]    public string chavePedidoErp { get; set; }

       public PedidoAtendido()
      {
      }
   }
}
