namespace CRM.Entidades.container
{
    public class ContainerBuscaMetasPorIndicadores
    {
    }
}
