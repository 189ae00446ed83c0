namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional
    {
    }
}
