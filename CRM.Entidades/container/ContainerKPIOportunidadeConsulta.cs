using System;

namespace CRM.Entidades.container
{
    public class ContainerKPIOportunidadeConsulta
    {
        public DateTime? DATACADASTRO { get; set; }
        public long? IDUSUARIO { get; set; }
        public string CLIENTE { get; set; }
        public decimal? VALORATUALIZADO { get; set; }
    }
}
