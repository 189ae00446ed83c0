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
        public decimal? PENDENTELIMITE { get; set; }
        public decimal? PENDENTEDESCONTO { get; set; }
        public decimal? PENDENTECOMISSAO { get; set; }
        public decimal? PENDENTEDESCONTOGERAL { get; set; }
        public string PENDENTETROCA { get; set; }
        public decimal? PENDENTEMARGEMSUBGRUPO { get; set; }
        public decimal? PENDENTEMARGEMTABELADEPRECO { get; set; }
        public string PENDENTETIPONEGOCIACAO { get; set; }
        public string PENDENTESEGMENTACAO { get; set; }
        public string PENDENTESEGMENTACAOCLASSEPRODUTO { get; set; }
    }
}
