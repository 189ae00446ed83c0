namespace CRM.Entidades.container
{
    public class ContainerBuscaParceiroCanal
    {
    }
}
