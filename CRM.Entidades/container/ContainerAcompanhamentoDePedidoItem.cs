namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItem
    {
        public string Situacao { get; set; }
        public string CodigoNomeProduto { get; set; }
        public string NomeUnidadeDeMedida { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorTotalItem { get; set; }
    }
}
