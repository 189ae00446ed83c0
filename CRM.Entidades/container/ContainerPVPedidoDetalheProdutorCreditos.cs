namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorCreditos
    {
        public decimal? ValorTitulosAPagar { get; set; }
        public decimal? ValorTitulosAReceber { get; set; }
        public decimal? ValorDisponivelVenda { get; set; }
    }
}
