using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerInformacoesAprovacaoEtapa
    {
        public List<ContainerBuscaPVPedidoInformacoesAprovacao> Aprovacoes { get; set; }
        public string EtapaDescricao { get; set; }
        public string Situacao { get; set; }
        public long IDPVPedidoBloqueioEtapa { get; set; }
    }
}
