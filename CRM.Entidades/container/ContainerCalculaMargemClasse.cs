namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemClasse
    {
    }
}
