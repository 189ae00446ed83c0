namespace CRM.Entidades.container
{
    public class ContainerSSMaquina
    {
    }
}
