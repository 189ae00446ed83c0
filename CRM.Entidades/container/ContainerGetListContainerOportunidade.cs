namespace CRM.Entidades.container
{
    public class ContainerGetListContainerOportunidade
    {
    }
}
