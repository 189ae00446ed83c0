namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadas
    {
    }
}
