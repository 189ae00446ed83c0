namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemFamilia
    {
    }
}
