namespace CRM.Entidades.container
{
    public class ContainerMaquinarioParceira
    {
    }
}
