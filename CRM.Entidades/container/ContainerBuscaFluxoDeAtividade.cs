using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividade
    {
        public long? IDFLUXODEATIVIDADE { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public string PREVISAODURACAODIAS { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
    }
}
