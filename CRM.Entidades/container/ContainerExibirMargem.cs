namespace CRM.Entidades.container
{
    public class ContainerExibirMargem
    {
    }
}
