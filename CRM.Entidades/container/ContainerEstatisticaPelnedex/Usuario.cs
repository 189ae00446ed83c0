using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Usuario
    {
        public long IDUSUARIO { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public bool? ATIVO { get; set; }
        public DateTime? DATACADASTRO { get; set; }
    }
}
