using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaMapa
    {
        public long IDMAPA { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
    }
}
