namespace CRM.Entidades.container
{
    public class ContainerBuscaAreaVinculoImobiliario
    {
        public decimal? TIPOAREA { get; set; }
        public decimal? VALORAREA { get; set; }
    }
}
