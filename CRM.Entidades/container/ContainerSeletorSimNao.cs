namespace CRM.Entidades.container
{
    public class ContainerSeletorSimNao
    {
    }
}
