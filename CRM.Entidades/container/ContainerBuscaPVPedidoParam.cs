using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoParam
    {
        public List<long> ListIDUsuarioCadastro { get; set; }
        public List<long> ListIDFiliais { get; set; }
        public string Periodo { get; set; }
        public string ListPVPedidoSituacao { get; set; }
        public int PVPedidoSituacao { get; set; }
        public long? IDFilial { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDProduto { get; set; }
        public long? IDFilialEntrega { get; set; }
        public string? chaveBusca { get; set; }
        public string StartRowIndex { get; set; }
        public string MaximumRows { get; set; }
    }
}
