namespace CRM.Entidades.container
{
    public class ContainerInformacoesAprovacaoEtapa
    {
    }
}
