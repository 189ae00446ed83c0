namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaOrdemAprovacao
    {
        public int? TIPOBLOQUEIO { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public long? IDFILIAL { get; set; }
        public decimal? LIBERADO { get; set; }
        public long? IDITEMPEDIDOVENDA { get; set; }
        public long? idPEDIDOVENDABLOQUEIO { get; set; }
        public long? IDUSUARIO { get; set; }
        public string PENDENTELIMITE { get; set; }
        public string PENDENTEDESCONTO { get; set; }
        public string PENDENTECOMISSAO { get; set; }
        public string PENDENTEDESCONTOGERAL { get; set; }
        public string PENDENTETROCA { get; set; }
        public string PENDENTEMARGEMSUBGRUPO { get; set; }
        public string PENDENTEMARGEMTABELADEPRECO { get; set; }
        public string PENDENTETIPONEGOCIACAO { get; set; }
        public string PENDENTESEGMENTACAO { get; set; }
        public string PENDENTESEGMENTACAOCLASSEPRODUTO { get; set; }
    }
}
