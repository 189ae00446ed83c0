using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Atendimentos
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATA { get; set; }
        public decimal? QTDE_ATENDIMENTOS { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public DateTime? DATA_ATENDIMENTOS { get; set; }
    }
}
