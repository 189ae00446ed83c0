namespace CRM.Entidades.container
{
    public class ContainerAgendasSolicitacaoServico
    {
    }
}
