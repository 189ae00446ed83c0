namespace CRM.Entidades.container
{
    public class ContainerResultDialog
    {
    }
}
