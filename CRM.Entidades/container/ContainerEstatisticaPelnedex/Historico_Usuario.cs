using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Usuario
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public bool? ATIVO { get; set; }
        public long IDUSUARIOATIVOHISTORICO { get; set; }
    }
}
