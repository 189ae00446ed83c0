using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Pedidos
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATA { get; set; }
        public decimal? QTDE_PED { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public DateTime? DATA_PEDIDOS { get; set; }
        public decimal? QTDE_PEDIDOS { get; set; }
        public string MODELO_PEDIDO { get; set; }
        public decimal? QTDE_PED_NOVO { get; set; }
    }
}
