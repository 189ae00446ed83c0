namespace CRM.Entidades.container
{
    public class ContainerBuscaMetasPorIndicadoresParam
    {
    }
}
