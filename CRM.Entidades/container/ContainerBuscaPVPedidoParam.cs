using System;
using System.Collections.Generic;
using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoParam
    {
        public List<long> ListIDUsuarioCadastro { get; set; }
        public List<long> ListIDFiliais { get; set; }
        public DateTime? Periodo { get; set; }
        public PVPedidoSituacao[] ListPVPedidoSituacao { get; set; }
        public PVPedidoSituacao? PVPedidoSituacao { get; set; }
        public long? IDFilial { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDProduto { get; set; }
        public long? IDFilialEntrega { get; set; }
        public string? chaveBusca { get; set; }
        public int? StartRowIndex { get; set; }
        public int? MaximumRows { get; set; }
    }
}
