namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorAvaliacao
    {
    }
}
