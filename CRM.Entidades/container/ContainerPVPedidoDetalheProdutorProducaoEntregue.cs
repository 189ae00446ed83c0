namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorProducaoEntregue
    {
        public string Cultura { get; set; }
        public decimal AnoAtual { get; set; }
        public decimal SegundoAno { get; set; }
        public decimal TerceiroAno { get; set; }
    }
}
