namespace CRM.Entidades.container
{
    public class ContainerBuscaAreaVinculoImobiliario
    {
        public string TipoArea { get; set; }
        public decimal? ValorArea { get; set; }
    }
}
