using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    public class PVCampanhaOfertaVolumeFinanceiro
    {
        public List<PVPedidoItem> Itens { get; set; }
        public bool TotalLimiteAtingido { get; set; }
    }
}
