namespace CRM.Entidades.container
{
    public class ContainerQuantidadeCota
    {
    }
}
