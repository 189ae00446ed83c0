using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaCampanhaOfertaParam
    {
        public List<ContainerPVPedidoItemCampanhaOferta> Items { get; set; }
        public decimal? TabelaDePrecoId { get; set; }
        public string ClienteId { get; set; }
        public long NumeroLote { get; set; }
        public List<PVCampanhaOferta> ListCampanhas { get; set; }
        public PVCampanhaOferta PVCampanhaOferta { get; set; }
        public List<ContainerBuscaPVCampanhaOfertaRetorno> ListRetorno { get; set; }
        public long? IDfilial { get; set; }
        public List<Pedido> ItensPedido { get; set; }
    }
}
