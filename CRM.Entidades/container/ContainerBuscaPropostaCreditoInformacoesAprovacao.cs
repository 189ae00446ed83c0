namespace CRM.Entidades.container
{
    public class ContainerBuscaPropostaCreditoInformacoesAprovacao
    {
    }
}
