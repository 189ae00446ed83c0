namespace CRM.Entidades.container
{
    public class ContainerBuscaEscoamentoParceiroParam
    {
    }
}
