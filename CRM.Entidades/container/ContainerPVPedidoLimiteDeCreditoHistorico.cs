using System;

namespace CRM.Entidades.container
{
    public class ContainerPVPedidoLimiteDeCreditoHistorico
    {
        public long? Codigo { get; set; }
        public DateTime? DataUtilizacao { get; set; }
        public decimal? ValorUtilizado { get; set; }
        public long? IDLIMITECREDITO { get; set; }
        public long? IDPEDIDO { get; set; }
        public long IDPVPEDIDO { get; set; }
    }
}
