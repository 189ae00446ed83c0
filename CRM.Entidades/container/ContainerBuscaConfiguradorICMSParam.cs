namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorICMSParam
    {
    }
}
