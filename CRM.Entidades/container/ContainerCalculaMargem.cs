namespace CRM.Entidades.container
{
    public class ContainerCalculaMargem
    {
    }
}
