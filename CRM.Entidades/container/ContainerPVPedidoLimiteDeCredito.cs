using System;

namespace CRM.Entidades.container
{
    public class ContainerPVPedidoLimiteDeCredito
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDLIMITECREDITO { get; set; }
        public string VALORLIMITEDECREDITOTOTAL { get; set; }
        public string VALORLIMITEDECREDITOSALDOUTILIZADO { get; set; }
        public string VALORLIMITEDECREDITOSALDODISPONIVEL { get; set; }
        public string VALORUTILIZADOCARTEIRA { get; set; }
        public DateTime? DATAVENCIMENTO { get; set; }
        public long? IDFILIAL { get; set; }
    }
}
