using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaJornadaDeTrabalho
    {
        public long? IDJORNADADETRABALHO { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public decimal? TOTALHORASJORNADA { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
    }
}
