namespace CRM.Entidades.container
{
    public class ContainerResumoCalculaFreteItem
    {
        public string DescricaoProduto { get; set; }
        public decimal? PesoEmQuilos { get; set; }
        public decimal? VolumeCubico { get; set; }
        public decimal? ValorFreteItem { get; set; }
        public long IDProduto { get; set; }
    }
}
