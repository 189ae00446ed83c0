namespace CRM.Entidades.container
{
    public class ContainerBuscaAtividadeParaVincularComFluxo
    {
    }
}
