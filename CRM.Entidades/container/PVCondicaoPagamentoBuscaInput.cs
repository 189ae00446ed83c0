using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    /// <summary>
    /// Filters of the payment-term search of the order screen: the order's price table, or the
    /// stock location and the order's data; DescricaoFiltroRapido narrows by description.
    /// </summary>
    public class PVCondicaoPagamentoBuscaInput
    {
        public long? IDPVTabelaPreco { get; set; }
        public long? IDPVCidade { get; set; }
        public long? IDEstado { get; set; }
        public long? IDPais { get; set; }
        public string Regiao { get; set; }
        public decimal? ValorTotal { get; set; }
        public PVPedidoSituacao? StatusPedido { get; set; }
        public string IDReferenciaCliente { get; set; }
        public List<PVPedidoItem> Itens { get; set; }
        public string DescricaoFiltroRapido { get; set; }
    }
}
