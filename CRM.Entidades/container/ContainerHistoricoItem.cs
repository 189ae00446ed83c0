namespace CRM.Entidades.container
{
    public class ContainerHistoricoItem
    {
    }
}
