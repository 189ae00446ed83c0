using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaMetasPorIndicadores
    {
        public long? IDMETAPORINDICADOR { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public string INDICADORENUM { get; set; }
    }
}
