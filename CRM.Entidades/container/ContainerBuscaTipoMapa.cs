using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaTipoMapa
    {
        public long IDTIPOMAPA { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
    }
}
