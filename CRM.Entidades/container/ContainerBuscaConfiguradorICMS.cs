namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorICMS
    {
    }
}
