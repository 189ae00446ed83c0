namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorInsumoAdquirido
    {
        public string ClasseDeProduto { get; set; }
        public decimal AnoAtual { get; set; }
        public decimal SegundoAno { get; set; }
        public decimal TerceiroAno { get; set; }
    }
}
