namespace CRM.Entidades.container
{
    public class ContainerBuscaAreaVinculoImobiliario
    {
        public string TIPOAREA { get; set; }
        public string VALORAREA { get; set; }
    }
}
