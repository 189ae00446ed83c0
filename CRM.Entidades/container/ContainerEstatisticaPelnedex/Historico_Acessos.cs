using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Acessos
    {
        public long? IDUSUARIO { get; set; }
        public long? IDFILIAL { get; set; }
        public long? IDPERFILACESSOWEB { get; set; }
        public DateTime? DATA { get; set; }
        public string CONTA { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public DateTime? DATA_ACESSOS { get; set; }
        public decimal? QTDE_ACESSOS { get; set; }
    }
}
