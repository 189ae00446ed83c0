/*
 * Groups a product class id and name with four decimal amounts (valorTotal, custo, potencial,
 * customshare); unlike its neighbours, it carries no sqlite-net Column attributes.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    public class CustoPorAreaPedidoVenda
    {
        public long idClasseDeProduto { get; set; }
        public string classeDeProduto { get; set; }
        public decimal valorTotal { get; set; }
        public decimal custo { get; set; }
        public decimal potencial { get; set; }
        public decimal customshare { get; set; }
    }
}
