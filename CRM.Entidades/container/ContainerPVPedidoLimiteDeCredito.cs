using System;

namespace CRM.Entidades.container
{
    public class ContainerPVPedidoLimiteDeCredito
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDLIMITECREDITO { get; set; }
        public decimal? VALORLIMITEDECREDITOTOTAL { get; set; }
        public decimal? VALORLIMITEDECREDITOSALDOUTILIZADO { get; set; }
        public decimal? VALORLIMITEDECREDITOSALDODISPONIVEL { get; set; }
        public decimal? VALORUTILIZADOCARTEIRA { get; set; }
        public DateTime? DATAVENCIMENTO { get; set; }
        public long? IDFILIAL { get; set; }
    }
}
