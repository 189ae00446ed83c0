using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPropostaCreditoParam
    {
        public long? IDParceiro { get; set; }
        public DateTime? PeriodoInicial { get; set; }
        public DateTime? PeriodoFinal { get; set; }
    }
}
