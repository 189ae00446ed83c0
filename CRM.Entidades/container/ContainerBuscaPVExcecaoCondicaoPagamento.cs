using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVExcecaoCondicaoPagamento
    {
        public long? IDPVEXCECAOCONDICAOPAGAMENTO { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public string CONDICAOPAGAMENTO { get; set; }
    }
}
