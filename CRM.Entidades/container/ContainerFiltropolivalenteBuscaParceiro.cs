using System;

namespace CRM.Entidades.container
{
    public class ContainerFiltropolivalenteBuscaParceiro
    {
        public string TELEFONE { get; set; }
        public long? IDVINCULOIMOBILIARIO { get; set; }
        public DateTime? DATA { get; set; }
        public DateTime? DATAAPLICACAO { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
