/*
 * Holds one approval decision on an order as a SQLite row: the approving user, the blocking
 * reason, remarks and the approved flag. Its ids default to 0, not -1.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
   public class PedidoAprovacao
   {
      [Column("IDPEDIDOAPROVACAO")]     public long idPedidoAprovacao { get; set; }
      [Column("IDPEDIDO")]              public long idPedido { get; set; }
      [Column("IDUSUARIOAPROVADOR")]    public long idUsuarioAprovador { get; set; }
      [Column("MOTIVOBLOQUEIO")]        public string motivoBloqueio { get; set; }
      [Column("OBSERVACAO")]            public string observacao { get; set; }
      [Column("APROVADO")]              public bool aprovado { get; set; }

      public PedidoAprovacao()
      {
      }
   }
}
