namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemGeral
    {
    }
}
