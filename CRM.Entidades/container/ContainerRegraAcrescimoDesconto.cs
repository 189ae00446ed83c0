namespace CRM.Entidades.container
{
    public class ContainerRegraAcrescimoDesconto
    {
    }
}
