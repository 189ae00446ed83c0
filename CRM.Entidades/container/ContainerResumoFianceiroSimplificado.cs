namespace CRM.Entidades.container
{
    public class ContainerResumoFianceiroSimplificado
    {
    }
}
