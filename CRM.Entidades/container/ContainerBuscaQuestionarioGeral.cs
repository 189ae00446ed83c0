using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaQuestionarioGeral
    {
        public long? IDQUESTIONARIOGERAL { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public int? TIPOQUESTIONARIO { get; set; }
    }
}
