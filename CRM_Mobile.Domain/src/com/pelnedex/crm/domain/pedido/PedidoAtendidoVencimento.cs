/*
 * Holds one due installment of a served order: term, due date and amount. It carries only its own
 * id and no column that links it to an order.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
   public class PedidoAtendidoVencimento
   {
      [Column("IDPEDIDOATENDIDOVENCIMENTO")] public long idPedidoAtendimentoVencimento { get; set; }
      [Column("PRAZO")]                      public decimal prazo { get; set; }
      [Column("DATA")]                       public DateTime data { get; set; }
      [Column("VALOR")]                      public decimal valor { get; set; }
      
      public PedidoAtendidoVencimento()
      {
      }
   }
}
