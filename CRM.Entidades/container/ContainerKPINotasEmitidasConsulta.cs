using System;

namespace CRM.Entidades.container
{
    public class ContainerKPINotasEmitidasConsulta
    {
        public DateTime? DATA { get; set; }
        public long? IDUSUARIO { get; set; }
        public decimal? VALOR { get; set; }
    }
}
