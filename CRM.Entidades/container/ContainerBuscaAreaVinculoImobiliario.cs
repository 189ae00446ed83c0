namespace CRM.Entidades.container
{
    public class ContainerBuscaAreaVinculoImobiliario
    {
    }
}
