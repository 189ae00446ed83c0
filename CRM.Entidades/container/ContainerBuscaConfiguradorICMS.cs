using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorICMS
    {
        public long? IDCONFIGURADORICMS { get; set; }
        public string DESCRICAO { get; set; }
        public string CODIGO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public string VIGENTE { get; set; }
        public string ESTADOORIGEM { get; set; }
        public string ESTADODESTINO { get; set; }
        public int? TIPOICMS { get; set; }
    }
}
