namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemGeralParam
    {
    }
}
