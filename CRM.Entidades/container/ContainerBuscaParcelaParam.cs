namespace CRM.Entidades.container
{
    public class ContainerBuscaParcelaParam
    {
    }
}
