namespace CRM.Entidades.container
{
    public class ContainerUsuarioDireitoEsquecimento
    {
    }
}
