using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Sincronizacoes
    {
        public string CONTA { get; set; }
        public DateTime? DATA { get; set; }
        public long? IDUSUARIO { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public DateTime? DATA_SINCRONIZACOES { get; set; }
        public decimal? QTDE_SINCRONIZACOES { get; set; }
    }
}
