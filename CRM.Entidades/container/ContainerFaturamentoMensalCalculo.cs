using System;

namespace CRM.Entidades.container
{
    public class ContainerFaturamentoMensalCalculo
    {
        public long? IDPRODUTO { get; set; }
        public decimal? VALOR { get; set; }
        public DateTime? DATA { get; set; }
    }
}
