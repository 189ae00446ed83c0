using System;

namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaParametroCalculoValorUnitario
    {
        public long IDCondicaoDePagamento { get; set; }
        public long IDTabelaDePreco { get; set; }
        public long IDProduto { get; set; }
        public decimal ValorUnitario { get; set; }
        public DateTime? DataVencimento { get; set; }
        public int CasasDecimais { get; set; }
    }
}
