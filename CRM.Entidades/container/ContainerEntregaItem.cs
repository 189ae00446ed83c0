using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A delivery point with its location (as text coordinates, as LOCAL keeps them).
    /// </summary>
    public class ContainerLocalizacaoEntrega
    {
        public long? IDPontoDeEntrega { get; set; }
        public string DescricaoPontoEntrega { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>
    /// The delivery forecast of an order item: its breakdown in dated quantities.
    /// </summary>
    public class PVPrevisaoEntregaItem
    {
        public long IDPVPedidoItem { get; set; }
        public List<PVPrevisaoEntregaDesdobramento> PVPrevisaoEntregaDesdobramento { get; set; } = new List<PVPrevisaoEntregaDesdobramento>();
    }

    /// <summary>
    /// A dated quantity of an item's delivery forecast.
    /// </summary>
    public class PVPrevisaoEntregaDesdobramento
    {
        public DateTime? DataPrevisao { get; set; }
        public decimal Quantidade { get; set; }
    }

    /// <summary>
    /// Which delivery data the item screen works out: the forecast, and the distances and
    /// modalities by route or by delivery point.
    /// </summary>
    public class PVEntregaParametro
    {
        public bool BuscaPrevisaoEntrega { get; set; }
        public bool EntregaDistanciaRota { get; set; }
        public bool EntregaDistanciaPontoEntrega { get; set; }
        public bool EntregaModalidadesRota { get; set; }
        public bool EntregaModalidadesPonto { get; set; }
    }
}
