namespace CRM.Entidades.container
{
    public class ContainerInformacoesAprovacao
    {
    }
}
