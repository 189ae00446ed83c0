/*
 * Pairs an order with one item. The constructor creates both, so neither starts null.
 */
namespace com.pelnedex.crm.domain.pedido
{
   public  class PedidoMultiSeletor1
    {
       public PedidoMultiSeletor1()
       {
           pedido = new Pedido();
           itemPedido = new ItemPedido(); 
       }
       public Pedido pedido { get; set; }
       public ItemPedido itemPedido { get; set; }
    }
}
