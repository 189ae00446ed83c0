using System;

namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaDetalhe
    {
        public string ESTADIO { get; set; }
        public string PROFISSIONAL { get; set; }
        public decimal? PRODUTIVIDADE { get; set; }
        public string PREVISAODECOLHEITA { get; set; }
        public string OBSERVACAO { get; set; }
        public string UNIFORMIDADE { get; set; }
        public string DESENVOLVIMENTO { get; set; }
        public string STAND { get; set; }
        public string PROPRIEDADE { get; set; }
        public string SAFRA { get; set; }
        public string GERMINACAO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public string CLIENTE { get; set; }
    }
}
